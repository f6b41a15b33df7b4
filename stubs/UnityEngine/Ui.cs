// Stand-in for the Unity engine (UnityEngine.UI): graphics that hold text and colour, and the selectables the host presses.
using System;
using System.Linq;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
                    pressedColor = new Color(0.784313738f, 0.784313738f, 0.784313738f, 1f),
                    selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
                    disabledColor = new Color(0.784313738f, 0.784313738f, 0.784313738f, 0.5019608f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Interactable and not blocked by a CanvasGroup above it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        public bool isPointerInside { get; private set; }
        public bool isPointerDown { get; private set; }
        public bool hasSelection { get; private set; }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
        /// <summary>
        /// Any pointer button sets isPointerDown and can select in this stub; Unity's Selectable
        /// ignores presses that are not the left button.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { isPointerDown = true; if (IsInteractable()) Select(); }
        public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        private void Set(bool value, bool notify)
        {
            // Code that turns off the last toggle that is on still succeeds here, even when the
            // group does not allow switching off; only InternalToggle checks allowSwitchOff. In
            // Unity such a toggle is kept on.
            if (m_IsOn == value) return;
            if (value && m_Group != null)
                foreach (Toggle other in FindObjectsOfType<Toggle>().Where(t => t != this && t.m_Group == m_Group && t.m_IsOn))
                    other.isOn = false;
            m_IsOn = value;
            // The check mark is shown or hidden by enabling the graphic; Unity fades its alpha
            // instead.
            if (graphic != null) graphic.enabled = value;
            if (notify) onValueChanged.Invoke(value);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        [SerializeField] private CharacterValidation m_CharacterValidation;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public Text textComponent;
        public int characterLimit;
        public bool readOnly;

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public bool isFocused { get; private set; }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        private void SetText(string value, bool sendCallback)
        {
            string v = Validate(value ?? "");
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (m_Text == v) return;
            m_Text = v;
            if (textComponent != null) textComponent.text = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        /// <summary>Drops the characters the validation refuses, as typing them would.</summary>
        private string Validate(string input)
        {
            if (m_CharacterValidation == CharacterValidation.None) return input;
            var sb = new StringBuilder();
            foreach (char c in input)
            {
                string s = sb.ToString();
                bool ok;
                switch (m_CharacterValidation)
                {
                    case CharacterValidation.Integer: ok = char.IsDigit(c) || (c == '-' && s.Length == 0); break;
                    case CharacterValidation.Decimal: ok = char.IsDigit(c) || (c == '-' && s.Length == 0) || ((c == '.' || c == ',') && !s.Contains('.') && !s.Contains(',')); break;
                    case CharacterValidation.Alphanumeric: ok = char.IsLetterOrDigit(c) && c < 128; break;
                    // Letters keep their case in this stub; Unity's Name validation capitalizes a
                    // letter that starts a word and lowercases the rest.
                    case CharacterValidation.Name: ok = char.IsLetter(c) || (c == ' ' && s.Length > 0 && s[s.Length - 1] != ' ') || c == '\''; break;
                    case CharacterValidation.EmailAddress: ok = char.IsLetterOrDigit(c) || "@.!#$%&'*+-/=?^_`{|}~".IndexOf(c) >= 0 && !(c == '@' && s.Contains('@')); break;
                    default: ok = true; break;
                }
                if (ok) sb.Append(c);
            }
            return sb.ToString();
        }

        private bool activateNextFrame;

        /// <summary>As in Unity, the field takes the focus on the next frame.</summary>
        public void ActivateInputField()
        {
            if (readOnly || !IsActive() || !IsInteractable()) return;
            activateNextFrame = true;
        }

        private void LateUpdate()
        {
            if (activateNextFrame) { activateNextFrame = false; isFocused = true; }
        }

        public void DeactivateInputField()
        {
            activateNextFrame = false;
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        /// <summary>
        /// The button that was clicked is not checked here; Unity's InputField only reacts to the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); }

        protected override void OnDisable()
        {
            // Focus is dropped here without onEndEdit firing; in Unity, disabling a focused field
            // deactivates it, which sends onEndEdit.
            isFocused = false;
            base.OnDisable();
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == m_NormalizedPosition) return;
                // The content is never moved in this stub; only the stored position and the event
                // change, whereas Unity moves content to match the new position.
                m_NormalizedPosition = v;
                onValueChanged.Invoke(v);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }
    }
}
