using UnityEngine;

/// <summary>
/// A screen of the menus, shown and hidden through its animator's "Shown" flag.
/// </summary>
[RequireComponent(typeof(Animator))]
public class BaseScreen : MonoBehaviour
{
    protected Animator animator;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }
}
