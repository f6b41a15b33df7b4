/// <summary>
/// Marks a unit as a workplace that needs staff. On start it takes the unit's Population resource
/// bin, caps it at requiredPopulation and registers the Population problem as critical. Each write
/// to Population stores the value and re-checks the problem: it is added while the value is zero or
/// below and removed once anyone works there.
/// </summary>
public class Business : GameBehaviour
{
	public BusinessType businessType;

	public int requiredPopulation;

	private CityResourceBin population;

	public override bool IsTrait
	{
		get
		{
			return true;
		}
	}

	public bool IsWorking
	{
		get
		{
			return population.Value > 0;
		}
	}

	public int NeededPopulation
	{
		get
		{
			return population.Max;
		}
	}

	public int Population
	{
		get
		{
			return population.Value;
		}
		set
		{
			population.Value = value;
			UpdateUnitProblems();
		}
	}

	public override void OnBehaviourStart(bool isLoading)
	{
		population = Unit.Resources.GetBin("Population");
		population.Max = requiredPopulation;
		Unit.RegisterProblem("Population", true);
		UpdateUnitProblems();
	}

	private void UpdateUnitProblems()
	{
		if (IsWorking)
		{
			Unit.RemoveProblem("Population");
		}
		else
		{
			Unit.AddProblem("Population");
		}
	}
}
