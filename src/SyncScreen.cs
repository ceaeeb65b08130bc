using System;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class SyncScreen : BaseScreen
{
    public string TitleText
    {
        get { return titleText.text; }
        set { titleText.text = value; }
    }

    /// <summary>
    /// Empty default handlers mean raising these events never needs a null check.
    /// </summary>
    public event Action OnSyncCancel = delegate { };
    public event Action OnSyncTimeOut = delegate { };

    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private float timeOut = 15f;

    private float currentTime;
    private bool timeOutActive;

    // Awake is called when the script instance is loading.
    protected override void Awake()
    {
        //Try the normal initialization then start the tiemout
        base.Awake();
        // The countdown begins as soon as the screen loads. Callers stop it with StopTimeOut once
        // synced.
        StartTimeOut();
    }

    // Update is called once per frame
    void Update()
    {
        if(timeOutActive)
        {
            currentTime += Time.deltaTime;
            if(currentTime > timeOut)
            {
                // The timer is cleared before the popup is shown, so the time-out fires only once.
                currentTime = 0f;
                timeOutActive = false;
                OnSyncTimeOut();
                NotifyAndReturnToMainMenu("Time out error", "The waiting time has been exceeded.");
            }
        }
    }

    public void StartTimeOut()
    {
        currentTime = 0f;
        timeOutActive = true;
    }

    public void StopTimeOut()
    {
        currentTime = 0f;
        timeOutActive = false;
    }
        

    public void CancelButtonAction()
    {
        // Listeners are notified before the scene changes.
        OnSyncCancel();
        ReturnToMainMenu();
    }

    private void NotifyAndReturnToMainMenu(string title, string caption)
    {
        MessageBoxPopup messageBox = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
        messageBox.TitleText = title;
        messageBox.CaptionText = caption;
        messageBox.ButtonText = Localization.GetString("UI.Button.OK");
        // The return happens only after the player closes the popup.
        messageBox.OnPopupClose += ReturnToMainMenu;
    }

    private void ReturnToMainMenu()
    {
        //Deinitialize the server and the client just in case they were not deinitizaled before
        GameManager.Instance.GameHost.Deinitialize();
        GameManager.Instance.GameClient.Deinitialize();

        //Go back to the main menu
        UnityManager.GetActiveUnityManager.LoadSceneMute("MainMenu");
    }
}
