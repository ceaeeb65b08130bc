using System;

/// <summary>
/// Locates an asset: a Resources path when local, a bundle URL when remote.
/// </summary>
[Serializable]
public class ResourcePath
{
    public ResourceLocation location;
    public string bundleUri;
}
