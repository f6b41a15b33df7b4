/*
 * Scales an EnergySource by solar output: PowerGenerated becomes power times the factor, rounded,
 * so power 100 at 0.55 gives 55. At start the source takes the current factor from the
 * SolarEnergySimulator on the Globals layer.
 */
using UnityEngine;

[RequireComponent(typeof(EnergySource))]
public class SolarEnergySource : GameBehaviour
{
	private EnergySource energySource;

	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}

	public void RestrictEnergy(float amount)
	{
		energySource.PowerGenerated = Mathf.RoundToInt((float)energySource.power * amount);
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		base.OnBehaviourStart(isLoading);
		energySource = GetComponent<EnergySource>();
		RestrictEnergy(City.GetLayer<GlobalsLayer>("Globals").GetComponent<SolarEnergySimulator>().outputThisMonth);
	}
}
