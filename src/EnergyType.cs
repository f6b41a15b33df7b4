/// <summary>
/// Three energy kinds, valued 0 (High) to 2 (Low).
/// </summary>
public enum EnergyType
{
    High,
    Medium,
    Low,
}
