/*
 * Tracks whether a menu screen is shown. On each real change of state it fires a UnityEvent, may
 * play a menu sound and sets an animator trigger. Subclasses can switch either sound off.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class BaseScreen : MonoBehaviour
{
    private Animator animator;
    private bool isShowing;
    public UnityEngine.Events.UnityEvent OnHide;
    public UnityEngine.Events.UnityEvent OnShow;

    public bool IsShowing => isShowing;

    protected virtual bool PlayHideSound => true;

    protected virtual bool PlayShowSound => true;

    public virtual void Hide()
    {
        // Hiding an already hidden screen returns early, so OnHide, the sound and the "Out"
        // trigger fire once per transition.
        if (!IsShowing) return;
        isShowing = false;
        OnHide.Invoke();
        if (PlayHideSound) MonoSingleton<SoundManager>.Instance.PlayMenuSound();
        animator.SetTrigger("Out");
    }

    public virtual void Show()
    {
        if (IsShowing) return;
        isShowing = true;
        OnShow.Invoke();
        if (PlayShowSound) MonoSingleton<SoundManager>.Instance.PlayMenuSound();
        animator.SetTrigger("In");
    }

    public virtual void Toggle()
    {
        if (IsShowing)
            Hide();
        else
            Show();
    }

    /// <summary>
    /// Show and Hide use this cached Animator, so the GameObject needs one.
    /// </summary>
    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }
}
