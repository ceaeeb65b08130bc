using Extensions.Attributes;
using Extensions.System;
using System;
using UnityEngine;

/// <summary>
/// Provides a strongly-typed representation of a playable character.
/// </summary>
[Serializable]
public class GameCharacter
{
    [SerializeField]
    private int identifier;

    [SerializeField]
    private string name;

    [SerializeField]
    private Sprite portrait;

    /// <summary>
    /// Any of these references may be left unassigned; the getters then return null.
    /// </summary>
    [SerializeField]
    [WarningIfNull("Animation is not assigned.")]
    private GameCharacterAnimations animations;

    [SerializeField]
    [WarningIfNull("Regular move set is not assigned.")]
    private GameCharacterRegularMoveSet regularMoveSet;

    [SerializeField]
    [WarningIfNull("Punching combo is not assigned.")]
    private GameCharacterComboSet punchingComboSet;

    [SerializeField]
    [WarningIfNull("Kicking combo is not assigned.")]
    private GameCharacterComboSet kickingComboSet;

    [SerializeField]
    [WarningIfNull("Signature moves are not assigned.")]
    private GameCharacterSignatureMoves signatureMoves;

    /// <summary>
    /// Per-platform location of the bundle that holds this character's CharacterDefinition.
    /// </summary>
    [SerializeField]
    private CharacterResourcePath definitionPath;

    /// <summary>
    /// Not serialized, so it starts null. CharacterManager assigns it after a successful bundle
    /// load and treats null as not yet downloaded.
    /// </summary>
    private CharacterDefinition definition;

    /// <summary>
    /// Gets the identifier of this character.
    /// </summary>
    public int Identifier
    {
        get
        {
            return identifier;
        }

        internal set
        {
            identifier = value;
        }
    }

    /// <summary>
    /// Gets the name of this character.
    /// </summary>
    public string Name
    {
        get
        {
            return name;
        }

        internal set
        {
            // Stored names are limited to 24 characters through Truncate.
            name = value.Truncate(24);
        }
    }

    /// <summary>
    /// Gets the portrait and thumbnail of this character.
    /// </summary>
    public Sprite Portrait
    {
        get
        {
            return portrait;
        }
    }

    /// <summary>
    /// Gets the character animations. Basic move animations.
    /// </summary>
    public GameCharacterAnimations Animations
    {
        get
        {
            return animations;
        }
    }

    /// <summary>
    /// Gets the regular moves the character possesses.
    /// </summary>
    public GameCharacterRegularMoveSet RegularMoveSet
    {
        get
        {
            return regularMoveSet;
        }
    }

    /// <summary>
    /// Gets the punching combo set.
    /// </summary>
    public GameCharacterComboSet PunchingComboSet
    {
        get
        {
            return punchingComboSet;
        }
    }

    /// <summary>
    /// Gets the kicking combo set.
    /// </summary>
    public GameCharacterComboSet KickingComboSet
    {
        get
        {
            return kickingComboSet;
        }
    }

    /// <summary>
    /// Gets the character's signature moves. Character Colored Powers.
    /// </summary>
    public GameCharacterSignatureMoves SignatureMoves
    {
        get
        {
            return signatureMoves;
        }
    }

    /// <summary>
    /// Gets the URI to the bundle containing this character. 
    /// </summary>
    public CharacterResourcePath DefinitionPath
    {
        get
        {
            return definitionPath;
        }
    }

    /// <summary>
    /// Gets the character definition based on the controller player platform.
    /// </summary>
    public CharacterDefinition CharacterDefinition
    {
        get
        {
            return definition;
        }

        internal set
        {
            definition = value;
        }
    }

    /// <summary>
    /// Gets the character level. 0 if not unlocked, at least 1 otherwise.
    /// </summary>
    public int Level
    {
        get
        {
            // Reads the persistent save data on every access. A locked character reports 0 and
            // never has its save entry read.
            return GameManager.Instance.PersistentData.IsCharacterUnlocked(identifier) ?
                GameManager.Instance.PersistentData.GetCharacterData(identifier).level : 0;
        }
    }

    /// <summary>
    /// Same value for every character; it is not stored per instance.
    /// </summary>
    public static string MoveTag
    {
        get
        {
            return "Signature";
        }
    }
}
