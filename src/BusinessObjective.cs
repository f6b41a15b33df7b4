/*
 * Tracks whether businesses of one chosen type together reach a required worker count. Each
 * behaviour update recounts from scratch, summing Population over Business units whose type
 * matches, then reports met or unmet through SetObjective. The type and target are saved and
 * loaded under fixed keys alongside the base objective data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BusinessObjective : Objective
{
    [SerializeField]
    private BusinessType businessType;
    private int currentWorkers;
    [SerializeField]
    private int workers = 200;

    public BusinessType BusinessType { get => businessType; set => businessType = value; }
    public int Workers { get => workers; set => workers = value; }
    /// <summary>
    /// Supplies the live count and the target, in that order.
    /// </summary>
    protected override object[] MessageParameters => new object[] { currentWorkers, Workers };

    public override void GameBehaviourDeserialize(Dictionary<string, object> data)
    {
        base.GameBehaviourDeserialize(data);
        // The enum is stored as its int value, matching GameBehaviourSerialize.
        BusinessType = (BusinessType)SerializationHelper.GetInt(data, "BusinessType");
        Workers = SerializationHelper.GetInt(data, "Workers");
    }

    public override Dictionary<string, object> GameBehaviourSerialize()
    {
        Dictionary<string, object> data = base.GameBehaviourSerialize();
        data["BusinessType"] = (int)BusinessType;
        data["Workers"] = Workers;
        return data;
    }

    public override void OnBehaviourUpdate()
    {
        // Reset so each tick reflects only the current businesses, not a running total.
        currentWorkers = 0;
        foreach (Business business in UnitsLayer
            .GetUnitsWithTrait<Business>()
            .Where(business => business.businessType == BusinessType))
        {
            currentWorkers += business.Population;
        }
        // Example: matching businesses of 120 and 90 give 210, which meets the default 200.
        SetObjective(currentWorkers >= Workers);
    }
}
