/// <summary>
/// Three named values: None (0, the default), Cancel (1) and Prune (2).
/// </summary>
public enum ToolOnInvalid
{
    None,
    Cancel,
    Prune,
}
