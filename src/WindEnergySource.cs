/*
 * Makes an energy source's capacity follow the Wind data layer, at start and on every change of
 * that layer. The footprint's average wind divided by 100 sets Energy.Max and the animation, so
 * average 40 with power 50 gives 20. Zero wind raises the Wind problem.
 */
using UnityEngine;

public class WindEnergySource : EnergySource
{
	private bool hasWind;

	private DataLayer windLayer;

	public override void OnBehaviourStart(bool isLoading)
	{
		base.OnBehaviourStart(isLoading);
		Unit.RegisterProblem("Wind", true);
		windLayer = City.GetLayer<DataLayer>("Wind");
		windLayer.OnChanged += UpdateMaxWind;
		UpdateMaxWind();
	}

	private void UpdateMaxWind()
	{
		float windFactor = windLayer.GetAverage(Unit.Footprint) / 100f;
		hasWind = windFactor > 0f;
		UpdateUnitProblems();
		Energy.Max = Mathf.RoundToInt((float)power * windFactor);
		Unit.ChangeAnimation(windFactor);
	}

	private void UpdateUnitProblems()
	{
		if (hasWind)
		{
			Unit.RemoveProblem("Wind");
		}
		else
		{
			Unit.AddProblem("Wind");
		}
	}
}
