/*
 * A unit's monthly upkeep: cost, or zero while the unit has critical problems unless
 * evenIfNotWorking is set.
 */
using UnityEngine;

public class Maintenance : GameBehaviour
{
	[SerializeField]
	private bool evenIfNotWorking;

	[SerializeField]
	private int cost = 50;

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
			return cost;
		}
	}
}
