using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story chapters in order.
/// </summary>
[CreateAssetMenu(menuName = "Chapters", fileName = "Chapters")]
public class Chapters : ScriptableObject
{
    /// <summary>
    /// The opponent character identifier of each chapter.
    /// </summary>
    public List<int> storyChapters;
}
