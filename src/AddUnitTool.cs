/*
 * Places one building from the units array with its corner on the first selected tile, with size,
 * price, name and thumbnail all taken from units[0]. Rotation is kept in 0–3 and swaps SizeX and
 * SizeY on odd turns, so the fixed-rectangle footprint matches the turned building. Start caches
 * the layer named "Units" that Apply creates into. Selecting the tool resets the rotation.
 */
using UnityEngine;

/// <summary>
/// A tool for adding buildings to the city.
/// </summary>
public class AddUnitTool : Tool
{
    private int rotation;
    private UnitsLayer unitsLayer;
    public Unit[] units;

    private static readonly string[] UnitDestroyLayers = new string[] {"HighEnergy", "MediumEnergy", "LowEnergy"};

    private static readonly string[] UnitIgnoreLayers = new string[]
    {
        "HighEnergy", "MediumEnergy", "LowEnergy", "CableInternet", "FiberInternet"
    };

    /// <summary>
    /// Raises the preview above the base height by the unit's own height.
    /// </summary>
    public override float Height => base.Height + this.units[0].UnitHeight;

    public override bool CanPaint => true;
    public override string[] DestroyLayers => UnitDestroyLayers;

    public override string[] IgnoreLayers => UnitIgnoreLayers;

    public override string Name => string.IsNullOrEmpty(this.units[0].UnitName) ? base.Name : this.units[0].UnitName;

    public override ToolOnInvalid OnInvalid => ToolOnInvalid.Cancel;

    public override int Price => this.units[0].Price;

    public int Rotation
    {
        get
        {
            return this.rotation;
        }
        set
        {
            // Wraps so that four turns equal none; for example, setting 5 stores 1.
            this.rotation = (value % 4);
        }
    }

    public override ToolShape Shape => ToolShape.FixedRectangle;

    /// <summary>
    /// For example, a 2×3 unit at rotation 1 or 3 reports SizeX 3 and SizeY 2.
    /// </summary>
    public override int SizeX => this.rotation % 2 != 0 ? this.units[0].SizeY : this.units[0].SizeX;
    public override int SizeY => this.rotation % 2 != 0 ? this.units[0].SizeX : this.units[0].SizeY;

    public override ToolSlope Slope => ToolSlope.Flat;

    public override Sprite Thumbnail => this.units[0].Thumbnail;

    /// <summary>
    /// Places the selected unit on the map.
    /// </summary>
    /// <param name="indices"></param>
    public override void Apply(System.Collections.Generic.IEnumerable<TileIndex> indices)
    {
        // Only the first tile is used, as the anchor passed to CreateUnit.
        var firstIndex = System.Linq.Enumerable.First(indices);

        // With several variants, one is picked at random for each placement, and Random.Range with
        // int arguments excludes the upper bound. Size, price and thumbnail still come from
        // units[0].
        Unit unit = this.units.Length == 1 ? this.units[0] : this.units[Random.Range(0, this.units.Length)];
        this.unitsLayer.CreateUnit(unit, new TileIndex(firstIndex.X, firstIndex.Y), this.Rotation, false, null);
        MonoSingleton<SoundManager>.Instance.PlayCreateSound();
    }

    public override bool CanApply(System.Collections.Generic.IEnumerable<TileIndex> tiles)
    {
        return this.LastClickButton == 0;
    }

    public override void OnToolSelect()
    {
        base.OnToolSelect();
        // Each new selection of the tool starts unrotated.
        this.Rotation = 0;
    }

    void Start()
    {
        this.unitsLayer = MonoSingleton<Game>.Instance.City.GetLayer<UnitsLayer>("Units");
    }
}
