using Extensions.Pattern;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes for the game.
/// </summary>
[Prefab("UnityManager", true)]
public class UnityManager : Singleton<UnityManager>
{
    public static UnityManager GetActiveUnityManager
    {
        get
        {
            return Instance;
        }
    }

    /// <summary>
    /// Loads the named scene.
    /// </summary>
    public void LoadSceneMute(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
