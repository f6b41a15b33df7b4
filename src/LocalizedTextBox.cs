/*
 * UI Text that runs every assigned string through the string table's Localize when that table
 * already exists. In play mode it can also uppercase the result and split it onto two lines. Start
 * assigns the text to itself so text set in the editor goes through the same path.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedTextBox : Text {

    public bool toUpper;
    public bool toBreak;

    public override string text {
        get {
            return base.text;
        }

        set {
            var temp = (StringTable.InstanceWithoutCreate != null) ? StringTable.InstanceWithoutCreate.Localize(value) : value;
            if(Application.isPlaying) {
                if(toUpper) {
                    temp = StringTable.Instance.ToUpper(temp, StringTable.Instance.currentLanguage);
                }
                // The break is added only if the text has none yet, passing it through
                // ReplaceFirst with a space and a newline; for example, "Game Over" becomes "Game"
                // and "Over" on two lines.
                if(toBreak && !temp.Contains("\n")) {
                    temp = temp.ReplaceFirst(" ", "\n");
                }
            }
            base.text = temp;
        }
    }

    protected override void Start() {
        base.Start();
        this.text = this.text;
    }

}
