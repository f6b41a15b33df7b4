/// <summary>
/// Energy-using unit whose bin holds current power against a required maximum taken from power.
/// Each real change to CurrentPower runs the OnCurrentPowerChanged hook and then adds or removes
/// the unit's energy problem, which start registers as critical or not according to isCritical. A
/// plain consumer counts as having energy only when its bin is full.
/// </summary>
public class EnergyConsumer : EnergyConductor
{
    private string energyName;
    public bool isCritical = true;
    public int power = 1;

    public int CurrentPower
    {
        get
        {
            return this.Energy.Value;
        }
        set
        {
            // An unchanged value skips the hook and the problem update, for example setting 0 on a
            // consumer that is already empty.
            if (this.Energy.Value != value)
            {
                this.Energy.Value = value;
                this.OnCurrentPowerChanged();
                this.UpdateUnitProblems();
            }
        }
    }

    public override string CustomTrait
    {
        get
        {
            return EnergyTraits.Consumer(this.energyType);
        }
    }

    public virtual bool HasEnergy
    {
        get
        {
            return this.IsFull;
        }
    }

    public virtual bool IsFull
    {
        get
        {
            return this.Energy.IsFull;
        }
    }

    public override bool IsTrait
    {
        get
        {
            return true;
        }
    }

    public int PowerRequired
    {
        get
        {
            return this.Energy.Max;
        }
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        base.OnBehaviourStart(isLoading);
        // Max is set before the first problem check, so HasEnergy compares against the configured
        // power.
        this.Energy.Max = this.power;
        this.energyName = EnergyTraits.CityResource(this.energyType);
        this.Unit.RegisterProblem(this.energyName, this.isCritical);
        this.UpdateUnitProblems();
        this.OnCurrentPowerChanged();
    }

    protected virtual void OnCurrentPowerChanged()
    {
    }

    private void UpdateUnitProblems()
    {
        if (this.HasEnergy)
        {
            this.Unit.RemoveProblem(this.energyName);
        }
        else
        {
            this.Unit.AddProblem(this.energyName);
        }
    }
}
