using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A popup with a title, a caption and one button that closes it.
/// </summary>
public class MessageBoxPopup : MonoBehaviour
{
    public event Action OnPopupClose = delegate { };

    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI captionText;
    [SerializeField]
    private TextMeshProUGUI buttonText;

    public string TitleText
    {
        get { return titleText.text; }
        set { titleText.text = value; }
    }

    public string CaptionText
    {
        get { return captionText.text; }
        set { captionText.text = value; }
    }

    public string ButtonText
    {
        get { return buttonText.text; }
        set { buttonText.text = value; }
    }

    /// <summary>
    /// Handles the button: hides the popup and raises OnPopupClose.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        OnPopupClose();
    }
}
