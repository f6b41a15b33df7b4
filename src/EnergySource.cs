/*
 * Energy-producing unit whose resource bin keeps its output in Max and the power left after
 * distribution in Value. Start sets the output to the configured power, and an EnergyConverter on
 * the same unit can overwrite it later.
 */
using UnityEngine;

public class EnergySource : EnergyConductor
{
    public int power = 100;

    public override string CustomTrait
    {
        get
        {
            return EnergyTraits.Source(this.energyType);
        }
    }

    public override bool IsTrait
    {
        get
        {
            return true;
        }
    }

    public int PowerGenerated
    {
        get
        {
            return this.Energy.Max;
        }
        set
        {
            this.Energy.Max = value;
        }
    }

    public int PowerLeft
    {
        get
        {
            return this.Energy.Value;
        }
        set
        {
            this.Energy.Value = value;
        }
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        base.OnBehaviourStart(isLoading);
        this.PowerGenerated = this.power;
    }
}
