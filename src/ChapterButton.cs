using UnityEngine;

/// <summary>
/// The button of one story chapter.
/// </summary>
public class ChapterButton : MonoBehaviour
{
    /// <summary>
    /// Parent of the star images that show the opponent's level.
    /// </summary>
    public GameObject starsHolder;

    public int ChapterNumber { get; set; }
}
