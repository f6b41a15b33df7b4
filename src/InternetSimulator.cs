/*
 * Redistributes internet on each update. The overlay is cleared and every consumer is reset to
 * zero. Then every source whose unit has no critical problems pushes its capacity through the
 * fiber and/or cable graph, so consumers reached first are filled first. A source on both networks
 * runs once per network, each time with its full generated amount.
 */
using System.Linq;

using UnityEngine;

public class InternetSimulator : GameBehaviour
{
	private GraphLayer cableLayer;

	private GraphLayer fiberLayer;

	private MultiGraphOverlay internetOverlay;

	private UnitsLayer unitsLayer;

	public override int Frequency
	{
		get
		{
			return 7;
		}
	}

	protected override int FrequencyVariation
	{
		get
		{
			return 3;
		}
	}

	public override void OnBehaviourUpdate()
	{
		RecalculateInternet();
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		unitsLayer = City.GetLayer<UnitsLayer>("Units");
		fiberLayer = City.GetLayer<GraphLayer>("FiberInternet");
		cableLayer = City.GetLayer<GraphLayer>("CableInternet");
		internetOverlay = City.GetLayer<MultiGraphOverlay>("Internet Overlay");
	}

	private void RecalculateInternet()
	{
		internetOverlay.ClearActiveTiles();
		foreach (InternetConsumer consumer in unitsLayer.GetUnitsWithTrait<InternetConsumer>())
		{
			// Without this reset, last update's supply would carry over and consumers would keep
			// internet after their source stopped.
			consumer.CurrentInternet = 0;
		}
		foreach (InternetSource item in unitsLayer.GetUnitsWithTrait<InternetSource>().Where((InternetSource internetSource) => internetSource.Unit.NoCriticalProblems))
		{
			if (item.UseFiber)
			{
				TransferInternet(item, fiberLayer);
			}
			if (item.UseCable)
			{
				TransferInternet(item, cableLayer);
			}
		}
	}

	private void TransferInternet(InternetSource source, GraphLayer graph)
	{
		// Walks tiles connected to the source's tile. Empty tiles, and consumers that end up fully
		// served, are lit on the overlay.
		System.Collections.Generic.IEnumerable<TileIndex> connected = graph.GetConnected(new TileIndex[] { source.Unit.Tile });
		int remaining = source.InternetGenerated;
		internetOverlay.Activate(source.Unit.Footprint);
		foreach (TileIndex item in connected)
		{
			Unit unitAt = unitsLayer.GetUnitAt(item);
			if (unitAt)
			{
				InternetConsumer consumer = unitAt.GetComponent<InternetConsumer>();
				if (consumer != null && !consumer.HasInternet)
				{
					// A consumer needing 3 that holds 1, with 5 remaining, is given 2, and
					// remaining drops to 3.
					int needed = consumer.InternetRequired - consumer.CurrentInternet;
					int given = Mathf.Min(needed, remaining);
					consumer.CurrentInternet += given;
					remaining -= given;
					if (consumer.HasInternet)
					{
						internetOverlay.Activate(consumer.Unit.Footprint);
					}
					if (remaining == 0)
					{
						break;
					}
				}
			}
			else
			{
				internetOverlay.Activate(item);
			}
		}
		// Stores what was left undistributed. For a source on both networks, the second call's
		// leftover replaces the first.
		source.InternetRemaining = remaining;
	}
}
