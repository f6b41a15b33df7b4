/*
 * Tool that drags a one-tile-wide line across gently sloped ground, adds a prefab of the named
 * graph layer on each tile and charges a fixed price per tile. Start looks the layer up by
 * graphLayerName, so Apply relies on Start having run first.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Adds graph layer items. 
/// </summary>
public class AddGraphTool : Tool
{
    private GraphLayer graphLayer;

    public string graphLayerName;
    public string[] ignoreLayers;
    public int pricePerTile;

    public override string[] IgnoreLayers
    {
        get
        {
            return this.ignoreLayers;
        }
    }

    public override ToolOnInvalid OnInvalid
    {
        get
        {
            return ToolOnInvalid.Prune;
        }
    }

    public override int Price
    {
        get
        {
            return this.pricePerTile;
        }
    }

    public override ToolShape Shape
    {
        get
        {
            return ToolShape.Line;
        }
    }

    public override int SizeX
    {
        get
        {
            return 1;
        }
    }

    public override ToolSlope Slope
    {
        get
        {
            return ToolSlope.Slight;
        }
    }

    /// <summary>
    /// Creates a line of graph items between the first and last click.
    /// </summary>
    /// <param name="indices"></param>
    public override void Apply(IEnumerable<TileIndex> indices)
    {
        // indices is enumerated here and again by Count below.
        foreach (TileIndex current in indices)
        {
            this.graphLayer.AddPrefab(current);
        }

        // The create sound plays once per apply, not once per tile, and not at all for an empty
        // selection.
        if (indices.Count() > 0)
        {
            MonoSingleton<SoundManager>.Instance.PlayCreateSound();
        }
    }

    public override int CalculatePrice(IEnumerable<TileIndex> tiles)
    {
        // For example, 12 tiles at a pricePerTile of 5 cost 60; games with unlimited money pay 0.
        return MonoSingleton<Game>.Instance.Setup.IsUnlimitedMoney ? 0 : this.pricePerTile * tiles.Count();
    }

    public override bool CanApply(IEnumerable<TileIndex> tiles)
    {
        // Only the primary mouse button (0) applies the tool; other buttons never do.
        return this.LastClickButton == 0;
    }

    // Use this for initialization
    private void Start()
    {
        this.graphLayer = MonoSingleton<Game>.Instance.City.GetLayer<GraphLayer>(this.graphLayerName);
    }
}
