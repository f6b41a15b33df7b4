/*
 * At each month start, picks one city-wide solar output factor and applies it to every solar
 * source.
 */
using UnityEngine;

public class SolarEnergySimulator : MonthlyBehaviour
{
	[SerializeField]
	private float[] averageOutputPerMonth;

	[HideInInspector]
	public float outputThisMonth = 0.5f;

	[SerializeField]
	private float variation = 0.05f;

	protected override void OnMonthStart()
	{
		UnitsLayer layer = City.GetLayer<UnitsLayer>("Units");
		int month = City.GetLayer<TimeLayer>("Time").GetMonth();
		// The month number is 1-based, so index month - 1 needs an entry for each month. For
		// example, average 0.6 with variation 0.05 gives 0.55 to 0.65, clamped to 0..1.
		outputThisMonth = Mathf.Clamp(averageOutputPerMonth[month - 1] + Random.Range(-1f, 1f) * variation, 0f, 1f);
		foreach (SolarEnergySource source in layer.GetUnitsWithTrait<SolarEnergySource>())
		{
			source.RestrictEnergy(outputThisMonth);
		}
	}
}
