/*
 * On each update, hands the city's population to businesses in the order the units layer yields
 * them. Each business is filled up to its need until nobody is left, and every later business is
 * set to zero.
 */
using UnityEngine;

public class BusinessSimulator : GameBehaviour
{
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
		int population = City.Population;
		foreach (Business item in UnitsLayer.GetUnitsWithTrait<Business>())
		{
			if (population > 0)
			{
				int hired = Mathf.Min(item.NeededPopulation, population);
				item.Population = hired;
				population -= hired;
			}
			else
			{
				item.Population = 0;
			}
		}
	}
}
