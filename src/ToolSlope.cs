/// <summary>
/// Three named values: Any (0, the default), Slight (1) and Flat (2).
/// </summary>
public enum ToolSlope
{
    Any,
    Slight,
    Flat,
}
