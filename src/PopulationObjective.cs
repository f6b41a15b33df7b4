/*
 * Each check copies the city's population into current, which the text shows before the target,
 * and marks the goal met while it reaches Population.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Met while the city's population is at least Population.
/// </summary>
public class PopulationObjective : Objective
{
    private int current;
    [SerializeField]
    private int population;

    public int Population { get => population; set => population = value; }
    protected override object[] MessageParameters => new object[] { current, Population };

    public override void GameBehaviourDeserialize(Dictionary<string, object> data)
    {
        base.GameBehaviourDeserialize(data);
        // A missing Population reads as 0, and 0 is met at once.
        Population = SerializationHelper.GetInt(data, "Population");
    }

    public override Dictionary<string, object> GameBehaviourSerialize()
    {
        Dictionary<string, object> data = base.GameBehaviourSerialize();
        data["Population"] = Population;
        return data;
    }

    public override void OnBehaviourUpdate()
    {
        current = City.Population;
        SetObjective(current >= Population);
    }
}
