using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the screen through the alpha of canvasGroup: 1 covers the screen, 0 shows it. Fades take
/// duration seconds of unscaled time.
/// </summary>
public class ScreenFader : MonoSingleton<ScreenFader>
{
    public CanvasGroup canvasGroup;
    public float duration = 0.5f;

    private int fadeCount;

    public void FadeIn()
    {
        this.StartFade(0f, null);
    }

    public void FadeInInstant()
    {
        this.StopFade();
        this.canvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Covers the screen, then runs onComplete once.
    /// </summary>
    public void FadeOut(Action onComplete)
    {
        this.StartFade(1f, onComplete);
    }

    private void StartFade(float target, Action onComplete)
    {
        this.StopFade();
        this.StartCoroutine(this.Fade(this.fadeCount, target, onComplete));
    }

    /// <summary>
    /// A running fade stops at its next step once another fade starts or the alpha is set.
    /// </summary>
    private void StopFade()
    {
        this.fadeCount++;
    }

    private IEnumerator Fade(int id, float target, Action onComplete)
    {
        float start = this.canvasGroup.alpha;
        float time = 0f;
        while (time < this.duration)
        {
            yield return null;
            if (id != this.fadeCount)
            {
                yield break;
            }
            time += Time.unscaledDeltaTime;
            this.canvasGroup.alpha = Mathf.Lerp(start, target, Mathf.Clamp01(time / this.duration));
        }
        this.canvasGroup.alpha = target;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
