/// <summary>
/// Three frequency values, FrequencyA to FrequencyC, numbered 0 to 2.
/// </summary>
public enum PhoneFrequency
{
    FrequencyA,
    FrequencyB,
    FrequencyC,
}
