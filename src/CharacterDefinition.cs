using UnityEngine;

/// <summary>
/// Holds character data that doesn't belong in the character prefab itself.
/// </summary>
[CreateAssetMenu(menuName = "Character Definition", fileName = "NewCharacterDefinition")]
public class CharacterDefinition : ScriptableObject
{
    [Header("Game data")]
    public GameObject characterPrefab;
    public Avatar avatar;
}
