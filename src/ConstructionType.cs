/// <summary>
/// Five construction kinds, valued 0 to 4 in declared order.
/// </summary>
public enum ConstructionType
{
    Sand,
    Mud,
    Iron,
    Steel,
    Diamond,
}
