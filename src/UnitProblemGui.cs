/*
 * Shows a problem's icon; SetProblem sets only the icon sprite and leaves the label as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitProblemGui : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text label;

    public void SetProblem(UnitProblem.UnitProblemEntry entry)
    {
        this.icon.sprite = entry.problemType.icon;
    }
}
