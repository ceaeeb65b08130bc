using System;

/// <summary>
/// Wrapper class to work around the Unity serialization limitations.
/// </summary>
[Serializable]
public class CharacterResourcePath
{
    /// <summary>
    /// One serialized bundle location per target platform.
    /// </summary>
    public ResourcePath androidResourcePath;
    public ResourcePath iosResourcePath;
}
