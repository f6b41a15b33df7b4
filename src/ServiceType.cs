/// <summary>
/// Saved as its number by ServiceObjective, so keep the members' order.
/// </summary>
public enum ServiceType
{
    Education,
    FireMen,
    Health,
    Police,
}
