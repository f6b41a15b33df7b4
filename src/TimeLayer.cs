/*
 * Drives game behaviours from the calendar. Register queues each behaviour for one start and, if
 * its Frequency is positive, a repeating countdown. Each calendar Tick decrements the countdowns
 * and queues the behaviours that are due. LateUpdate starts queued behaviours, then runs queued
 * updates in descending Priority with a per-frame cap. When City.RunSimulation is off,
 * registration, date and speed changes are ignored.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class TimeLayer : CityLayer {
  private Calendar calendar;
  private bool firstFrame = true;
  /// <summary>
  /// Per-frame update cap, raised to a tenth of the queue when that is larger.
  /// </summary>
  public int maxActions = 10000;
  public int remainingDays;
  private readonly List<ActionUpdate> repeatingActions = new List<ActionUpdate>();
  private readonly List<ActionStart> startQueue = new List<ActionStart>();
  private readonly List<GameBehaviour> updateQueue = new List<GameBehaviour>();

  public bool IsPaused {
    get { return calendar.IsPaused; }
    // The setter does nothing until InitializeLayer has found the Calendar.
    set {
      if (calendar == null) return;
      calendar.IsPaused = value;
    }
  }

  public DateTime GetCurrentDate() {
    return calendar.GetCurrentDate();
  }

  public int GetMonth() {
    return GetCurrentDate().Month;
  }

  /// <summary>
  /// Starts from a default date, then applies the saved Year, Month and Day. Any missing key,
  /// mismatched type or invalid date is swallowed and the default date is kept.
  /// </summary>
  public override void InitializeLayer(City city, Dictionary<string,object> data) {
    base.InitializeLayer(city, data);
    calendar = GetComponent<Calendar>();
    if (City.RunSimulation) {
      calendar.Tick += OnTick;
    } else {
      calendar.enabled = false;
    }
    SetDate(new DateTime(2015, 1, 1));
    if (data != null) {
      try {
        // Unboxing requires exactly a boxed long; a boxed int throws and skips the load.
        var year = (int)(long)data["Year"];
        var month = (int)(long)data["Month"];
        var day = (int)(long)data["Day"];
        var date = new DateTime(year, month, day);
        SetDate(date);
        remainingDays = SerializationHelper.GetInt(data, "RemainingDays", 0);
      } catch {
      }
    }
  }

  public bool IsFirstOfMonth() {
    return GetCurrentDate().Day == 1;
  }

  public bool IsFirstOfYear() {
    var date = GetCurrentDate();
    return date.Day == 1 && date.Month == 1;
  }

  /// <summary>
  /// Behaviours with a positive Frequency are also queued for an update right away, so they update
  /// in the same pass that starts them, after the start.
  /// </summary>
  public void Register(GameBehaviour gameAction, bool isLoading) {
    if (!City.RunSimulation) return;
    startQueue.Add(new ActionStart{Action = gameAction, IsLoading = isLoading});
    if (gameAction.Frequency > 0) {
      repeatingActions.Add(new ActionUpdate{Action = gameAction, Countdown = gameAction.Frequency});
      updateQueue.Add(gameAction);
    }
  }

  public override Dictionary<string, object> SaveLayer() {
    var data = new Dictionary<string, object>();
    var date = GetCurrentDate();
    data["Year"] = date.Year;
    data["Month"] = date.Month;
    data["Day"] = date.Day;
    data["RemainingDays"] = remainingDays;
    return data;
  }

  public void SetDate(DateTime date) {
    if (!City.RunSimulation) return;
    calendar.SetDate(date);
  }

  public void SetSpeed(float value) {
    if (!City.RunSimulation) return;
    calendar.speed = value;
  }

  /// <summary>
  /// Leaves startQueue untouched, so a behaviour that is unregistered before it starts still
  /// starts.
  /// </summary>
  public void Unregister(GameBehaviour gameAction) {
    if (!City.RunSimulation) return;
    repeatingActions.RemoveAll(act => act.Action == gameAction);
    updateQueue.RemoveAll(act => act == gameAction);
  }

  /// <summary>
  /// Compares y to x, so higher Priority sorts first.
  /// </summary>
  private static int ActionStartSort(ActionStart x, ActionStart y) {
    return y.Action.Priority.CompareTo(x.Action.Priority);
  }

  private static int GameBehaviourSort(GameBehaviour x, GameBehaviour y) {
    return y.Priority.CompareTo(x.Priority);
  }

  private void ExecuteActions() {
    // Execute start actions
    if (startQueue.Count > 0) {
      startQueue.Sort(ActionStartSort);
      // A copy is taken so that behaviours registering others during start do not modify the list
      // being iterated; those stay queued and start on the next pass.
      var startQueueArray = startQueue.ToArray();
      foreach (var action in startQueueArray) {
        action.Action.OnBehaviourStart(action.IsLoading);
      }
      startQueue.RemoveRange(0, startQueueArray.Length);
    }

    // Execute update actions
    var performedActions = 0;
    // Example: 200000 queued updates with maxActions 10000 allow 20000 this frame. On the first
    // frame the whole queue runs.
    var maxActionsScaled = updateQueue.Count / 10;
    var factorMax = maxActionsScaled <= this.maxActions ? this.maxActions : maxActionsScaled;

    if (firstFrame)
      factorMax = updateQueue.Count;

    if (updateQueue.Count > 0) {
      // Leftover entries stay queued and are sorted again with new arrivals next frame. A
      // behaviour whose countdown fires while it is still queued appears twice.
      updateQueue.Sort(GameBehaviourSort);
      while (updateQueue.Count > 0) {
        // Pausing mid-loop leaves the remaining updates queued.
        if (IsPaused) break;
        var action = updateQueue[0];
        updateQueue.RemoveAt(0);
        action.OnBehaviourUpdate();
        performedActions++;
        if (performedActions >= factorMax) break;
      }
    }

    // UnitProblemTick runs once, after the first full pass.
    if (firstFrame) {
      var units = City.GetLayer<UnitsLayer>("Units");
      units.UnitProblemTick();
      firstFrame = false;
    }
  }

  [UsedImplicitly]
  private void LateUpdate() {
    if (!City.RunSimulation) return;
    if (IsPaused) return;

    ExecuteActions();
  }

  /// <summary>
  /// Runs once per calendar day. Example: a Frequency of 3 queues the behaviour on the third tick
  /// after registration, then resets to FrequencyWithVariation.
  /// </summary>
  private void OnTick() {
    if (IsPaused) return;

    // Update counters
    foreach (var action in repeatingActions) {
      action.Countdown--;
      if (action.Countdown <= 0) {
        action.Countdown = action.Action.FrequencyWithVariation;
        updateQueue.Add(action.Action);
      }
    }
  }

  private class ActionStart {
    public GameBehaviour Action;
    public bool IsLoading;
  }

  /// <summary>
  /// A class rather than a struct, so decrementing Countdown inside foreach updates the stored
  /// entry.
  /// </summary>
  private class ActionUpdate {
    public GameBehaviour Action;
    public int Countdown;
  }
}
