/// <summary>
/// Phone demand side. At start the unit's Phone bin gets a max of power, and the Phone problem is
/// registered with isCritical. Every write to CurrentPhone removes the problem when the bin is full
/// and adds it otherwise.
/// </summary>
public class PhoneConsumer : GameBehaviour
{
	private CityResourceBin phone;

	public bool isCritical = true;

	public int power = 1;

	public int CurrentPhone
	{
		get
		{
			return phone.Value;
		}
		set
		{
			phone.Value = value;
			UpdateUnitProblems();
		}
	}

	public bool HasPhone
	{
		get
		{
			return phone.IsFull;
		}
	}

	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}

	public int PhoneRequired
	{
		get
		{
			return phone.Max;
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		phone = Unit.Resources.GetBin("Phone");
		phone.Max = power;
		Unit.RegisterProblem("Phone", isCritical);
		UpdateUnitProblems();
	}

	private void UpdateUnitProblems()
	{
		if (HasPhone)
		{
			Unit.RemoveProblem("Phone");
		}
		else
		{
			Unit.AddProblem("Phone");
		}
	}
}
