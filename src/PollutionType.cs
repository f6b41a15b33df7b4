/// <summary>
/// Three pollution kinds, air, ground and water, numbered 0 to 2.
/// </summary>
public enum PollutionType
{
    Air,
    Ground,
    Water,
}
