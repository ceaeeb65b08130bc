using Extensions.Pattern;
using UnityEngine;

/// <summary>
/// Shows the popups among its children.
/// </summary>
public class PopupManager : Singleton<PopupManager>
{
    /// <summary>
    /// Shows the child popup of type T.
    /// </summary>
    /// <returns>The popup shown.</returns>
    public T ShowPopup<T>() where T : MonoBehaviour
    {
        var popup = gameObject.GetComponentInChildren<T>(true);
        popup.gameObject.SetActive(true);

        return popup;
    }
}
