/// <summary>
/// Unit-with-radius tool whose ignore list holds the three energy layers and roads, without the
/// internet layers.
/// </summary>
public class AddBusStopTool : AddUnitWithRadiusTool
{
    private static readonly string[] UnitIgnoreLayers = new string[] {"HighEnergy", "MediumEnergy", "LowEnergy", "Roads"};
    public override string[] IgnoreLayers => UnitIgnoreLayers;
}
