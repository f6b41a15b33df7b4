/// <summary>
/// Internet supply side. At start InternetGenerated is set to power and stored as the Internet
/// bin's max, while the bin's value records what the simulator left undistributed.
/// </summary>
public class InternetSource : InternetConductor
{
	public int power = 100;

	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}

	public int InternetGenerated
	{
		get
		{
			return Internet.Max;
		}
		set
		{
			Internet.Max = value;
		}
	}

	public int InternetRemaining
	{
		get
		{
			return Internet.Value;
		}
		set
		{
			Internet.Value = value;
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		base.OnBehaviourStart(isLoading);
		InternetGenerated = power;
	}
}
