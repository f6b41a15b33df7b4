/// <summary>
/// Internet demand side. The base start runs first because it fetches the Internet bin; then the
/// bin's max becomes power and the Internet problem is registered with isCritical. Each write to
/// CurrentInternet re-adds the problem unless the bin is full.
/// </summary>
public class InternetConsumer : InternetConductor
{
	public bool isCritical = true;

	public int power = 1;

	public int CurrentInternet
	{
		get
		{
			return Internet.Value;
		}
		set
		{
			Internet.Value = value;
			UpdateUnitProblems();
		}
	}

	public bool HasInternet
	{
		get
		{
			return Internet.IsFull;
		}
	}

	public int InternetRequired
	{
		get
		{
			return Internet.Max;
		}
	}

	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		base.OnBehaviourStart(isLoading);
		Internet.Max = power;
		Unit.RegisterProblem("Internet", isCritical);
		UpdateUnitProblems();
	}

	private void UpdateUnitProblems()
	{
		if (HasInternet)
		{
			Unit.RemoveProblem("Internet");
		}
		else
		{
			Unit.AddProblem("Internet");
		}
	}
}
