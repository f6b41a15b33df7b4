using System.Linq;

using UnityEngine;

/// <summary>
/// A tool group contains tools, and is a selectable tool toolbar button. Multiple tools can be activated at the same time.
/// </summary>
public class ToolGroup : MonoBehaviour
{
    public Sprite imageOff;
    public Sprite imageOn;

    /// <summary>
    /// Help text shown when the mouse hovers over this tool group
    /// </summary>
    public InformationBoxContent help;
    
    /// <summary>
    /// If true, selecting this tool group automatically selects the first tool within the tool group as well.
    /// </summary>
    public bool autoSelectFirst;

    /// <summary>
    /// Tooltip shown when the user hovers over the tool button.
    /// </summary>
    public string tooltip;

    /// <summary>
    /// Color used of the tool button.
    /// </summary>
    public Color color = Color.white;

    /// <summary>
    /// Number of columns in the tool palette popup (if any).
    /// </summary>
    public int columns = 4;

    private Tool[] tools;

    /// <summary>
    /// All Tool components contained in this tool group.
    /// </summary>
    public Tool[] Tools
    {
        get
        {
            // Looked up once and cached. Tools added as children later are not picked up.
            // GetComponentsInChildren also includes this object and inactive-excluded children.
            if (this.tools == null)
            {
                this.tools = this.GetComponentsInChildren<Tool>().ToArray();
            }

            return this.tools;
        }
    }
}
