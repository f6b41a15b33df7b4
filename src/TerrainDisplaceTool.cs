/*
 * A brush tool that raises or lowers terrain by amount, or by minus amount when the secondary
 * button (1) is used. It first clears everything on the brush area plus a one-tile margin, keeping
 * only in-bounds tiles. Only the brush tiles themselves are then displaced.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TerrainDisplaceTool : Tool
{
	public int amount = 1;

	private TerrainLayer terrainLayer;

	public int radius = 5;

	public override bool CanPaint
	{
		get { return true; }
	}

	public override ToolOnInvalid OnInvalid
	{
		get { return ToolOnInvalid.None; }
	}

	public override int Radius
	{
		get { return this.radius; }
		// Clamped to 1..32, so 40 becomes 32 and 0 becomes 1.
		set { this.radius = Mathf.Clamp(value, 1, 32); }
	}

	public override ToolShape Shape
	{
		get { return ToolShape.Brush; }
	}

	public override ToolSlope Slope
	{
		get { return ToolSlope.Any; }
	}

	public override void Apply (IEnumerable<TileIndex> indices)
	{
		int step = amount;
		if (LastClickButton == 1) step *= -1;
		// Move the terrain
		TileIndex[] brushTiles = indices as TileIndex[] ?? indices.ToArray();
		// The margin is cleared only; displacement uses brushTiles.
		IEnumerable<TileIndex> extended = brushTiles.Enlarge(1);
		IEnumerable<TileIndex> allIndices = extended.Where(tile => !terrainLayer.City.IsOutsideBounds(tile));
		terrainLayer.City.ClearTiles(allIndices, true, true);
		terrainLayer.Displace(brushTiles, step);
	}

	public override bool CanApply (IEnumerable<TileIndex> tiles)
	{
		return true;
	}

	private void Start ()
	{
		terrainLayer = Game.Instance.City.GetLayer<TerrainLayer>("Terrain");
	}
}
