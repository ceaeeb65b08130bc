using System;
using System.Collections;
using Extensions.Pattern;
using UnityEngine;

/// <summary>
/// Loads assets from the application resources or from downloaded bundles. Each load gets a
/// request id, and its result is reported through the static events on a later frame.
/// </summary>
[Prefab("DynamicAssetManager", true)]
public class DynamicAssetManager : Singleton<DynamicAssetManager>
{
    /// <summary>
    /// Shared by every client, which tells its own results apart by request id.
    /// </summary>
    public static event Action<int, UnityEngine.Object> OnAssetLoadSuccess = delegate { };
    public static event Action<int, string> OnAssetLoadError = delegate { };

    private int lastRequestId;

    /// <summary>
    /// Starts loading the asset of type T at the given path.
    /// </summary>
    /// <returns>The request id the result is reported with.</returns>
    public int LoadAssetAsync<T>(ResourcePath path) where T : UnityEngine.Object
    {
        lastRequestId++;
        StartCoroutine(LoadAsset<T>(lastRequestId, path));

        return lastRequestId;
    }

    private IEnumerator LoadAsset<T>(int requestId, ResourcePath path) where T : UnityEngine.Object
    {
        // Waits a frame so the caller has recorded the request id before the result arrives.
        yield return null;

        T asset = null;

        if (path.location == ResourceLocation.Local)
        {
            asset = Resources.Load<T>(path.bundleUri);
        }
        else
        {
            var download = new WWW(path.bundleUri);
            yield return download;

            if (download.error != null)
            {
                OnAssetLoadError(requestId, string.Format("Download of {0} failed: {1}", path.bundleUri, download.error));
                yield break;
            }

            var assets = download.assetBundle.LoadAllAssets<T>();
            asset = assets.Length > 0 ? assets[0] : null;
        }

        if (asset == null)
        {
            OnAssetLoadError(requestId, string.Format("No {0} found at {1}.", typeof(T).Name, path.bundleUri));
        }
        else
        {
            OnAssetLoadSuccess(requestId, asset);
        }
    }
}
