/*
 * Screen with three account forms: password recovery, registration and sign-in, each driven by a
 * Click method. Each Click method checks that its inputs are non-empty, shows the wait panel and
 * sends a WebRequests call. The JSON reply goes through ParseResult, and the localized error is
 * shown in that form's feedback text when parsing fails. A successful register or sign-in passes
 * username and token to UserAuthentication and hides the screen. Hiding then runs the callback
 * stored by CustomShow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AuthenticationScreen : BaseScreen
{
	[SerializeField]
	private Color badColor;
	[SerializeField]
	private Color goodColor;

	[SerializeField]
	private InputField firstText;
	[SerializeField]
	private InputField secondText;
	[SerializeField]
	private InputField thirdText;

	/// <summary>
	/// Stored by CustomShow, run by the next Hide and then cleared, so a later Show and Hide does
	/// not run it again.
	/// </summary>
	private Action callback;
	public string RecoverEmail { get; set; }
	public string RegisterEmail { get; set; }
	public string RegisterPassword { get; set; }
	public string RegisterUsername { get; set; }
	public string SigninEmail { get; set; }
	public string SigninPassword { get; set; }

	[SerializeField]
	private Text recoverFeedback;
	[SerializeField]
	private Text registerFeedback;
	[SerializeField]
	private Text signinFeedback;

	[SerializeField]
	private TabManager tabManager;
	[SerializeField]
	private GameObject waitPanel;

	public void ClickRecover()
	{
		// Returning before StartWait leaves the wait panel hidden when there is nothing to send.
		if (string.IsNullOrEmpty(RecoverEmail)) return;
		StartWait();
		WebRequests.Request(this, RecoverEmail, (string json) =>
		{
			Dictionary<string, object> result;
			string error;
			if (WebRequests.ParseResult(json, out result, out error))
			{
				// Succeeded in recover
				if (result.ContainsKey("type") && (string)result["type"] == "success")
				{
					recoverFeedback.color = goodColor;
					recoverFeedback.text = MonoSingleton<StringTable>.Instance.Localize("@message_recover_success");
					ClearAllInputText();
					EndWait();
					return;
				}
			}
			else
			{
				// Error in recovery
				recoverFeedback.color = badColor;
				recoverFeedback.text = MonoSingleton<StringTable>.Instance.Localize(error);
			}
			// Reached when parsing fails, and also when it succeeds without a "success" type; in
			// that second case the feedback text is left as it was.
			SelectInputField(thirdText);
			EndWait();
		});
	}

	public void ClickRegister()
	{
		if (string.IsNullOrEmpty(RegisterUsername)) return;
		if (string.IsNullOrEmpty(RegisterEmail)) return;
		if (string.IsNullOrEmpty(RegisterPassword)) return;
		StartWait();
		WebRequests.Register(this, RegisterUsername, RegisterEmail, RegisterPassword, (string json) =>
		{
			Dictionary<string, object> result;
			string error;
			if (WebRequests.ParseResult(json, out result, out error))
			{
				// False when the reply lacks "username" or "token"; control then falls through to
				// refocus without new feedback text.
				if (TryToLogin(result))
				{
					EndWait();
					Hide();
					return;
				}
			}
			else
			{
				// Error in registration
				registerFeedback.color = badColor;
				registerFeedback.text = MonoSingleton<StringTable>.Instance.Localize(error);
			}
			SelectInputField(secondText);
			EndWait();
		});
	}

	public void ClickSignin()
	{
		if (string.IsNullOrEmpty(SigninEmail)) return;
		if (string.IsNullOrEmpty(SigninPassword)) return;
		StartWait();
		WebRequests.Login(this, SigninEmail, SigninPassword, (string json) =>
		{
			Dictionary<string, object> result;
			string error;
			if (WebRequests.ParseResult(json, out result, out error))
			{
				if (TryToLogin(result))
				{
					EndWait();
					Hide();
					return;
				}
			}
			else
			{
				// Error in login
				signinFeedback.color = badColor;
				signinFeedback.text = MonoSingleton<StringTable>.Instance.Localize(error);
			}
			// Sign-in failures focus secondText, the same field that registration failures focus.
			SelectInputField(secondText);
			EndWait();
		});
	}

	public void CustomShow(Action callback)
	{
		this.callback = callback;
		Show();
	}

	public override void Hide()
	{
		base.Hide();
		// Base hide runs first, so the screen is already inactive when the callback runs.
		if (callback != null)
		{
			callback();
			callback = null;
		}
	}

	public override void Show()
	{
		// When offline, only the alert appears: the screen stays hidden and any callback from
		// CustomShow stays stored.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			AlertBox.Instance.ShowInformation("@error_offline", null, "@word_ok");
			return;
		}
		base.Show();
		ClearAllInputText();
		signinFeedback.text = string.Empty;
		recoverFeedback.text = string.Empty;
		registerFeedback.text = string.Empty;
		// Every Show resets to the first tab with empty inputs and feedback, and focuses
		// firstText.
		tabManager.ChangeTab(0);
		SelectInputField(firstText);
	}

	private void ClearAllInputText()
	{
		foreach (InputField field in GetComponentsInChildren<InputField>())
		{
			field.text = string.Empty;
		}
	}

	private void EndWait()
	{
		waitPanel.gameObject.SetActive(false);
	}

	private void SelectInputField(InputField input)
	{
		// ActivateInputField opens the field for typing and Select moves the EventSystem selection
		// to it.
		input.ActivateInputField();
		input.Select();
	}

	private void StartWait()
	{
		waitPanel.gameObject.SetActive(true);
	}

	private bool TryToLogin(Dictionary<string, object> data)
	{
		// Both keys must be present; the casts below throw if either value is not a string.
		if (!data.ContainsKey("username")) return false;
		if (!data.ContainsKey("token")) return false;
		UserAuthentication.Login((string)data["username"], (string)data["token"]);
		return true;
	}
}
