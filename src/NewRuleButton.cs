using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Editor button that adds one kind of rule. Expects a Button (button) and a child Text (label).
/// </summary>
public class NewRuleButton : MonoBehaviour
{
    public Button button;
    public Text label;

    /// <summary>
    /// The object is named after the rule type, so each button of the list has its own path.
    /// </summary>
    public void Set(string label, Type widgetType, Action onClick)
    {
        this.gameObject.name = widgetType.Name;
        this.label.text = MonoSingleton<StringTable>.Instance.Localize(label);
        this.button.onClick.AddListener(() => onClick());
    }
}
