// Stand-in of the Control Freak 2 touch controls: a button's sprite animator and its state colours.
using UnityEngine;

namespace ControlFreak2
{
    /// <summary>
    /// Draws a touch button in a colour for each of its states.
    /// </summary>
    public class TouchButtonSpriteAnimator : MonoBehaviour
    {
        public enum ControlState
        {
            Neutral,
            Pressed,
            Disabled
        }

        private readonly Color[] stateColors = new Color[3];

        public void SetStateColor(ControlState state, Color color)
        {
            stateColors[(int)state] = color;
        }

        public Color GetStateColor(ControlState state)
        {
            return stateColors[(int)state];
        }
    }
}
