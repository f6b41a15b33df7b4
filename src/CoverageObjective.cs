/*
 * Measures what percentage of units carrying the given traits are free of problems and marks the
 * objective met once that percentage reaches Target. The percent target is turned into a fraction
 * at start, and the first few updates are skipped before any measuring happens. Problems, Traits
 * and Target round-trip through the serialized data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CoverageObjective : Objective
{
    private int current;
    [SerializeField]
    private string[] problems;
    /// <summary>
    /// Counts down once per update; until it reaches zero, no coverage is measured.
    /// </summary>
    private int ignoreTicks = 3;
    [SerializeField]
    private int target = 100;
    private float targetCoverage;
    [SerializeField]
    private string[] traits;

    public string[] Problems { get => problems; set => problems = value; }
    public int Target { get => target; set => target = value; }
    public string[] Traits { get => traits; set => traits = value; }
    protected override object[] MessageParameters => new object[] { current, Target };
    /// <summary>
    /// Traits select which units count toward coverage.
    /// </summary>
    private IEnumerable<Unit> UnitsToCheck => UnitsLayer.GetUnitsWithTrait<GameBehaviour>(Traits).Select(gb => gb.Unit);

    public override void GameBehaviourDeserialize(Dictionary<string, object> data)
    {
        base.GameBehaviourDeserialize(data);
        Target = SerializationHelper.GetInt(data, "Target");
        Problems = SerializationHelper.GetArray<string>(data, "Problems");
        Traits = SerializationHelper.GetArray<string>(data, "Traits");
    }

    public override Dictionary<string, object> GameBehaviourSerialize()
    {
        Dictionary<string, object> data = base.GameBehaviourSerialize();
        data["Target"] = Target;
        data["Problems"] = Problems;
        data["Traits"] = Traits;
        return data;
    }

    public override void OnBehaviourStart(bool isLoading)
    {
        // Target is read only here, so changing Target later has no effect on the check until the
        // next start. Example: 75 becomes 0.75.
        targetCoverage = Target / 100.0f;
        base.OnBehaviourStart(isLoading);
    }

    public override void OnBehaviourUpdate()
    {
        if (ignoreTicks > 0)
        {
            ignoreTicks--;
            return;
        }

        Unit[] units = UnitsToCheck.ToArray();
        int unitsCount = units.Count();
        // With no units to check, the objective counts as met.
        if (unitsCount == 0)
        {
            SetObjective(true);
            return;
        }
        int coveredUnits;
        // An empty Problems list falls back to counting units without critical problems.
        if (Problems.Length == 0)
        {
            coveredUnits = units.Count(unit => !unit.HasCriticalProblems);
        }
        else
        {
            coveredUnits = units.Count(unit => !unit.HasProblems(Problems));
        }
        float coverage = unitsCount != 0 ?
            coveredUnits / (float)unitsCount :
            0;
        // The cast truncates: 2 of 3 covered gives 0.666…, shown as 66.
        current = (int)(coverage * 100.0f);
        // Example: 7 of 10 covered is 0.7, which fails a Target of 75.
        SetObjective(coverage >= targetCoverage);
    }
}
