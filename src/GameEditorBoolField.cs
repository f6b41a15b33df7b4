/*
 * Binds a Toggle to a bool property of a target object through reflection. Initialize shows the
 * localized label, or hides it when empty, copies the current value into the toggle, then writes
 * each change back.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class GameEditorBoolField : MonoBehaviour
{
	[SerializeField]
	private Toggle toggle;
	[SerializeField]
	private Text label;
	private PropertyInfo property;
	private object target;

	public void Initialize(string labelText, object tar, PropertyInfo prop)
	{
		if (string.IsNullOrEmpty(labelText))
		{
			label.gameObject.SetActive(false);
		}
		else
		{
			label.text = MonoSingleton<StringTable>.Instance.Localize(labelText);
			label.gameObject.SetActive(true);
		}
		target = tar;
		property = prop;
		// Set before the listener is added, so loading the value does not write it back.
		toggle.isOn = GetBool();
		toggle.onValueChanged.AddListener(SetBool);
	}

	private bool GetBool()
	{
		return (bool)property.GetValue(target, null);
	}

	private void SetBool(bool value)
	{
		property.SetValue(target, value, null);
	}
}
