/*
 * Each check counts the ServiceSource traits from UnitsLayer whose ServiceType matches. It keeps
 * that count in current, the first value of the text, and marks the goal met while the count
 * reaches Count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Met while the city has at least Count units whose ServiceSource gives ServiceType.
/// </summary>
public class ServiceObjective : Objective
{
    [SerializeField]
    private int count = 1;
    private int current;
    [SerializeField]
    private ServiceType serviceType;

    public int Count { get => count; set => count = value; }
    public ServiceType ServiceType { get => serviceType; set => serviceType = value; }
    protected override object[] MessageParameters => new object[] { current, Count };

    public override void GameBehaviourDeserialize(Dictionary<string, object> data)
    {
        base.GameBehaviourDeserialize(data);
        // A missing type reads as 0, which is Education.
        ServiceType = (ServiceType)SerializationHelper.GetInt(data, "ServiceType");
        // A missing Count reads as 0, not the field's default of 1, so the goal is met even with
        // no such building.
        Count = SerializationHelper.GetInt(data, "Count");
    }

    public override Dictionary<string, object> GameBehaviourSerialize()
    {
        Dictionary<string, object> data = base.GameBehaviourSerialize();
        data["ServiceType"] = (int)ServiceType;
        data["Count"] = Count;
        return data;
    }

    public override void OnBehaviourUpdate()
    {
        current = UnitsLayer.GetUnitsWithTrait<ServiceSource>().Count(source => source.ServiceType == ServiceType);
        SetObjective(current >= Count);
    }
}
