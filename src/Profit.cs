/*
 * A unit's monthly income, taken from its Population bin. It is zero while the unit has critical
 * problems unless evenIfNotWorking is set. Otherwise it is population times profit, or for
 * Percentage the filled share times profit, truncated: 7 of 10 with profit 5 gives 3.
 */
using UnityEngine;

public class Profit : GameBehaviour
{
	[SerializeField]
	private bool evenIfNotWorking;

	private CityResourceBin population;

	[SerializeField]
	private ProfitType profitType;

	[SerializeField]
	private int profit = 1;

	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}

	public int Value
	{
		get
		{
			if (!evenIfNotWorking && Unit.HasCriticalProblems)
			{
				return 0;
			}
			if (profitType == ProfitType.Percentage)
			{
				return (int)((float)population.Value / (float)population.Max * (float)profit);
			}
			return population.Value * profit;
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		population = Unit.Resources.GetBin("Population");
	}
}
