/*
 * Regenerates map-wide data, ignoring the given tiles: each enabled step runs in turn (heights,
 * colours, wind, soil, then trees).
 */
using System.Collections.Generic;

public class TerrainGeneratorTool : Tool
{
	public bool heights;
	public bool colors;
	public bool wind;
	public bool soil;
	public bool trees;

	public float treeDensity = 0.1f;

	public override string[] IgnoreLayers
	{
		get { return new [] { "*" }; }
	}

	public override ToolShape Shape
	{
		get { return ToolShape.Pixel; }
	}

	public override void Apply (IEnumerable<TileIndex> indices)
	{
		if (heights) Game.Instance.City.GetLayer<TerrainLayer>("Terrain").GenerateHeights();
		if (colors) Game.Instance.City.GetLayer<TerrainLayer>("Terrain").GenerateColors();
		if (wind) Game.Instance.City.GetLayer<TerrainLayer>("Terrain").GenerateWind();
		if (soil) Game.Instance.City.GetLayer<TerrainLayer>("Terrain").GenerateSoil();
		if (trees)
		{ 
			// For trees, button 0 plants trees at treeDensity, button 1 removes them, and any
			// other button does nothing.
			if (LastClickButton == 0)
				Game.Instance.City.GetLayer<UnitsLayer>("Units").GenerateTrees(treeDensity);
			else if (LastClickButton == 1)
				Game.Instance.City.GetLayer<UnitsLayer>("Units").RemoveTrees();
		}
	}

	public override bool CanApply (IEnumerable<TileIndex> tiles)
	{
		return true;
	}
}
