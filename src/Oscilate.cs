/*
 * Bobs the object on its local y axis around the height read on its first Update, at start +
 * sin(Time.time * speed) * amount; with speed 1 one cycle takes about 6.28 seconds.
 */
using UnityEngine;

public class Oscilate : MonoBehaviour
{
    private float start;
    public float amount = 1.0f;
    public float speed = 1f;

    private bool firstUpdate = true;

    private void Update()
    {
        if (firstUpdate)
        {
            start = transform.localPosition.y;
            firstUpdate = false;
        }

        var sine = (Mathf.Sin(Time.time * speed) * amount);
        transform.localPosition = new Vector3(transform.localPosition.x, start + sine, transform.localPosition.z);
    }
}
