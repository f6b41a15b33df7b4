/*
 * On button 0 it starts a flood through the city's Disasters layer from a single-pixel selection,
 * and it does not pass on which tile was clicked.
 */
using System.Collections.Generic;

public class DisasterFloodTool : Tool
{
	public override string[] IgnoreLayers { get { return new string[] { "*" }; } }
	public override ToolShape Shape { get { return ToolShape.Pixel; } }

	public override void Apply(IEnumerable<TileIndex> indices)
	{
		MonoSingleton<Game>.Instance.City.GetLayer<DisastersLayer>("Disasters").DoFlood(1, null);
	}

	public override bool CanApply(IEnumerable<TileIndex> tiles)
	{
		return LastClickButton == 0;
	}
}
