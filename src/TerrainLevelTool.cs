/*
 * A flattening brush. A click records the clicked tile's integer max height as level. Painting
 * with button 0 clears the brush area plus a one-tile in-bounds margin, then planes only the brush
 * tiles to level.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TerrainLevelTool : Tool
{
	public int level;

	private TerrainLayer terrainLayer;

	public int radius = 5;

	public override bool CanPaint
	{
		get { return true; }
	}

	public override ToolOnInvalid OnInvalid
	{
		get { return ToolOnInvalid.Prune; }
	}

	public override int Radius
	{
		get { return this.radius; }
		// Clamped to 1..32, so -3 becomes 1.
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
		// Flatten the terrain
		TileIndex[] brushTiles = indices as TileIndex[] ?? indices.ToArray();
		IEnumerable<TileIndex> extended = brushTiles.Enlarge(1);
		IEnumerable<TileIndex> allIndices = extended.Where(tile => !terrainLayer.City.IsOutsideBounds(tile));
		terrainLayer.City.ClearTiles(allIndices, true, true);
		// Planes to the level set on the last click, or to the public field's value if it was set
		// directly.
		terrainLayer.Plane(brushTiles, level);
	}

	public override bool CanApply (IEnumerable<TileIndex> tiles)
	{
		return LastClickButton == 0;
	}

	public override void OnClick (TileIndex index)
	{
		// Sets the target height from the clicked tile, so later painting flattens to that tile's
		// maximum height.
		this.level = terrainLayer.GetMaxHeightInt(index);
	}

	private void Start ()
	{
		terrainLayer = Game.Instance.City.GetLayer<TerrainLayer>("Terrain");
	}
}
