using System;

/// <summary>
/// Wrapper class to work around the Unity serialization limitations.
/// </summary>
[Serializable]
public class StageResourcePath
{
    /// <summary>
    /// Mirrors CharacterResourcePath: one serialized bundle location per platform.
    /// </summary>
    public ResourcePath androidResourcePath;
    public ResourcePath iosResourcePath;
}
