using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Binds a Slider limited to [min, max] to an int property through reflection, and shows the
/// current value with a "%" sign.
/// </summary>
public class GameEditorSliderField : MonoBehaviour
{
	[SerializeField]
	private Text label;
	private PropertyInfo property;
	[SerializeField]
	private Slider slider;
	[SerializeField]
	private Text suffixLabel;
	private object target;

	public void Initialize(string labelText, object tar, PropertyInfo prop, int min, int max, string suffix)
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
		// The range is set before the value, so the slider clamps the stored value into it.
		slider.minValue = min;
		slider.maxValue = max;
		var value = GetInt();
		slider.value = value;
		slider.onValueChanged.AddListener(val =>
		{
			// Float slider values are rounded before storing, so 42.6 is stored and shown as 43.
			var parsed = Mathf.RoundToInt(val);
			SetInt(parsed);
			suffixLabel.text = parsed + "%";
		});
		// Set directly because the listener was added after the slider value was set, so it did
		// not fire.
		suffixLabel.text = value + "%";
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
