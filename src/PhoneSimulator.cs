/*
 * On each update, clears the three mobile frequency layers to zero and lets every source whose
 * unit has no critical problems repaint its coverage. It then resets all consumers, and each
 * working source fills consumers in its circle. Sources reached earlier take precedence, because a
 * consumer already full is skipped by later sources.
 */
using System.Linq;

using UnityEngine;

public class PhoneSimulator : GameBehaviour
{
	private DataLayer mobileA;

	private DataLayer mobileB;

	private DataLayer mobileC;

	private UnitsLayer unitsLayer;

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
		mobileA.ClearData(0);
		mobileB.ClearData(0);
		mobileC.ClearData(0);
		// Materialized once so that the painting and transfer loops both see the same set of
		// sources.
		PhoneSource[] workingSources = (from phoneSource in unitsLayer.GetUnitsWithTrait<PhoneSource>()
			where phoneSource.Unit.NoCriticalProblems
			select phoneSource).ToArray();
		foreach (PhoneSource source in workingSources)
		{
			source.ApplyPhone();
		}
		foreach (PhoneConsumer consumer in unitsLayer.GetUnitsWithTrait<PhoneConsumer>())
		{
			consumer.CurrentPhone = 0;
		}
		foreach (PhoneSource source in workingSources)
		{
			TransferPhone(source);
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		mobileA = City.GetLayer<DataLayer>(PhoneTraits.Layer(PhoneFrequency.FrequencyA));
		mobileB = City.GetLayer<DataLayer>(PhoneTraits.Layer(PhoneFrequency.FrequencyB));
		mobileC = City.GetLayer<DataLayer>(PhoneTraits.Layer(PhoneFrequency.FrequencyC));
		unitsLayer = City.GetLayer<UnitsLayer>("Units");
	}

	private void TransferPhone(PhoneSource source)
	{
		int remaining = source.PhoneGenerated;
		foreach (TileIndex item in source.Circle)
		{
			// Only tiles the source really reaches get phone. Each consumer there is topped up
			// toward PhoneRequired from what remains, and the walk stops once nothing is left.
			if (source.IsPhoneReachingTile(item))
			{
				Unit unitAt = unitsLayer.GetUnitAt(item);
				if (unitAt)
				{
					PhoneConsumer consumer = unitAt.GetComponent<PhoneConsumer>();
					if (consumer != null && !consumer.HasPhone)
					{
						int needed = consumer.PhoneRequired - consumer.CurrentPhone;
						int given = Mathf.Min(needed, remaining);
						consumer.CurrentPhone += given;
						remaining -= given;
						if (remaining == 0)
						{
							break;
						}
					}
				}
			}
		}
		// Leftover capacity stays on the source as PhoneLeft.
		source.PhoneLeft = remaining;
	}
}
