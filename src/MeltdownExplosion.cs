/*
 * Waits delay seconds, then scales the object evenly from startScale to endScale over duration
 * seconds, then destroys it. Example: delay 1, duration 2, start 0, end 4 gives scale 2 at 2
 * seconds, and the object is removed once more than 3 seconds have passed.
 */
using UnityEngine;

public class MeltdownExplosion : MonoBehaviour {

    public float delay;
    public float duration;
    public float startScale;
    public float endScale;

    private float currentScale;
    private float timer;

    public float CurrentScale {
        get {
            return currentScale;
        }

        set {
            currentScale = value;
            // Keeps the cached value and the transform in step, scaling all three axes equally.
            transform.localScale = new Vector3(value, value, value);
        }
    }

    void Start() {
        CurrentScale = startScale;
    }

    void Update() {
        timer += Time.deltaTime;

        if(timer < delay) {
            return;
        }

        if(timer - delay <= duration) {
            CurrentScale = Mathf.Lerp(startScale, endScale, (timer - delay) / duration);
        } else {
            Destroy(gameObject);
        }
    }
}
