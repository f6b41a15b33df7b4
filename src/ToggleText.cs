/*
 * Makes a Toggle look held down while it is on, by swapping its ColorBlock on each value change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleText : MonoBehaviour
{
    private ColorBlock offColors;
    private ColorBlock onColors;
    private Toggle toggle;

    private void Awake()
    {
        this.toggle = GetComponent<Toggle>();
        this.toggle.onValueChanged.AddListener(this.OnChanged);

        // ColorBlock is a struct, so onColors is a separate copy, and editing it leaves offColors
        // untouched.
        this.offColors = this.toggle.colors;
        this.onColors = this.offColors;
        this.onColors.normalColor = this.offColors.pressedColor;
        this.onColors.highlightedColor = this.offColors.pressedColor;

        // Applies the colors for the starting state, since the listener fires only on later
        // changes.
        this.OnChanged(this.toggle.isOn);
    }

    private void OnChanged(bool isOn)
    {
        if (isOn)
        {
            this.toggle.colors = this.onColors;
        }
        else
        {
            this.toggle.colors = this.offColors;
        }
    }
}
