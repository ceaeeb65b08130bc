using UnityEngine;

/// <summary>
/// Signature moves of a character.
/// </summary>
public class GameCharacterSignatureMoves : ScriptableObject
{
}
