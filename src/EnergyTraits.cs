/// <summary>
/// Builds the string keys for each energy type: resource bin and graph layer names have the same
/// form, and consumer and source trait names add a role suffix.
/// </summary>
public static class EnergyTraits
{
    public static string CityResource(EnergyType energyType)
    {
        return energyType + "Energy";
    }

    public static string Consumer(EnergyType energyType)
    {
        return energyType + "EnergyConsumer";
    }

    public static string Layer(EnergyType energyType)
    {
        return energyType + "Energy";
    }

    public static string Source(EnergyType energyType)
    {
        return energyType + "EnergySource";
    }
}
