using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The bus-stop trait: a stop on the road network.
/// </summary>
public class TransportSource : GameBehaviour
{
    public override bool IsTrait
    {
        get { return true; }
    }

    /// <summary>
    /// Quality is the share of the other stops of the city that this stop reaches over the roads,
    /// from 0 to 1; a lone stop has 0.
    /// </summary>
    public float Quality
    {
        get
        {
            var others = this.UnitsLayer.GetUnitsWithTrait<TransportSource>().Where(stop => stop != this).ToArray();
            if (others.Length == 0)
            {
                return 0f;
            }

            var roads = this.City.GetLayer<GraphLayer>("Roads");
            var reached = new HashSet<TileIndex>(roads.GetConnected(new TileIndex[] { this.Unit.Tile }));
            return (float)others.Count(stop => reached.Contains(stop.Unit.Tile)) / others.Length;
        }
    }

    /// <summary>
    /// The stop faces along a straight road: rotation 0 on a piece along y (North + South), 1 on
    /// a piece along x (East + West), -1 on any other piece.
    /// </summary>
    public static int GetRotationForAutoTile(int autoTile)
    {
        if (autoTile == AutoTiler.North + AutoTiler.South)
        {
            return 0;
        }
        if (autoTile == AutoTiler.East + AutoTiler.West)
        {
            return 1;
        }
        return -1;
    }
}
