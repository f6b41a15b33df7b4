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

	/// <summary>
	/// All three frequency maps are cleared and redrawn from the working sources before any supply
	/// is shared out.
	/// </summary>
	public override void OnBehaviourUpdate()
	{
		mobileA.ClearData(0);
		mobileB.ClearData(0);
		mobileC.ClearData(0);
		// The working sources are collected once into an array, so coverage and transfer use the
		// same set.
		PhoneSource[] array = (from phoneSource in unitsLayer.GetUnitsWithTrait<PhoneSource>()
			where phoneSource.Unit.NoCriticalProblems
			select phoneSource).ToArray();
		PhoneSource[] array2 = array;
		foreach (PhoneSource phoneSource2 in array2)
		{
			phoneSource2.ApplyPhone();
		}
		// Consumers are zeroed only after coverage is applied, and before transfer, so each pass
		// starts from empty.
		foreach (PhoneConsumer unitsWithTrait in unitsLayer.GetUnitsWithTrait<PhoneConsumer>())
		{
			unitsWithTrait.CurrentPhone = 0;
		}
		PhoneSource[] array3 = array;
		foreach (PhoneSource phoneSource3 in array3)
		{
			TransferPhone(phoneSource3);
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		mobileA = City.GetLayer<DataLayer>(PhoneTraits.Layer(PhoneFrequency.FrequencyA));
		mobileB = City.GetLayer<DataLayer>(PhoneTraits.Layer(PhoneFrequency.FrequencyB));
		mobileC = City.GetLayer<DataLayer>(PhoneTraits.Layer(PhoneFrequency.FrequencyC));
		unitsLayer = City.GetLayer<UnitsLayer>("Units");
	}

	/// <summary>
	/// Only tiles in the source's circle that its signal actually reaches take supply; the loop
	/// stops once the output runs out.
	/// </summary>
	private void TransferPhone(PhoneSource source)
	{
		System.Collections.Generic.IEnumerable<TileIndex> circle = source.Circle;
		int num = source.PhoneGenerated;
		foreach (TileIndex item in circle)
		{
			if (source.IsPhoneReachingTile(item))
			{
				Unit unitAt = unitsLayer.GetUnitAt(item);
				if ((bool)unitAt)
				{
					PhoneConsumer component = unitAt.GetComponent<PhoneConsumer>();
					if (!(component == null) && !component.HasPhone)
					{
						int num2 = component.PhoneRequired - component.CurrentPhone;
						// Example: a need of 2 with 1 left gives 1, leaving the consumer still
						// short.
						int num3 = Mathf.Min(num2, num);
						component.CurrentPhone += num3;
						num -= num3;
						if (num == 0)
						{
							break;
						}
					}
				}
			}
		}
		// The leftover is stored on the source after the loop.
		source.PhoneLeft = num;
	}
}
