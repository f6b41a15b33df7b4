using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class used to control the animation of the minis. Mainly a wrapper which allows animations to be turned off in order to improve performance.
/// </summary>

public class UnitAnimation : MonoBehaviour 
{
    #region Events
    /// <summary>
    /// Event fired when the animation speed changes, passing the new speed.
    /// </summary>
    public UnityEventFloat OnAnimationChange;
    /// <summary>
    /// Event used to disable the animation. (Improves performance).
    /// </summary>
    public UnityEvent OnAnimationDisable;
    /// <summary>
    /// Event used to re-enable the animations.
    /// </summary>
    public UnityEvent OnAnimationEnable;
    #endregion

    #region Public Methods
    /// <summary>
    /// Changes the animation speed.
    /// </summary>
    /// <param name="value">The new speed.</param>
    public void ChangeAnimation(float value)
    {
        OnAnimationChange.Invoke(value);
    }

    public void DisableAnimations()
    {
        // Only raises the event, and listeners do the actual disabling. No state is kept, so each
        // call raises it again.
        OnAnimationDisable.Invoke();
    }

    public void EnableAnimations()
    {
        // Raises the event for listeners to restart animations, whether or not they were disabled.
        OnAnimationEnable.Invoke();
    }
    #endregion
}
