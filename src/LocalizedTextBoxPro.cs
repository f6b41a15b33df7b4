/*
 * Wraps a TextMeshPro text component so that every string assigned through text is localized when
 * the string table exists. When applyStyle is set, the string is then passed through TextStyler
 * with the indent and lineh strings. The component is found lazily by Initialize, so text can be
 * read or set even before Awake has run. Start assigns the text to itself so text authored in the
 * editor is localized and styled too.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizedTextBoxPro : MonoBehaviour {
    private TextMeshProUGUI textbox;

    public bool applyStyle = true;
    /// <summary>
    /// Passed unchanged to TextStyler.Process together with lineh.
    /// </summary>
    public string indent = "20";
    public string lineh = "25";

    public Color color {
        get {
            return textbox.color;
        }
        set {
            textbox.color = value;
        }
    }

    public string text {
        get {
            Initialize();
            return textbox.text;
        }

        set {
            Initialize();
            var temp = (StringTable.InstanceWithoutCreate != null) ? StringTable.InstanceWithoutCreate.Localize(value) : value;
            if(applyStyle) {
                temp = TextStyler.Process(temp, indent, lineh);
            }
            textbox.text = temp;
        }
    }

    public bool center {
        set {
            // True centres the text, false aligns it left.
            textbox.alignment = value ? TextAlignmentOptions.Center : TextAlignmentOptions.Left;
        }
    }

    protected void Start() {
        this.text = this.text;
    }

    void Awake() {
        Initialize();
    }

    void Initialize() {
        if(textbox != null) {
            return;
        }
        textbox = GetComponent<TextMeshProUGUI>();
    }
}
