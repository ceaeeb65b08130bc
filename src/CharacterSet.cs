/*
 * A ScriptableObject asset holds the serialized character list and the shared default animations
 * and regular move set. Read-only properties expose these, and Count reads the list's own count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The catalogue of playable characters and the defaults they share.
/// </summary>
[CreateAssetMenu(menuName = "Character Set", fileName = "CharacterSet")]
public class CharacterSet : ScriptableObject
{
    [SerializeField]
    private List<GameCharacter> characters;

    [SerializeField]
    private GameCharacterAnimations defaultAnimations;

    [SerializeField]
    private GameCharacterRegularMoveSet defaultRegularMoveSet;

    /// <summary>
    /// The list itself is returned, so changes made through it alter the asset's data.
    /// </summary>
    public List<GameCharacter> Characters
    {
        get
        {
            return characters;
        }
    }

    public int Count
    {
        get
        {
            return characters.Count;
        }
    }

    public GameCharacterAnimations DefaultAnimations
    {
        get
        {
            return defaultAnimations;
        }
    }

    public GameCharacterRegularMoveSet DefaultRegularMoveSet
    {
        get
        {
            return defaultRegularMoveSet;
        }
    }
}
