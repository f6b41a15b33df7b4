/// <summary>
/// Trait of a building that gives a service (a school gives Education); ServiceObjective counts
/// them.
/// </summary>
public class ServiceSource : GameBehaviour
{
    public ServiceType ServiceType;

    public override bool IsTrait
    {
        get { return true; }
    }
}
