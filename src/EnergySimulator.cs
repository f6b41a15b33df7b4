/*
 * Redistributes energy across the city on each behaviour update. It clears the energy overlay,
 * empties every consumer, then lets each source with no critical problems push power through the
 * tiles connected to it on its type's layer, taking high, medium and low types in that order.
 * Consumers are filled in the order the layer returns the tiles until the source runs out. Powered
 * footprints and network tiles without a unit are lit on the overlay, and whatever power a source
 * has left is recorded on it.
 */
using System.Linq;
using UnityEngine;

public class EnergySimulator : GameBehaviour
{
    private MultiGraphOverlay energyOverlay;
    private GraphLayer highEnergyLayer;
    private GraphLayer lowEnergyLayer;
    private GraphLayer mediumEnergyLayer;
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
        this.RecalculateEnergy();
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        this.unitsLayer = this.City.GetLayer<UnitsLayer>("Units");
        this.highEnergyLayer = this.City.GetLayer<GraphLayer>(EnergyTraits.Layer(EnergyType.High));
        this.mediumEnergyLayer = this.City.GetLayer<GraphLayer>(EnergyTraits.Layer(EnergyType.Medium));
        this.lowEnergyLayer = this.City.GetLayer<GraphLayer>(EnergyTraits.Layer(EnergyType.Low));
        this.energyOverlay = this.City.GetLayer<MultiGraphOverlay>("Energy Overlay");
    }

    private void RecalculateEnergy()
    {
        this.energyOverlay.ClearActiveTiles();
        foreach (EnergyConsumer consumer in this.unitsLayer.GetUnitsWithTrait<EnergyConsumer>(EnergyTraits.Consumer(EnergyType.High), EnergyTraits.Consumer(EnergyType.Medium), EnergyTraits.Consumer(EnergyType.Low)))
        {
            // Starting every pass from zero keeps power from piling up across updates, and any
            // consumer that had power gets its energy problem raised until it is refilled.
            consumer.CurrentPower = 0;
        }

        // Because high sources run first, a converter fed on the high layer already has its new
        // power and problem state when the medium and low sources are filtered.
        foreach (EnergySource energySource in this.unitsLayer.GetUnitsWithTrait<EnergySource>(EnergyTraits.Source(EnergyType.High)).Where(energySource => energySource.Unit.NoCriticalProblems))
        {
            this.TransferEnergy(energySource, this.highEnergyLayer);
        }

        foreach (EnergySource energySource in this.unitsLayer.GetUnitsWithTrait<EnergySource>(EnergyTraits.Source(EnergyType.Medium)).Where(energySource => energySource.Unit.NoCriticalProblems))
        {
            this.TransferEnergy(energySource, this.mediumEnergyLayer);
        }

        foreach (EnergySource energySource in this.unitsLayer.GetUnitsWithTrait<EnergySource>(EnergyTraits.Source(EnergyType.Low)).Where(energySource => energySource.Unit.NoCriticalProblems))
        {
            this.TransferEnergy(energySource, this.lowEnergyLayer);
        }
    }

    private void TransferEnergy(EnergySource source, GraphLayer graph)
    {
        // The result includes the source's own tile plus every tile reachable from it on this
        // layer.
        var tiles = graph.GetConnected(new TileIndex[] { source.Unit.Tile });
        int transferPower = source.PowerGenerated;
        this.energyOverlay.Activate(source.Unit.Footprint);

        foreach (TileIndex tile in tiles)
        {
            Unit unit = this.unitsLayer.GetUnitAt(tile);
            if (unit != null)
            {
                EnergyConsumer energyConsumer = unit.GetComponent<EnergyConsumer>();
                // Consumers of another type, or ones already filled by an earlier source, cost
                // this source nothing.
                if (energyConsumer == null || energyConsumer.energyType != source.energyType || energyConsumer.IsFull)
                {
                    continue;
                }
                // Example: required 5, current 2, 10 left to give → 3 transferred, leaving 7.
                int required = energyConsumer.PowerRequired - energyConsumer.CurrentPower;
                int transferred = Mathf.Min(required, transferPower);
                energyConsumer.CurrentPower += transferred;
                transferPower -= transferred;
                // For a plain consumer HasEnergy means full, so a partly filled one stays unlit,
                // while a converter lights up with any power.
                if (energyConsumer.HasEnergy)
                {
                    this.energyOverlay.Activate(energyConsumer.Unit.Footprint);
                }

                // Stopping here leaves the remaining connected tiles unlit for this source.
                if (transferPower == 0)
                {
                    break;
                }
            }
            else
            {
                this.energyOverlay.Activate(tile);
            }
        }

        // Stored as the bin's Value, while its Max keeps PowerGenerated.
        source.PowerLeft = transferPower;
    }
}
