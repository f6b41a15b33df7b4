using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trees and rubble: Units made through the Units layer from the prefabs in the inspector lists.
/// </summary>
public class PropsLayer : CityLayer
{
    public List<Unit> rubblePrefabs = new List<Unit>();

    public List<Unit> treePrefabs = new List<Unit>();

    private readonly List<KeyValuePair<TileIndex, int>> pendingRubble = new List<KeyValuePair<TileIndex, int>>();

    public int RubbleCount
    {
        get { return this.rubblePrefabs.Count; }
    }

    /// <summary>
    /// Rubble is placed in this frame's LateUpdate, so a clear that is still walking its tiles
    /// does not remove the rubble of the building it has just destroyed. A variant out of range
    /// places nothing, and neither does a tile that is taken by then.
    /// </summary>
    public void CreateRubble(TileIndex tile, int variant)
    {
        if (variant >= 0 && variant < this.rubblePrefabs.Count)
        {
            this.pendingRubble.Add(new KeyValuePair<TileIndex, int>(tile, variant));
        }
    }

    /// <summary>
    /// A random tree prefab, turned a random quarter.
    /// </summary>
    public void CreateTree(TileIndex tile)
    {
        if (this.treePrefabs.Count == 0)
        {
            return;
        }

        var prefab = this.treePrefabs[Random.Range(0, this.treePrefabs.Count)];
        this.City.GetLayer<UnitsLayer>("Units").CreateUnit(prefab, tile, Random.Range(0, 4));
    }

    private void LateUpdate()
    {
        if (this.pendingRubble.Count == 0)
        {
            return;
        }

        var units = this.City.GetLayer<UnitsLayer>("Units");
        var pending = this.pendingRubble.ToArray();
        this.pendingRubble.Clear();
        foreach (var rubble in pending)
        {
            if (!this.City.IsOutsideBounds(rubble.Key) && !units.HasUnit(rubble.Key))
            {
                units.CreateUnit(this.rubblePrefabs[rubble.Value], rubble.Key, 0);
            }
        }
    }
}
