/*
 * Lets a unit change happiness around it. ApplyHappiness, called by the happiness simulator,
 * displaces the Happiness layer from the unit's tile over Radius, passing Max and Min.
 */
using UnityEngine;

public class HappinessSource : GameBehaviour, HasRadius
{
	public int Min;

	public int Max = 10;

	public int Radius;

	private DataLayer happinessLayer;

	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}

	public int RadiusValue
	{
		get
		{
			return Radius;
		}
	}

	public void ApplyHappiness()
	{
		happinessLayer.DisplaceValueWithFallout(Unit.Tile, Radius, Max, Min);
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		happinessLayer = City.GetLayer<DataLayer>("Happiness");
	}
}
