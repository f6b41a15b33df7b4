/*
 * A one-tile tool that is applied automatically on a primary-button click and asks for
 * confirmation before regenerating all terrain.
 */
using System.Collections.Generic;

public class TerrainRandomTool : Tool
{
	public override bool ApplyAutomatically
	{
		get { return true; }
	}

	public override ToolOnInvalid OnInvalid
	{
		get { return ToolOnInvalid.None; }
	}

	public override ToolShape Shape
	{
		get { return ToolShape.Pixel; }
	}

	public override bool ShowPreview
	{
		get { return true; }
	}

	public override int SizeX
	{
		get { return 1; }
	}

	public override ToolSlope Slope
	{
		get { return ToolSlope.Any; }
	}

	public override void Apply (IEnumerable<TileIndex> indices)
	{
		// Regeneration happens only inside the callback given to the confirm box, never directly
		// in Apply.
		MonoSingleton<AlertBox>.Instance.ShowConfirm("@message_randomize_terrain", 
			() => Game.Instance.RegenerateTerrain(), 
			"@word_no", "@word_yes");
	}

	public override bool CanApply (IEnumerable<TileIndex> tiles)
	{
		return LastClickButton == 0;
	}
}
