/*
 * Builds the editor panel for one behaviour. Its GameEditorSection attribute gives the title and
 * whether the panel can be removed. For each property marked with GameEditorField, a prefab
 * matching its FieldType is instantiated under container and bound to that property. While the
 * panel exists, the NewRuleButton that made it is hidden, and OnDestroy shows it again. The remove
 * button destroys the behaviour component and the panel together.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class GameEditorComponentWidget : MonoBehaviour
{
	/// <summary>
	/// The button that created this panel; hidden while the panel lives and restored in OnDestroy.
	/// </summary>
	private NewRuleButton createButton;
	[SerializeField]
	private Transform container;
	[SerializeField]
	private GameEditorBoolField gameEditorBoolFieldPrefab;
	[SerializeField]
	private GameEditorIntField gameEditorIntFieldPrefab;
	[SerializeField]
	private GameEditorSliderField gameEditorSliderFieldPrefab;
	[SerializeField]
	private GameEditorTextField gameEditorTextFieldPrefab;
	[SerializeField]
	private GameEditorTextField gameEditorTextAreaPrefab;
	[SerializeField]
	private Button removeButton;
	[SerializeField]
	private Text titleLabel;
	[SerializeField]
	private Image icon;
	private GameEditorSection section;

	public void Initialize(NewRuleButton createButton, Type widgetType, SerializableGameBehaviour serializableGameBehaviour)
	{
		// Looked up by the type's full name; IconHelper returns null when no entry matches.
		icon.sprite = MonoSingleton<IconHelper>.Instance.GetSprite(widgetType.ToString());
		this.createButton = createButton;
		section = ReflectionHelper.GetCustomAttribute<GameEditorSection>(serializableGameBehaviour);
		var properties = ReflectionHelper.GetPropertiesWithAttribute<GameEditorField>(serializableGameBehaviour);
		foreach (var prop in properties)
		{
			var att = ReflectionHelper.GetCustomAttribute<GameEditorField>(prop);
			// A FieldType with no case here adds no field for that property.
			switch (att.FieldType)
			{
				case GameEditorFieldType.TextField:
					CreateTextField(att.Label, serializableGameBehaviour, prop);
					break;
				case GameEditorFieldType.TextArea:
					CreateTextArea(att.Label, serializableGameBehaviour, prop);
					break;
				case GameEditorFieldType.IntField:
					CreateIntField(att.Label, serializableGameBehaviour, prop, att.MinInt, att.MaxInt, att.Suffix);
					break;
				case GameEditorFieldType.SliderField:
					CreateSliderField(att.Label, serializableGameBehaviour, prop, att.MinInt, att.MaxInt, att.Suffix);
					break;
				case GameEditorFieldType.BoolField:
					CreateBoolField(att.Label, serializableGameBehaviour, prop);
					break;
			}
		}
		// Without a section attribute the title keeps its prefab text, and the remove button gets
		// no listener.
		if (section != null)
		{
			titleLabel.text = MonoSingleton<StringTable>.Instance.Localize(section.Label);
			if (!section.IsDeletable)
			{
				removeButton.gameObject.SetActive(false);
			}
			else
			{
				removeButton.onClick.AddListener(() =>
				{
					// Only behaviours that are MonoBehaviours can be removed; for others the click
					// does nothing.
					var mono = serializableGameBehaviour as MonoBehaviour;
					if (mono != null)
					{
						Destroy(mono);
						// Destroying this panel runs OnDestroy, which shows the create button
						// again.
						Destroy(gameObject);
					}
				});
			}
		}
		if (this.createButton != null)
		{
			this.createButton.gameObject.SetActive(false);
		}
	}

	private void CreateBoolField(string label, object tar, PropertyInfo prop)
	{
		var field = Instantiate<GameEditorBoolField>(gameEditorBoolFieldPrefab);
		// Passing false keeps the prefab's local layout instead of its world position under the
		// container.
		field.transform.SetParent(container, false);
		field.Initialize(label, tar, prop);
	}

	private void CreateIntField(string label, object tar, PropertyInfo prop, int min, int max, string suffix)
	{
		var field = Instantiate<GameEditorIntField>(gameEditorIntFieldPrefab);
		field.transform.SetParent(container, false);
		field.Initialize(label, tar, prop, min, max, suffix);
	}

	private void CreateSliderField(string label, object tar, PropertyInfo prop, int min, int max, string suffix)
	{
		var field = Instantiate<GameEditorSliderField>(gameEditorSliderFieldPrefab);
		field.transform.SetParent(container, false);
		field.Initialize(label, tar, prop, min, max, suffix);
	}

	private void CreateTextArea(string label, object tar, PropertyInfo prop)
	{
		var field = Instantiate<GameEditorTextField>(gameEditorTextAreaPrefab);
		field.transform.SetParent(container, false);
		field.Initialize(label, tar, prop);
	}

	private void CreateTextField(string label, object tar, PropertyInfo prop)
	{
		var field = Instantiate<GameEditorTextField>(gameEditorTextFieldPrefab);
		field.transform.SetParent(container, false);
		field.Initialize(label, tar, prop);
	}

	private void OnDestroy()
	{
		// Unity's null check is also true once the button has been destroyed, so no restore is
		// attempted then.
		if (createButton != null)
		{
			createButton.gameObject.SetActive(true);
		}
	}
}
