/*
 * Shows the water level with a scaled cube. SetLevel jumps to an integer level in height steps.
 * AnimateToLevel stores the target immediately but eases the visuals over a duration in a
 * coroutine, so water checks see the new level at once.
 */
using System.Collections;
using UnityEngine;

public class TerrainWater : MonoBehaviour {
  public GameObject cube;
  public int level;
  public TerrainLayer terrain;

  public void SetLevel(int value) {
    level = value;
    UpdateGraphics(level);
  }

  public IEnumerator AnimateToLevel(int value, float duration) {
    var previous = level;
    level = value;
    var interpolator = Interpolator.Lerp(previous, level, duration, Interpolator.CubeInOut, true);
    while (interpolator.MoveNext()) {
      var val = (float) interpolator.Current;
      UpdateGraphics(val);
      yield return null;
    }
  }

  private void UpdateGraphics(float value) {
    // The cube reaches from terrain.depth - 1 steps below zero up to the level. Example: depth 20,
    // level 0 and stepHeight 0.25 give 4.75 units.
    var depth = (value + terrain.depth - 1) * terrain.stepHeight;
    var borderAmount = 0.09f;
    cube.transform.localScale = new Vector3(terrain.City.Size - borderAmount, depth, terrain.City.Size - borderAmount);
    cube.transform.localPosition = new Vector3(terrain.City.Size / 2f, -(depth / 2f) - 0.1f, terrain.City.Size / 2f);
    transform.position = new Vector3(0, value * terrain.stepHeight, 0);
  }

  public void Initialize() {
    SetLevel(0);
  }
}
