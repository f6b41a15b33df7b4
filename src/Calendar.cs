/*
 * Advances a day counter from frame time. Update accumulates seconds and fires Tick once per
 * elapsed interval. GetCurrentDate adds the counted days to the date last passed to SetDate, which
 * resets the count.
 */
using System;
using UnityEngine;

public class Calendar : MonoBehaviour {
  private DateTime baseDate;
  private int currentTick;
  private float timer;

  /// <summary>
  /// 1.0 is normal speed
  /// </summary>
  public float speed = 1f;

  /// <summary>
  /// How many seconds should pass per calendar tick?
  /// </summary>
  private float secondsPerTick = 1f;

  public Calendar() {
    IsPaused = false;
  }

  public bool IsPaused { get; set; }

  public DateTime GetCurrentDate() {
    return baseDate + new TimeSpan(currentTick, 0, 0, 0);
  }

  public void SetDate(DateTime dateTime) {
    baseDate = dateTime;
    currentTick = 0;
  }

  public Action Tick;

  private void Update() {
    if (Mathf.Approximately(speed, 0f))
      return;
    if (IsPaused)
      return;

    timer += Time.deltaTime;
    // At speed 2 and one second per tick, a tick falls due every 0.5 s, and a long frame can fire
    // several ticks in one Update. Tick runs before the day advances.
    var maxTimer = secondsPerTick / speed;
    if (timer > maxTimer) {
      while (timer >= maxTimer) {
        timer -= maxTimer;
        if (Tick != null)
          Tick();
        currentTick++;
      }

    }
  }
}
