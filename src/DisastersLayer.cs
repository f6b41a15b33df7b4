/*
 * Runs two timed disaster events on the city as coroutines. A flood raises the water, clears units
 * from flooded tiles, destroys wet constructions and then lowers the water again. A quake clears
 * units where the soil is weak and destroys constructions based on soil and durability. Each event
 * has its own busy flag, set when its coroutine starts and cleared at its very end, so a second
 * request of the same kind made while one runs is dropped. Both events end by recalculating
 * population and then invoking the optional callback.
 */
#region Using Directives

using System.Collections;
using System.Linq;

using UnityEngine;

#endregion

public class DisastersLayer : CityLayer
{
    /// <summary>
    /// True from the start of FloodCoroutine until after its callback has run. StartCoroutine runs
    /// the coroutine up to its first yield at once, so the flag is already set when DoFlood
    /// returns.
    /// </summary>
    private bool inFlood;

    private bool inQuake;

    public float constructionFactor = 0.5f;

    public float floodDuration = 3f;

    public float minFloodDestroyChance = 0.7f;

    public float quakeDuration = 3f;

    public float soilFactor = 1.5f;

    public void DoFlood(int displace, System.Action action = null)
    {
        if (this.inFlood)
        {
            return;
        }

        this.StartCoroutine(this.FloodCoroutine(displace, action));
    }

    public void DoQuake(System.Action action = null)
    {
        if (this.inQuake)
        {
            return;
        }

        this.StartCoroutine(this.QuakeCoroutine(action));
    }

    private IEnumerator FloodCoroutine(int displace, System.Action action = null)
    {
        this.inFlood = true;
        Game.Instance.IsInteractionDisabled = true;

        var terrainLayer = this.City.GetLayer<TerrainLayer>("Terrain");
        // The rise and the fall each last displace times half of floodDuration; with displace 2
        // and floodDuration 3, each phase takes 3 seconds.
        var halfFloodDuration = displace * (this.floodDuration / 2f);

        SoundManager.Instance.PlayRumbleSound();
        yield return
            StartCoroutine(
                terrainLayer.water.AnimateToLevel(terrainLayer.water.level + displace, halfFloodDuration));

        // We check for any tile occupations using the bulldoze feature as there is not generic method for it.
        var rectangle = TileRegion.SelectRectangleNoLimit(
            new TileIndex(0, 0),
            new TileIndex(this.City.Size - 1, this.City.Size - 1));
        // Each flooded tile is picked for clearing with probability minFloodDestroyChance.
        this.City.ClearTiles(
            rectangle.Where(t => terrainLayer.IsWater(t) && Random.value < this.minFloodDestroyChance),
            false,
            true,
            "Units");

        var unitsLayer = this.City.GetLayer<UnitsLayer>("Units");

        // convert to array, since we modify units in the loop:
        var constructions = unitsLayer.GetUnitsWithTrait<Construction>().ToArray();
        foreach (var construction in constructions)
        {
            // Can't be destroyed if it ain't even wet
            if (!terrainLayer.IsWater(construction.Unit.Tile))
            {
                continue;
            }

            // We want durability to positively influence the survival chance here; therefore, reverse it:
            var durability = construction.Durability;
            // Survival grows with durability: with minFloodDestroyChance 0.7, durability 0 gives
            // chance 1, durability 1 gives 0.7 and durability 2 gives 0.4; results outside 0..1
            // are clamped.
            var chance = Mathf.Clamp(1 - (durability * (1 - this.minFloodDestroyChance)), 0, 1);
            if (Random.value < chance)
            {
                unitsLayer.DestroyUnit(construction.Unit, false);
            }
        }

        // Lowers the water by the same displace, bringing it back to its level before the flood.
        yield return
            StartCoroutine(
                terrainLayer.water.AnimateToLevel(terrainLayer.water.level - displace, halfFloodDuration));
        Game.Instance.IsInteractionDisabled = false;
        this.City.RecalculatePopulation();

        if (action != null)
        {
            action();
        }

        // Cleared only after the callback, so a DoFlood call made from inside the callback is
        // still ignored.
        this.inFlood = false;
    }

    private IEnumerator QuakeCoroutine(System.Action action = null)
    {
        this.inQuake = true;

        SoundManager.Instance.PlayRumbleSound();

        Quake.Instance.Run(this.quakeDuration);

        // We check for any tile occupations using the bulldoze feature as there is not generic method for it.
        var rectangle = TileRegion.SelectRectangleNoLimit(
            new TileIndex(0, 0),
            new TileIndex(this.City.Size - 1, this.City.Size - 1));
        var soilLayer = this.City.GetLayer<DataLayer>("Soil");
        // A tile is cleared with probability one minus its relative soil value, so relative soil
        // 0.25 gives a 75% chance.
        this.City.ClearTiles(
            rectangle.Where(t => Random.Range(0f, 1f) < 1f - soilLayer.GetValueRelative(t)),
            false,
            true,
            "Units");

        var unitsLayer = this.City.GetLayer<UnitsLayer>("Units");

        // convert to array, since we modify units in the loop:
        var constructions = unitsLayer.GetUnitsWithTrait<Construction>().ToArray();
        foreach (var construction in constructions)
        {
            // Weakest soil anywhere under the unit's footprint, as a fraction of the layer
            // maximum.
            var soilDurability = (float)soilLayer.GetMin(construction.Unit.Footprint) / soilLayer.Max;
            var durability = construction.Durability;
            // Example with soilFactor 1.5 and constructionFactor 0.5: soil fraction 0.4 and
            // durability 1 give 0.6 × 1.5 − 0.5 = 0.4.
            var chance = Mathf.Clamp(
                (1f - soilDurability) * this.soilFactor - (durability * this.constructionFactor),
                0,
                1);
            if (Random.value < chance)
            {
                unitsLayer.DestroyUnit(construction.Unit, false);
            }
        }

        // The wait starts only after all destruction, so population and the callback follow at the
        // end of quakeDuration.
        yield return new WaitForSeconds(this.quakeDuration);

        this.City.RecalculatePopulation();

        if (action != null)
        {
            action();
        }

        this.inQuake = false;
    }
}
