// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro): text components that hold their text and style.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Justified = 520, Midline = 4610, Baseline = 2050
    }

    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        public TMP_FontAsset font;
        public FontStyles fontStyle;
        public bool enableWordWrapping = true;
        public bool richText = true;
        public bool enableAutoSizing;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public virtual float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public virtual TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
        public void SetText(string sourceText) { text = sourceText; }
        public void ForceMeshUpdate() { }
        public float preferredWidth { get { return m_text.Length * m_fontSize * 0.5f; } }
        public float preferredHeight { get { return m_fontSize; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
