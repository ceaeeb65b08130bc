using UnityEngine;

/// <summary>
/// A punching or kicking combo set of a character.
/// </summary>
public class GameCharacterComboSet : ScriptableObject
{
}
