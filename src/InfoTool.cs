/*
 * Shows the info panel for the unit on the clicked tile and hides the panel when there is none.
 * Apply needs the Units layer that Start caches. Deselecting the tool also hides the panel.
 */
using System.Collections.Generic;
using System.Linq;

public class InfoTool : Tool
{
	UnitsLayer unitsLayer;

	public override ToolOnInvalid OnInvalid { get { return ToolOnInvalid.None; } }
	public override ToolShape Shape { get { return ToolShape.Pixel; } }
	public override bool ShowPreview { get { return true; } }
	public override int SizeX { get { return 1; } }
	public override ToolSlope Slope { get { return ToolSlope.Any; } }

	public override void Apply(IEnumerable<TileIndex> indices)
	{
		Unit unit = unitsLayer.GetUnitAt(indices.First());
		// Trees, rocks and rubble are matched by their name keys and handled like an empty tile,
		// so the panel is hidden.
		if(unit != null && unit.UnitName != "@Tool_tree_name" && unit.UnitName != "@Tool_rock_name" && unit.UnitName != "@word_rubble") {
			MonoSingleton<Game>.Instance.Gui.ShowInfo(unit);
		} else {
			MonoSingleton<Game>.Instance.Gui.HideInfo();
		}
	}

	public override bool CanApply(IEnumerable<TileIndex> tiles)
	{
		return LastClickButton == 0;
	}

	public override void OnToolDeselect()
	{
		MonoSingleton<Game>.Instance.Gui.HideInfo();
	}

	void Start()
	{
		unitsLayer = MonoSingleton<Game>.Instance.City.GetLayer<UnitsLayer>("Units");
	}
}
