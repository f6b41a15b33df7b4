/// <summary>
/// Rectangle drag tool that clears the chosen tiles through the city, and plays the destroy sound
/// if any tile was passed in. It applies when a button is released. Its Prune setting makes
/// ToolManager pass only in-range tiles that clear the occupancy check.
/// </summary>
public class ClearTool : Tool
{
	static readonly string[] ignoreLayers = new string[] { "*" };

	public override bool CanPaint { get { return false; } }
	public override string[] IgnoreLayers { get { return ignoreLayers; } }
	public override ToolOnInvalid OnInvalid { get { return ToolOnInvalid.Prune; } }
	public override ToolShape Shape { get { return ToolShape.Rectangle; } }
	public override bool ShowPreview { get { return true; } }
	public override int SizeX { get { return 1; } }
	public override ToolSlope Slope { get { return ToolSlope.Any; } }

	public override void Apply(System.Collections.Generic.IEnumerable<TileIndex> indices)
	{
		MonoSingleton<Game>.Instance.City.ClearTiles(indices, true, false, new string[0]);

		// Counted after clearing, so an empty selection clears nothing and plays no sound.
		if(System.Linq.Enumerable.Count(indices) > 0) {
			MonoSingleton<SoundManager>.Instance.PlayDestroySound();
		}
	}

	public override bool CanApply(System.Collections.Generic.IEnumerable<TileIndex> tiles)
	{
		// Only button 0 applies.
		return LastClickButton == 0;
	}
}
