/*
 * Added next to an InputField: pressing Return as editing ends submits submitButton, and pressing
 * Tab while focused moves focus to nextField.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputFieldTabEnter : MonoBehaviour
{
	private bool endedEdit;
	private InputField inputField;
	[SerializeField]
	private InputField nextField;
	[SerializeField]
	private Button submitButton;

	private void Awake()
	{
		inputField = GetComponent<InputField>();
		inputField.onEndEdit.AddListener(EndedEdit);
	}

	private void EndedEdit(string text)
	{
		// Only records the event. Update clears the flag each frame, so only a Return pressed in
		// the frame editing ended triggers a submit, and clicking away does not.
		endedEdit = true;
	}

	void Update()
	{
		if (endedEdit)
		{
			endedEdit = false;
			if (submitButton != null)
			{
				if (Input.GetKeyDown(KeyCode.Return))
				{
					PointerEventData pointer = new PointerEventData(EventSystem.current);
					ExecuteEvents.Execute(submitButton.gameObject, pointer, ExecuteEvents.submitHandler);
				}
			}
		}
		if (inputField.isFocused)
		{
			if (nextField != null)
			{
				if (Input.GetKeyDown(KeyCode.Tab))
				{
					nextField.ActivateInputField();
					nextField.Select();
				}
			}
		}
	}
}
