/*
 * Consumer that drives an EnergySource on the same unit: any input at all counts as having energy,
 * and each change of input scales the source's output in proportion.
 */
using UnityEngine;

[RequireComponent(typeof(EnergySource))]
public class EnergyConverter : EnergyConsumer
{
    private EnergySource energySource;

    public override bool HasEnergy
    {
        get
        {
            return this.Energy.Value > 0;
        }
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        base.OnBehaviourStart(isLoading);
        this.energySource = this.GetComponent<EnergySource>();
    }

    protected override void OnCurrentPowerChanged()
    {
        if (this.energySource == null)
        {
            return;
        }

        // Base start calls this hook before energySource is fetched, hence the null check.
        // Example: 30 of Max 60 with source power 100 gives 0.5 × 100 = 50 generated.
        float percentage = (float)this.Energy.Value / (float)this.Energy.Max;
        this.energySource.PowerGenerated = Mathf.RoundToInt(percentage * this.energySource.power);
    }
}
