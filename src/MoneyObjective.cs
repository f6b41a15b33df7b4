/*
 * Each weekly check reads money or income into current and reports the result through
 * SetObjective, and current also fills the objective text. The two settings go through the base
 * class's dictionary, next to the id and label.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Met while the city's money, or with UseIncome its income, is at least Value.
/// </summary>
public class MoneyObjective : Objective
{
    private int current;
    [SerializeField]
    private bool useIncome;
    [SerializeField]
    private int value;

    public bool UseIncome { get => useIncome; set => useIncome = value; }
    public int Value { get => value; set => this.value = value; }
    /// <summary>
    /// In the label, {0} is the amount seen at the last check (0 before any check) and {1} is the
    /// target.
    /// </summary>
    protected override object[] MessageParameters => new object[] { current, Value };

    public override void GameBehaviourDeserialize(Dictionary<string, object> data)
    {
        base.GameBehaviourDeserialize(data);
        // A missing Value reads as 0, which any money of 0 or more meets.
        Value = SerializationHelper.GetInt(data, "Value");
        // Data without UseIncome checks money.
        UseIncome = SerializationHelper.GetInt(data, "UseIncome", 0) != 0;
    }

    public override Dictionary<string, object> GameBehaviourSerialize()
    {
        Dictionary<string, object> data = base.GameBehaviourSerialize();
        data["Value"] = Value;
        // Stored as 0 or 1, read back with GetInt.
        data["UseIncome"] = UseIncome ? 1 : 0;
        return data;
    }

    public override void OnBehaviourUpdate()
    {
        current = UseIncome ? City.Income : City.Money;
        SetObjective(current >= Value);
    }
}
