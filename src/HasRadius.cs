/// <summary>
/// A behaviour that acts over a circle of tiles; the unit tools show that circle.
/// </summary>
public interface HasRadius
{
    int RadiusValue { get; }
}
