using UnityEngine;

/// <summary>
/// Provides a wrapper for the Control Freak controls.
/// This wrapper allows using the controls without requiring to change the UI.
/// </summary>
public class ControlFreakButtonAdapter : MonoBehaviour
{
    [SerializeField]
    private ControlFreak2.TouchButtonSpriteAnimator buttonAnimator;

    public bool ButtonEnabled
    {
        set
        {
            // Only the neutral state colour changes. A disabled button stays the same grey but its
            // alpha drops from 0.75 to 0.25.
            buttonAnimator.SetStateColor(ControlFreak2.TouchButtonSpriteAnimator.ControlState.Neutral,
                new Color(0.75f, 0.75f, 0.75f, value ? 0.75f : 0.25f));
        }
    }
}
