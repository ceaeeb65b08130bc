using System;

/// <summary>
/// An excetion that is thrown if a character is instructed to spawn that has no
/// existence.
/// </summary>
public class NonExistingCharacterException : Exception
{
    /// <summary>
    /// Left at 0 by the constructors that take no identifier. GetCharacter always passes one.
    /// </summary>
    private int characterId;

    /// <summary>
    /// These are the standard exception constructors, each paired with an overload that also
    /// records the identifier.
    /// </summary>
    public NonExistingCharacterException() { }

    public NonExistingCharacterException(int characterId)
    {
        this.characterId = characterId;
    }

    public NonExistingCharacterException(string message) : base(message) { }

    public NonExistingCharacterException(string message, int characterId) : base(message)
    {
        this.characterId = characterId;
    }

    public NonExistingCharacterException(string message, Exception inner) : base(message, inner) { }

    public NonExistingCharacterException(string message, Exception inner, int characterId) : base(message, inner)
    {
        this.characterId = characterId;
    }

    /// <summary>
    /// Gets the identifier of the character causing this exception.
    /// </summary>
    public int CharacterId
    {
        get
        {
            return characterId;
        }
    }
}
