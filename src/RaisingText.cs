using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating label that drifts up by speed units a second and removes itself after lifetime
/// seconds. Expects label (a Text on this object or a child).
/// </summary>
public class RaisingText : MonoBehaviour
{
    public Text label;
    public float speed = 1f;
    public float lifetime = 2f;

    private float age;

    public void SetColor(Color color)
    {
        this.label.color = color;
    }

    public void SetText(string text)
    {
        this.label.text = text;
    }

    private void Update()
    {
        this.transform.position += new Vector3(0f, this.speed * Time.deltaTime, 0f);
        this.age += Time.deltaTime;
        if (this.age >= this.lifetime)
        {
            Destroy(this.gameObject);
        }
    }
}
