/// <summary>
/// Bit flags; Game holds Surface or Underground, never both together.
/// </summary>
[System.Flags]
public enum CityView
{
    None = 0,
    Surface = 1,
    Underground = 2,
}
