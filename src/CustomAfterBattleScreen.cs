/*
 * On show, checks the current game mode and takes no action for Versus, Online or Story;
 * destroying the screen calls OnHide.
 */
using System;

public class CustomAfterBattleScreen : VersusModeAfterBattleScreen
{
    private void OnDestroy()
    {
        OnHide();
    }

    public override void OnShow()
    {
        switch (GameManager.Instance.gameMode)
        {
            case GamePlayMode.Versus:
                // Not Applicable.
                break;
            case GamePlayMode.Online:
                // Not Applicable.
                break;
            case GamePlayMode.Story:
                break;
            default:
                // Any other mode value throws ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException();
        }
    }
}
