/*
 * Base for units on an energy network: start marks the unit's footprint on the graph layer for its
 * energy type and fetches that type's resource bin, and end removes the footprint from the same
 * layer.
 */
using UnityEngine;

[RequireComponent(typeof(Unit))]
public class EnergyConductor : GameBehaviour
{
    public EnergyType energyType;

    private GraphLayer energyLayer;

    protected CityResourceBin Energy
    {
        get; private set;
    }

    protected override void OnBehaviourEnd(bool isBulldozer)
    {
        this.energyLayer.RemoveRegion(this.Unit.UnitX, this.Unit.UnitY, this.Unit.SizeX, this.Unit.SizeY);
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        this.energyLayer = this.City.GetLayer<GraphLayer>(EnergyTraits.Layer(this.energyType));
        this.energyLayer.AddRegion(this.Unit.UnitX, this.Unit.UnitY, this.Unit.SizeX, this.Unit.SizeY);
        this.Energy = this.Unit.Resources.GetBin(EnergyTraits.CityResource(this.energyType));
    }
}
