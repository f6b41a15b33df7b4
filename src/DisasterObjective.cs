/*
 * Waits until the city's population reaches a trigger, then sets off an earthquake or a flood and
 * judges the result by how many people were lost. A small enough loss clears the objective, adds a
 * flag and shows a good message, and the objective is marked met once that message finishes. A
 * larger loss shows a bad message, and another disaster can follow after the tick delay.
 */
using UnityEngine;

public class DisasterObjective : Objective
{
    [SerializeField]
    private InformationBoxContent badMessage;
    [SerializeField]
    private InformationBoxContent goodMessage;
    [SerializeField]
    private bool earthquake = true;
    [SerializeField]
    private int floodSize = 1;
    private bool isDisasterCleared;
    private int minTicksBeforeNextDisaster = 4;
    private int populationBeforeDisaster;
    [SerializeField]
    private int populationMaxLosses = 100;
    [SerializeField]
    private int populationTrigger = 2000;

    protected override object[] MessageParameters => new object[] { populationMaxLosses };

    public override void OnBehaviourStart(bool isLoading)
    {
        base.OnBehaviourStart(isLoading);
        // When HasFlag reports true at start, the objective is treated as already cleared, so no
        // disaster is triggered.
        if (HasFlag())
        {
            isDisasterCleared = true;
            SetObjective(true);
        }
    }

    public override void OnBehaviourUpdate()
    {
        if (isDisasterCleared)
        {
            return;
        }
        // Delays the first check, and any re-trigger, by four updates.
        if (minTicksBeforeNextDisaster > 0)
        {
            minTicksBeforeNextDisaster--;
            return;
        }
        if (City.Population >= populationTrigger)
        {
            TriggerDisaster(HandleDisasterAftermath);
        }
    }

    private void HandleDisasterAftermath()
    {
        // Compares against the population recorded just before the disaster was triggered.
        int populationLosses = populationBeforeDisaster - City.Population;
        // Losses must be strictly below the limit: losing exactly 100 fails with the default.
        // Example: 2500 before and 2450 after is 50, which passes.
        if (populationLosses < populationMaxLosses)
        {
            isDisasterCleared = true;
            AddFlag();
            MonoSingleton<SoundManager>.Instance.PlayNeutralSound();
            // The objective is set as met only when the good message's callback runs.
            MonoSingleton<Game>.Instance.ShowMessage(goodMessage, () => SetObjective(true));
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.PlayBadSound();
            MonoSingleton<Game>.Instance.ShowMessage(badMessage);
        }
    }

    private void TriggerDisaster(System.Action action)
    {
        populationBeforeDisaster = City.Population;
        if (earthquake)
        {
            MonoSingleton<Game>.Instance.City.GetLayer<DisastersLayer>("Disasters").DoQuake(action);
        }
        else
        {
            MonoSingleton<Game>.Instance.City.GetLayer<DisastersLayer>("Disasters").DoFlood(floodSize, action);
        }
        // Resets the cooldown so a failed attempt is followed by another only after four more
        // updates.
        minTicksBeforeNextDisaster = 4;
    }
}
