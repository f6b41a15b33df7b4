using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The city: its own fields and its layers, which are the CityLayers among its children, looked up
/// by the name of their GameObject.
/// </summary>
public class City : MonoBehaviour
{
    private const int DefaultSize = 64;

    [SerializeField]
    private bool runSimulation = true;

    private readonly HashSet<string> flags = new HashSet<string>();
    private List<CityLayer> layers;
    private Dictionary<string, CityLayer> layersByName;

    public string Description { get; set; }

    public int Income { get; set; }

    public bool IsPublic { get; set; }

    public int Money { get; set; }

    /// <summary>
    /// The sum of the residences' population, as of the last RecalculatePopulation.
    /// </summary>
    public int Population { get; private set; }

    /// <summary>
    /// Inspector value: false for a city that is only shown, such as the menu's.
    /// </summary>
    public bool RunSimulation
    {
        get { return this.runSimulation; }
    }

    public bool ShouldExecuteGameStartScripts
    {
        get { return GameSetup.Current != null && GameSetup.Current.IsGameStart; }
    }

    public int Size { get; private set; }

    public string Title { get; set; }

    public void AddFlag(string flag)
    {
        this.flags.Add(flag);
    }

    /// <summary>
    /// True when every objective under the city is met, and so also when there is none.
    /// </summary>
    public bool AreAllObjectivesCleared()
    {
        return this.GetComponentsInChildren<Objective>().All(objective => objective.IsCleared);
    }

    public void AutoBulldoze(IEnumerable<TileIndex> tiles)
    {
        var array = tiles.ToArray();
        foreach (var layer in this.Layers)
        {
            layer.AutoBulldoze(array);
        }
    }

    /// <summary>
    /// Clears the tiles in every layer except those named in ignoreLayers ("*" skips them all).
    /// allLayers decides how deep a clear goes: true (disasters, meltdown, terrain tools) clears
    /// each tile in every layer; false (only the bulldozer) clears each tile in the first layer,
    /// in child order, that removes something there, so a building goes before the road or line
    /// under it.
    /// </summary>
    public void ClearTiles(IEnumerable<TileIndex> tiles, bool deliberate, bool allLayers, params string[] ignoreLayers)
    {
        var remaining = tiles.ToList();
        foreach (var layer in this.Layers)
        {
            if (remaining.Count == 0)
            {
                break;
            }

            if (IsIgnored(layer, ignoreLayers))
            {
                continue;
            }

            var deleted = new List<TileIndex>();
            layer.ClearTiles(remaining.ToArray(), deliberate, deleted);
            if (!allLayers)
            {
                var deletedSet = new HashSet<TileIndex>(deleted);
                remaining.RemoveAll(deletedSet.Contains);
            }
        }
    }

    /// <summary>
    /// Removes whatever the named layers hold on the tiles, as the player's own action.
    /// </summary>
    public void DestroyLayers(IEnumerable<TileIndex> tiles, string[] destroyLayers)
    {
        var array = tiles.ToArray();
        foreach (var name in destroyLayers)
        {
            var layer = this.GetLayer<CityLayer>(name);
            if (layer != null)
            {
                layer.ClearTiles(array, true, null);
            }
        }
    }

    /// <summary>
    /// The layer on the child object of that name, or null when there is none of type T.
    /// </summary>
    public T GetLayer<T>(string name) where T : CityLayer
    {
        CityLayer layer;
        if (name != null && this.LayersByName.TryGetValue(name, out layer))
        {
            return layer as T;
        }
        return null;
    }

    public IEnumerable<T> GetLayers<T>() where T : CityLayer
    {
        return this.Layers.OfType<T>();
    }

    public bool HasFlag(string flag)
    {
        return this.flags.Contains(flag);
    }

    /// <summary>
    /// Builds the city from the text of Save(), or a new city from a shorter object: the keys are
    /// "Size" (tiles a side, 64 when missing), "Title", "Description", "IsPublic", "Money",
    /// "Income", "Flags" (a list of strings) and, under each layer's object name, that layer's
    /// part. Null or empty data gives a new city of 64. A new sandbox city is "{\"Size\":32}".
    /// </summary>
    public void Initialize(string data)
    {
        var json = string.IsNullOrEmpty(data) ? null : Json.Deserialize(data) as Dictionary<string, object>;
        if (json == null)
        {
            json = new Dictionary<string, object>();
        }

        this.Size = SerializationHelper.GetInt(json, "Size", DefaultSize);
        this.Title = SerializationHelper.GetString(json, "Title", string.Empty);
        this.Description = SerializationHelper.GetString(json, "Description", string.Empty);
        this.IsPublic = json.ContainsKey("IsPublic") && Convert.ToBoolean(json["IsPublic"]);
        this.Money = SerializationHelper.GetInt(json, "Money", 0);
        this.Income = SerializationHelper.GetInt(json, "Income", 0);
        this.flags.Clear();
        foreach (var flag in SerializationHelper.GetArray<string>(json, "Flags"))
        {
            this.flags.Add(flag);
        }

        this.CollectLayers();
        foreach (var layer in this.layers)
        {
            object layerData;
            json.TryGetValue(layer.name, out layerData);
            layer.InitializeLayer(this, layerData as Dictionary<string, object>);
        }

        // A layer with a saved part keeps it: the trees, wind and soil a new city gets are not made
        // again, but the Globals layer starts its simulators on every city.
        foreach (var layer in this.layers)
        {
            if (!json.ContainsKey(layer.name) || layer is GlobalsLayer)
            {
                layer.PostInitializeLayer();
            }
        }

        this.RecalculatePopulation();
    }

    /// <summary>
    /// A layer named in ignoreLayers is skipped, and "*" skips them all.
    /// </summary>
    public bool IsOccupied(TileIndex tile, string[] ignoreLayers)
    {
        foreach (var layer in this.Layers)
        {
            if (!IsIgnored(layer, ignoreLayers) && layer.IsOccupied(tile))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsOutsideBounds(TileIndex tile)
    {
        return tile.X < 0 || tile.Y < 0 || tile.X >= this.Size || tile.Y >= this.Size;
    }

    public void RecalculatePopulation()
    {
        var units = this.GetLayer<UnitsLayer>("Units");
        this.Population = units == null
            ? 0
            : units.GetUnitsWithTrait<Residence>().Where(residence => residence != null && residence.Unit != null)
                .Sum(residence => residence.Unit.Resources.GetBin("Population").Value);
    }

    public void RemoveFlag(string flag)
    {
        this.flags.Remove(flag);
    }

    /// <summary>
    /// The city as MiniJSON text, in the form Initialize reads.
    /// </summary>
    public string Save()
    {
        var data = new Dictionary<string, object>();
        data["Size"] = this.Size;
        data["Title"] = this.Title ?? string.Empty;
        data["Description"] = this.Description ?? string.Empty;
        data["IsPublic"] = this.IsPublic;
        data["Money"] = this.Money;
        data["Income"] = this.Income;
        data["Flags"] = this.flags.Cast<object>().ToList();
        foreach (var layer in this.Layers)
        {
            var layerData = layer.SaveLayer();
            if (layerData != null)
            {
                data[layer.name] = layerData;
            }
        }
        return Json.Serialize(data);
    }

    private List<CityLayer> Layers
    {
        get
        {
            if (this.layers == null)
            {
                this.CollectLayers();
            }
            return this.layers;
        }
    }

    private Dictionary<string, CityLayer> LayersByName
    {
        get
        {
            if (this.layersByName == null)
            {
                this.CollectLayers();
            }
            return this.layersByName;
        }
    }

    /// <summary>
    /// Ignore names are trimmed, so Tool's default "* " counts as the wildcard as its comment says.
    /// </summary>
    private static bool IsIgnored(CityLayer layer, string[] ignoreLayers)
    {
        if (ignoreLayers == null)
        {
            return false;
        }

        foreach (var name in ignoreLayers)
        {
            var trimmed = name == null ? string.Empty : name.Trim();
            if (trimmed == "*" || trimmed == layer.name)
            {
                return true;
            }
        }
        return false;
    }

    private void CollectLayers()
    {
        this.layers = this.GetComponentsInChildren<CityLayer>().ToList();
        this.layersByName = new Dictionary<string, CityLayer>();
        foreach (var layer in this.layers)
        {
            if (!this.layersByName.ContainsKey(layer.name))
            {
                this.layersByName[layer.name] = layer;
            }
        }
    }
}
