/*
 * Base for yearly work. It runs at frequency 1 and calls OnYearStart only when the Time layer
 * reports the first of a year.
 */
using UnityEngine;

public class YearlyBehaviour : GameBehaviour
{
	private TimeLayer timeLayer;

	public override int Frequency
	{
		get
		{
			return 1;
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		base.OnBehaviourStart(isLoading);
		timeLayer = City.GetLayer<TimeLayer>("Time");
	}

	public override void OnBehaviourUpdate()
	{
		if (timeLayer.IsFirstOfYear())
		{
			OnYearStart();
		}
	}

	protected virtual void OnYearStart()
	{
	}
}
