/// <summary>
/// Two profit kinds, Percentage (0) and PerWorker (1), in that order.
/// </summary>
public enum ProfitType
{
    Percentage,
    PerWorker,
}
