/*
 * A brush tool that tints terrain tiles by blending each brushed tile's entry in the terrain
 * layer's colour grid toward color, then redrawing the affected chunks. Start has to run before
 * Apply, because it fetches the "Terrain" layer that Apply reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainColorTool : Tool
{
	private TerrainLayer terrainLayer;

	public Color color;

	public float opacity = 0.1f;

	public int radius = 5;

	public override bool CanPaint
	{
		get { return true; }
	}

	public override ToolOnInvalid OnInvalid
	{
		get { return ToolOnInvalid.None; }
	}

	public override ToolShape Shape
	{
		get { return ToolShape.Brush; }
	}

	public override int Radius
	{
		get { return this.radius; }
	}

	public override ToolSlope Slope
	{
		get { return ToolSlope.Any; }
	}

	/// <summary>
	/// Blends color into each tile's colour by opacity, then redraws the chunks holding those tiles.
	/// </summary>
	public override void Apply (IEnumerable<TileIndex> indices)
	{
		// A set, so that a chunk touched by many brush tiles is marked dirty only once.
		HashSet<TerrainChunk> dirtyChunks = new HashSet<TerrainChunk>();
		foreach (TileIndex tile in indices)
		{
			// Partial blend: with opacity 0.1, each application moves the colour 10% of the
			// remaining distance toward color.
			terrainLayer.colorGrid[tile.X, tile.Y] = Color.Lerp(terrainLayer.colorGrid[tile.X, tile.Y], color, opacity);
			// Integer division maps a tile to its chunk, e.g. tile (17, 5) with ChunkSize 16 falls
			// in chunk (1, 0).
			dirtyChunks.Add(terrainLayer.chunks[tile.X / terrainLayer.ChunkSize, tile.Y / terrainLayer.ChunkSize]);
		}
		foreach (TerrainChunk chunk in dirtyChunks)
		{
			chunk.SetDirty();
		}
	}

	public override bool CanApply (IEnumerable<TileIndex> tiles)
	{
		// Only the primary button (0) paints.
		return this.LastClickButton == 0;
	}

	private void Start ()
	{
		terrainLayer = Game.Instance.City.GetLayer<TerrainLayer>("Terrain");
	}
}
