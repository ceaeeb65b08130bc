using System;

/// <summary>
/// An excetion that is thrown if a character asset is requested but not prepared in
/// the project files.
/// </summary>
public class MissingCharacterException : Exception
{
    /// <summary>
    /// Left at 0 by the constructors that take no identifier, so 0 can also mean unknown.
    /// </summary>
    private int characterId;

    /// <summary>
    /// These are the standard exception constructors, each paired with an overload that also
    /// records the character identifier.
    /// </summary>
    public MissingCharacterException() { }

    public MissingCharacterException(int characterId)
    {
        this.characterId = characterId;
    }

    public MissingCharacterException(string message) : base(message) { }

    public MissingCharacterException(string message, int characterId) : base(message)
    {
        this.characterId = characterId;
    }

    public MissingCharacterException(string message, Exception inner) : base(message, inner) { }

    public MissingCharacterException(string message, Exception inner, int characterId) : base(message, inner)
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
