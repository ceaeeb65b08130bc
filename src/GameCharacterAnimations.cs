using UnityEngine;

/// <summary>
/// Basic move animations of a character.
/// </summary>
public class GameCharacterAnimations : ScriptableObject
{
}
