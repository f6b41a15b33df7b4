using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every layer of the city. The City finds its layers among its children and calls them
/// by the name of their GameObject; every hook here does nothing unless a layer overrides it.
/// </summary>
public class CityLayer : MonoBehaviour
{
    public City City { get; private set; }

    /// <summary>
    /// Removes what the layer lets be built over (trees, rubble) before something new is placed.
    /// </summary>
    public virtual void AutoBulldoze(IEnumerable<TileIndex> tiles)
    {
    }

    /// <summary>
    /// Returns whether anything was removed; removed tiles are added to deleted when it is given.
    /// </summary>
    public virtual bool ClearTiles(IEnumerable<TileIndex> tiles, bool deliberate, List<TileIndex> deleted)
    {
        return false;
    }

    /// <summary>
    /// data is this layer's part of the saved city, or null for a new city.
    /// </summary>
    public virtual void InitializeLayer(City city, Dictionary<string, object> data)
    {
        this.City = city;
    }

    public virtual bool IsOccupied(TileIndex tile)
    {
        return false;
    }

    /// <summary>
    /// Called once every layer of the city has been initialised, on a layer that got no saved part
    /// (the Globals layer always).
    /// </summary>
    public virtual void PostInitializeLayer()
    {
    }

    /// <summary>
    /// The layer's part of the saved city; null saves nothing, and the layer is then initialised
    /// with null on load.
    /// </summary>
    public virtual Dictionary<string, object> SaveLayer()
    {
        return null;
    }

    public virtual void ShowUnderground(bool value)
    {
    }
}
