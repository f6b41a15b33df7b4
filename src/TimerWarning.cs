/*
 * Fades a CanvasGroup in and out on a timer, then deactivates its object. Update advances the
 * timer only while interaction is enabled and sets alpha from the current phase: hidden until
 * delay, fading in over fade seconds, fully shown for duration, fading out over fade seconds, then
 * hidden and deactivated. OnEnable resets the timer, so enabling the object again replays the
 * sequence. Dismiss shortens only the fully visible phase.
 */
using UnityEngine;

/// <summary>
/// A warning with timer. The warning shows up after the delay, for the given duration. 
/// </summary>
public class TimerWarning : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public float delay = 1.0f;
    public float duration = 5.0f;
    public float fade = 0.5f;
    /// <summary>
    /// Seconds since the object was last enabled, not counting time while interaction is disabled.
    /// </summary>
    public float timer;

    public void Dismiss()
    {
        // Acts only in the fully visible phase and jumps to the start of the fade-out, so the
        // warning fades instead of vanishing. With the defaults, dismissing at 3 s sets the timer
        // to 6.5 s.
        if (this.timer >= this.delay + this.fade && this.timer < this.delay + this.fade + this.duration)
        {
            this.timer = this.delay + this.fade + duration;
        }
    }

    // Use this for initialization
    void Start()
    {
        this.canvasGroup.alpha = 0.0f;
    }

    void OnEnable()
    {
        this.timer = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (MonoSingleton<Game>.Instance.IsInteractionDisabled)
        {
            return;
        }

        this.timer += Time.deltaTime;

        // With the defaults (delay 1, fade 0.5, duration 5): hidden below 1 s, fading in from 1 to
        // 1.5 s, shown from 1.5 to 6.5 s, fading out from 6.5 to 7 s, hidden from 7 s.
        bool invisibleBefore = this.timer < this.delay;
        bool invisibleAfter = this.timer >= this.delay + this.fade + this.duration + this.fade;
        bool visibleNow = this.timer >= this.delay + this.fade
                          && this.timer < this.delay + this.fade + this.duration;
        bool fadeInNow = this.timer >= this.delay && this.timer < this.delay + this.fade;
        bool fadeOutNow = this.timer >= this.delay + this.fade + this.duration
                          && this.timer < this.delay + this.fade + this.duration + this.fade;

        if (invisibleBefore || invisibleAfter)
        {
            this.canvasGroup.alpha = 0.0f;
        }
        else if (visibleNow)
        {
            this.canvasGroup.alpha = 1.0f;
        }
        else if (fadeInNow)
        {
            // For example, at a timer of 1.25 s alpha is (1.25 − 1) / 0.5 = 0.5.
            this.canvasGroup.alpha = (this.timer - this.delay) / this.fade;
        }
        else if (fadeOutNow)
        {
            this.canvasGroup.alpha = 1.0f - (this.timer - this.delay - this.fade - this.duration) / this.fade;
        }

        if (invisibleAfter)
        {
            // Deactivating the object lets OnEnable restart the timer when the warning is shown
            // again.
            this.gameObject.SetActive(false);
        }
    }
}
