/// <summary>
/// Where an asset is kept: in the application resources or in a bundle to download.
/// </summary>
public enum ResourceLocation
{
    Local,
    Remote
}
