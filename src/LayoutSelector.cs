using System.Collections;
using UnityEngine;

/// <summary>
/// Scrolls a row of equally wide elements so the focused one sits at the origin.
/// </summary>
public class LayoutSelector : MonoBehaviour
{
    [SerializeField]
    private float elementWidth = 400f;
    [SerializeField]
    private float moveDuration = 0.5f;

    /// <summary>
    /// Puts the focus on the element at once.
    /// </summary>
    public void StartSelector(int index)
    {
        StopAllCoroutines();
        SetX(-index * elementWidth);
    }

    /// <summary>
    /// Moves the focus to the element over the following frames.
    /// </summary>
    public void SetFocusOnElementLerp(int index)
    {
        StopAllCoroutines();
        StartCoroutine(MoveTo(-index * elementWidth));
    }

    private IEnumerator MoveTo(float targetX)
    {
        float startX = transform.localPosition.x;
        float elapsed = 0f;

        while (elapsed < moveDuration)
        {
            yield return null;
            elapsed += Time.deltaTime;
            SetX(Mathf.Lerp(startX, targetX, elapsed / moveDuration));
        }
    }

    private void SetX(float x)
    {
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }
}
