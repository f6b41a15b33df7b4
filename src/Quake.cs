/*
 * Shakes this object for a given time: Run stores the position, disables game interaction and
 * schedules ResumeMovement by name, and Update jitters the position within shakeAmount of the
 * stored point until duration runs out, then restores it.
 */
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

public class Quake : MonoSingleton<Quake>
{
    private float duration;

    private Vector3 storePosition;

    public float shakeAmount = 0.2f;

    [UsedImplicitly]
    public void ResumeMovement()
    {
        Game.Instance.IsInteractionDisabled = false;
    }

    public void Run(float duration)
    {
        // A call during a running shake is ignored, so the stored rest position is never replaced
        // by a shaken one.
        if (this.duration > 0) return;
        this.duration = duration;
        storePosition = transform.position;
        Game.Instance.IsInteractionDisabled = true;
        Invoke("ResumeMovement", duration);
    }

    [UsedImplicitly]
    private void Update()
    {
        if (duration > 0)
        {
            duration -= Time.deltaTime;
            transform.position = storePosition + (Random.insideUnitSphere * shakeAmount);
            if (duration <= 0)
            {
                duration = 0;
                transform.position = storePosition;
            }
        }
    }
}
