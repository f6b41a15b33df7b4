/*
 * Puts a unit's footprint on the fiber and/or cable internet graph layers for as long as the unit
 * exists. The serialized flags choose the layers; the region is added at start and removed at end.
 */
using UnityEngine;

[RequireComponent(typeof(Unit))]
public class InternetConductor : GameBehaviour
{
	private GraphLayer cableInternet;

	private GraphLayer fiberInternet;

	[SerializeField]
	private bool useCable;

	[SerializeField]
	private bool useFiber;

	public bool UseCable
	{
		get
		{
			return useCable;
		}
	}

	public bool UseFiber
	{
		get
		{
			return useFiber;
		}
	}

	protected CityResourceBin Internet { get; private set; }

	protected override void OnBehaviourEnd(bool isBulldozer)
	{
		if (UseFiber)
		{
			fiberInternet.RemoveRegion(Unit.UnitX, Unit.UnitY, Unit.SizeX, Unit.SizeY);
		}
		if (UseCable)
		{
			cableInternet.RemoveRegion(Unit.UnitX, Unit.UnitY, Unit.SizeX, Unit.SizeY);
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		if (UseFiber)
		{
			fiberInternet = City.GetLayer<GraphLayer>("FiberInternet");
			fiberInternet.AddRegion(Unit.UnitX, Unit.UnitY, Unit.SizeX, Unit.SizeY);
		}
		if (UseCable)
		{
			cableInternet = City.GetLayer<GraphLayer>("CableInternet");
			cableInternet.AddRegion(Unit.UnitX, Unit.UnitY, Unit.SizeX, Unit.SizeY);
		}
		// Fetched whatever the flags say, so subclasses always have the unit's Internet bin to
		// treat as demand or supply.
		Internet = Unit.Resources.GetBin("Internet");
	}
}
