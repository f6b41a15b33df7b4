using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The price label over the selection. Expects label (a Text on a child object, which is shown
/// and hidden and raised to the tool's height).
/// </summary>
public class PriceMesh : MonoBehaviour
{
    public Text label;

    public void Hide()
    {
        this.label.gameObject.SetActive(false);
    }

    public void SetText(string text)
    {
        this.label.text = TextStyler.Process(text);
    }

    public void Show(float height)
    {
        this.label.transform.localPosition = new Vector3(0f, height, 0f);
        this.label.gameObject.SetActive(true);
    }
}
