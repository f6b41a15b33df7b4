/*
 * Unit tool that also draws a circle around the footprint, reading its size from a HasRadius
 * component on units[0] or using 3 if there is none. Setting Radius has no effect.
 */
using UnityEngine;

public class AddUnitWithRadiusTool : AddUnitTool
{
    [SerializeField]
    private Color radiusColor = new Color(1, 1, 0, 0.5f);

    public override int Radius
    {
        get
        {
            HasRadius hasRadius = this.units[0].GetComponent(typeof(HasRadius)) as HasRadius;
            return hasRadius != null ? hasRadius.RadiusValue : 3;
        }

        set
        {
        }
    }

    public override Color RadiusColor
    {
        get
        {
            return this.radiusColor;
        }
    }

    public override ToolShape Shape
    {
        get
        {
            return ToolShape.FixedRectangleWithCircle;
        }
    }
}
