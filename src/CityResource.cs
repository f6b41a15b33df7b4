using UnityEngine;

/// <summary>
/// A kind of resource a unit holds (power, people, pollution...). The asset's name is the bin
/// name used with CityResourcePool.GetBin.
/// </summary>
public class CityResource : ScriptableObject
{
    [SerializeField]
    private Sprite icon;

    [SerializeField]
    private int priority;

    public Sprite Icon
    {
        get { return this.icon; }
    }

    public string Name
    {
        get { return this.name; }
    }

    /// <summary>
    /// Order in the unit info panel, lowest first.
    /// </summary>
    public int Priority
    {
        get { return this.priority; }
    }
}
