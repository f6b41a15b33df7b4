/*
 * Raises or lowers data-layer values around the hovered tile, shown as a one-tile footprint inside
 * a circle of Radius tiles. Because it paints, ToolManager reapplies it while a button is held.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataTool : Tool
{
	public int min;
	public int max = 50;
	public int radius = 5;
	public DataLayer dataLayer;

	public override bool CanPaint { get { return true; } }
	public override ToolOnInvalid OnInvalid { get { return ToolOnInvalid.None; } }
	public override int Radius
	{
		get
		{
			return radius;
		}
		set
		{
			// Clamped to 1..32, so the keypad +/- keys stop at either end: 32 then ++ stays 32.
			radius = Mathf.Clamp(value, 1, 32);
		}
	}
	public override ToolShape Shape { get { return ToolShape.FixedRectangleWithCircle; } }
	public override int SizeX { get { return 1; } }
	public override int SizeY { get { return 1; } }
	public override ToolSlope Slope { get { return ToolSlope.Any; } }

	public override void Apply(IEnumerable<TileIndex> indices)
	{
		// Only the first tile is used. Button 1 negates both max and min, so the defaults give -50
		// and 0 instead of 50 and 0.
		dataLayer.DisplaceValueWithFallout(indices.First(), radius, LastClickButton == 1 ? -max : max, LastClickButton == 1 ? -min : min);
	}

	public override bool CanApply(IEnumerable<TileIndex> tiles)
	{
		return true;
	}
}
