using UnityEngine;

/// <summary>
/// Regular moves of a character.
/// </summary>
public class GameCharacterRegularMoveSet : ScriptableObject
{
}
