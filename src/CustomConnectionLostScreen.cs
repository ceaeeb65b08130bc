/// <summary>
/// When shown, loads the MainMenu scene through the active UnityManager's LoadSceneMute.
/// </summary>
public class CustomConnectionLostScreen : ConnectionLostScreen
{
    public override void OnShow()
    {
        UnityManager.GetActiveUnityManager.LoadSceneMute("MainMenu");
    }
}
