using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Binds an InputField to a string property through reflection. The value is shown when Initialize
/// runs and written back only when editing ends, not on each keystroke.
/// </summary>
public class GameEditorTextField : MonoBehaviour
{
	[SerializeField]
	private InputField inputField;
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
		inputField.text = GetString();
		inputField.onEndEdit.AddListener(SetString);
	}

	private string GetString()
	{
		// Both a null value and a value that is not a string show as empty text.
		return property.GetValue(target, null) as string ?? string.Empty;
	}

	private void SetString(string value)
	{
		property.SetValue(target, value, null);
	}
}
