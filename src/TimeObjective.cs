using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Met once Days days have passed since the game started. The days still to go are kept in the
/// Time layer's remainingDays, so a loaded game goes on counting where it was saved.
/// </summary>
public class TimeObjective : Objective
{
    [SerializeField]
    private int days;
    private bool isFirstUpdate = true;
    private TimeLayer timeLayer;

    public int Days { get => days; set => days = value; }

    /// <summary>
    /// Updated every day (one calendar tick), so each update after the first is one day gone.
    /// </summary>
    public override int Frequency => 1;
    protected override object[] MessageParameters => new object[] { timeLayer != null ? timeLayer.remainingDays : Days, Days };

    public override void GameBehaviourDeserialize(Dictionary<string, object> data)
    {
        base.GameBehaviourDeserialize(data);
        Days = SerializationHelper.GetInt(data, "Days");
    }

    public override Dictionary<string, object> GameBehaviourSerialize()
    {
        Dictionary<string, object> data = base.GameBehaviourSerialize();
        data["Days"] = Days;
        return data;
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        base.OnBehaviourStart(isLoading);
        timeLayer = City.GetLayer<TimeLayer>("Time");
        // A new game starts the count; a loaded one keeps the saved count.
        if (City.ShouldExecuteGameStartScripts)
        {
            timeLayer.remainingDays = Days;
        }
    }

    public override void OnBehaviourUpdate()
    {
        // The update queued when the behaviour starts comes before any day has passed.
        if (isFirstUpdate)
        {
            isFirstUpdate = false;
        }
        else if (timeLayer.remainingDays > 0)
        {
            timeLayer.remainingDays--;
        }
        SetObjective(timeLayer.remainingDays <= 0);
    }
}
