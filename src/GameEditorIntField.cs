/*
 * Binds an InputField to an int property through reflection. The label is localized, and the input
 * is checked and clamped to [min, max] when editing ends before it is written back and shown.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class GameEditorIntField : MonoBehaviour
{
	[SerializeField]
	private InputField inputField;
	[SerializeField]
	private Text label;
	private int max;
	private int min;
	private PropertyInfo property;
	[SerializeField]
	private GameObject suffixLabelParent;
	[SerializeField]
	private Text suffixLabel;
	private object target;

	public void Initialize(string labelText, object tar, PropertyInfo prop, int min, int max, string suffix)
	{
		this.min = min;
		this.max = max;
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
		// The first value is shown as stored and is not clamped until the first edit.
		inputField.text = GetInt().ToString();
		inputField.onEndEdit.AddListener(value =>
		{
			// With min 5 and max 10: empty text becomes 0 and then 5, "42" becomes 10, and "abc"
			// keeps the stored value before clamping.
			if (string.IsNullOrEmpty(value)) value = "0";
			// Text that is not an integer, or is out of int range, keeps the stored value.
			int parsed;
			if (!int.TryParse(value, out parsed)) parsed = GetInt();
			parsed = Mathf.Clamp(parsed, min, max);
			SetInt(parsed);
			inputField.text = parsed.ToString();
		});
		suffixLabelParent.gameObject.SetActive(false);
	}

	private int GetInt()
	{
		return (int)property.GetValue(target, null);
	}

	private void SetInt(int value)
	{
		property.SetValue(target, value, null);
	}
}
