using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A modal box asking yes or no, or telling something with an ok button. Expects: box (the
/// GameObject shown while it is open, holding the rest), messageLabel (Text), yesButton, noButton
/// and okButton (Buttons, each with a Text child for its label). The buttons are wired here, in
/// Start.
/// </summary>
public class AlertBox : MonoSingleton<AlertBox>
{
    public GameObject box;
    public Text messageLabel;
    public Button yesButton;
    public Button noButton;
    public Button okButton;

    private Action onYes;
    private Action onClose;
    private bool isShowing;

    public bool IsShowing
    {
        get { return this.isShowing; }
    }

    public void ChooseNo()
    {
        this.Close();
    }

    public void ChooseOk()
    {
        Action callback = this.onClose;
        this.Close();
        if (callback != null)
        {
            callback();
        }
    }

    public void ChooseYes()
    {
        Action callback = this.onYes;
        this.Close();
        if (callback != null)
        {
            callback();
        }
    }

    public void ShowConfirm(string message, Action onYes, string noLabel, string yesLabel)
    {
        this.Open(message, onYes, null);
        this.SetButton(this.yesButton, yesLabel);
        this.SetButton(this.noButton, noLabel);
        this.SetButton(this.okButton, null);
    }

    public void ShowInformation(string message, Action onClose, string okLabel)
    {
        this.Open(message, null, onClose);
        this.SetButton(this.yesButton, null);
        this.SetButton(this.noButton, null);
        this.SetButton(this.okButton, okLabel);
    }

    private void Close()
    {
        this.onYes = null;
        this.onClose = null;
        this.isShowing = false;
        this.box.SetActive(false);
    }

    private void Open(string message, Action yes, Action close)
    {
        this.onYes = yes;
        this.onClose = close;
        this.isShowing = true;
        this.messageLabel.text = MonoSingleton<StringTable>.Instance.Localize(message);
        this.box.SetActive(true);
    }

    /// <summary>
    /// A null label hides the button.
    /// </summary>
    private void SetButton(Button button, string label)
    {
        button.gameObject.SetActive(label != null);
        Text text = button.GetComponentInChildren<Text>();
        if (label != null && text != null)
        {
            text.text = MonoSingleton<StringTable>.Instance.Localize(label);
        }
    }

    private void Start()
    {
        this.yesButton.onClick.AddListener(this.ChooseYes);
        this.noButton.onClick.AddListener(this.ChooseNo);
        this.okButton.onClick.AddListener(this.ChooseOk);
        if (!this.isShowing)
        {
            this.box.SetActive(false);
        }
    }
}
