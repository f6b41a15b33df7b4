using UnityEngine;

/// <summary>
/// How much of one resource a unit has: Value is kept between 0 and Max + Bonus, and follows them
/// down when they shrink.
/// </summary>
public class CityResourceBin
{
    private readonly CityResource resource;
    private int bonus;
    private int max;
    private int value;

    public CityResourceBin(CityResource resource)
    {
        this.resource = resource;
    }

    public int Bonus
    {
        get { return this.bonus; }
        set
        {
            this.bonus = value;
            this.Value = this.value;
        }
    }

    public bool IsEmpty
    {
        get { return this.value <= 0; }
    }

    public bool IsFull
    {
        get { return this.value >= this.max + this.bonus; }
    }

    public int Max
    {
        get { return this.max; }
        set
        {
            this.max = value;
            this.Value = this.value;
        }
    }

    public CityResource Resource
    {
        get { return this.resource; }
    }

    public int Value
    {
        get { return this.value; }
        set { this.value = Mathf.Clamp(value, 0, Mathf.Max(0, this.max + this.bonus)); }
    }
}
