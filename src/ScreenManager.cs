using Extensions.Pattern;
using UnityEngine;

/// <summary>
/// Shows one of the screens among its children at a time.
/// </summary>
public class ScreenManager : Singleton<ScreenManager>
{
    private BaseScreen currentScreen;

    /// <summary>
    /// Hides the screen shown before and shows the child screen of type T.
    /// </summary>
    /// <returns>The screen shown.</returns>
    public T ShowScreen<T>() where T : BaseScreen
    {
        if (currentScreen != null)
        {
            currentScreen.gameObject.SetActive(false);
        }

        var screen = gameObject.GetComponentInChildren<T>(true);
        screen.gameObject.SetActive(true);
        screen.GetComponent<Animator>().SetBool("Shown", true);
        currentScreen = screen;

        return screen;
    }
}
