using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A goal of a scenario. Subclasses check it in OnBehaviourUpdate and report it with SetObjective;
/// the city and the objective list read IsCleared and Text.
/// </summary>
public abstract class Objective : GameBehaviour, SerializableGameBehaviour
{
    [SerializeField]
    private string objectiveId;
    [SerializeField]
    private string objectiveLabel;
    private bool isCleared;

    /// <summary>
    /// Checked once a week, as ScenarioEndMessage checks for the end.
    /// </summary>
    public override int Frequency
    {
        get { return 7; }
    }

    /// <summary>
    /// Whether the goal was met at the last check.
    /// </summary>
    public bool IsCleared
    {
        get { return this.isCleared; }
    }

    /// <summary>
    /// Also the name of the city flag HasFlag and AddFlag use.
    /// </summary>
    public string ObjectiveId
    {
        get { return this.objectiveId; }
        set { this.objectiveId = value; }
    }

    public string ObjectiveLabel
    {
        get { return this.objectiveLabel; }
        set { this.objectiveLabel = value; }
    }

    /// <summary>
    /// The localized label with MessageParameters put in its {0}, {1}... places; empty without a
    /// label.
    /// </summary>
    public string Text
    {
        get { return string.Format(MonoSingleton<StringTable>.Instance.Localize(this.ObjectiveLabel ?? string.Empty), this.MessageParameters); }
    }

    protected virtual object[] MessageParameters
    {
        get { return new object[0]; }
    }

    /// <summary>
    /// Id and label are set by whoever adds the objective, so there is nothing to reset here.
    /// </summary>
    public virtual void GameBehaviourDefaultInitialize()
    {
    }

    public virtual void GameBehaviourDeserialize(Dictionary<string, object> data)
    {
        this.ObjectiveId = SerializationHelper.GetString(data, "ObjectiveId", this.ObjectiveId);
        this.ObjectiveLabel = SerializationHelper.GetString(data, "ObjectiveLabel", this.ObjectiveLabel);
    }

    public virtual Dictionary<string, object> GameBehaviourSerialize()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["ObjectiveId"] = this.ObjectiveId;
        data["ObjectiveLabel"] = this.ObjectiveLabel;
        return data;
    }

    protected void AddFlag()
    {
        this.City.AddFlag(this.ObjectiveId);
    }

    protected bool HasFlag()
    {
        return this.City.HasFlag(this.ObjectiveId);
    }

    protected void SetObjective(bool value)
    {
        this.isCleared = value;
    }
}
