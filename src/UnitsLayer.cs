/*
 * Keeps every unit in the city on a grid where each cell of a unit's footprint refers to that
 * unit, along with a list of units in creation order. It creates units from prefabs loaded by name
 * from Resources, destroys them with a quarter refund, and raises created and deleted events. It
 * also saves and loads units, tracks GameBehaviour traits by name, scatters trees, and ticks unit
 * problems on a timer while the city simulates. CreateUnit and DestroyUnit are the main paths that
 * keep the grid, the list and the events in step.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class UnitsLayer : CityLayer
{
    [SerializeField]
    private float problemRepeatRate = 2f;

    /// <summary>
    /// While true, ClearTiles does nothing and new units are created hidden.
    /// </summary>
    private bool isUnderground;
    private PropsLayer props;
    private List<Unit> prefabs = new List<Unit>();
    private Dictionary<string, Unit> prefabsDictionary = new Dictionary<string, Unit>();
    private TerrainLayer terrain;
    /// <summary>
    /// Lists of behaviours keyed by TraitName, filled by RegisterTrait and UnregisterTrait.
    /// </summary>
    private Dictionary<string, List<GameBehaviour>> traitDictionary = new Dictionary<string, List<GameBehaviour>>();
    /// <summary>
    /// City.Size by City.Size; null means the tile holds no unit.
    /// </summary>
    private Unit[,] unitsGrid;
    public List<Unit> units = new List<Unit>();

    public event Action<Unit> onUnitCreated;
    public event Action<Unit> onUnitDeleted;

    public override void AutoBulldoze(IEnumerable<TileIndex> tiles)
    {
        // A multi-tile unit is destroyed at the first of its tiles in the set; its other cells are
        // then null and are skipped.
        foreach (var tile in tiles) {
            var unit = unitsGrid[tile.X, tile.Y];
            if (unit != null && unit.AutoBulldozable) {
                DestroyUnit(unit, true);
            }
        }
    }

    public void Clear()
    {
        // Trait lists are emptied first; each tile is then cleared, so a multi-tile unit is
        // destroyed only once.
        traitDictionary.Clear();

        for (var x = 0; x < City.Size; x++) {
            for (var y = 0; y < City.Size; y++) {
                ClearTile(new TileIndex(x, y), true);
            }
        }
    }

    public override bool ClearTiles(IEnumerable<TileIndex> tiles, bool deliberate, List<TileIndex> deleted)
    {
        // No unit is removed in underground view; the call reports that nothing was cleared.
        if (isUnderground) {
            return false;
        }

        var cleared = false;
        foreach (var tile in tiles) {
            if (ClearTile(tile, deliberate)) {
                cleared = true;
                // Only tiles that still held a unit are recorded, so of a multi-tile unit's tiles
                // just the first one listed is added.
                if (deleted != null) {
                    deleted.Add(tile);
                }
            }
        }

        return cleared;
    }

    public Unit CreateUnit(string prefabName, TileIndex destination, int rotation, bool isLoad = false, Dictionary<string, object> resourcesData = null)
    {
        Unit prefab;
        // Returns null for a prefab name that was not loaded.
        return prefabsDictionary.TryGetValue(prefabName, out prefab) ? CreateUnit(prefab, destination, rotation, isLoad, resourcesData) : null;
    }

    public Unit CreateUnit(Unit unitPrefab, TileIndex destination, int rotation, bool isLoad = false, Dictionary<string, object> resourcesData = null)
    {
        // The model's base sits at the terrain corner height of the origin tile.
        var startHeight = terrain.GetCornerHeight(destination);

        var unit =
            Instantiate(unitPrefab, Vector3.zero, Quaternion.identity);
        unit.transform.parent = transform;
        unit.SetPosition(new Vector3(destination.X, startHeight, destination.Y));
        // Must come before the grid is filled, because SizeX and SizeY depend on the rotation it
        // sets.
        unit.SetRotation(rotation);

        unit.UnitX = destination.X;
        unit.UnitY = destination.Y;
        unit.PrefabName = unitPrefab.name;
        unit.name = unit.PrefabName;

        // Every cell of the rotated footprint points at the new unit, replacing any earlier
        // reference there.
        for (var x = 0; x < unit.SizeX; ++x) {
            for (var y = 0; y < unit.SizeY; ++y) {
                unitsGrid[destination.X + x, destination.Y + y] = unit;
            }
        }

        // The unit is in the list before its behaviours start inside InitializeUnit.
        units.Add(unit);
        unit.InitializeUnit(City, isLoad, resourcesData);

        if (isUnderground) {
            unit.Hidden = true;
        }

        if (onUnitCreated != null) {
            onUnitCreated(unit);
        }

        return unit;
    }

    public void DestroyUnit(Unit unit, bool isBulldozer)
    {
        // Uses the current rotated size, so it clears the same cells that CreateUnit filled.
        for (var i = unit.UnitX; i < unit.UnitX + unit.SizeX; ++i) {
            for (var j = unit.UnitY; j < unit.UnitY + unit.SizeY; ++j) {
                unitsGrid[i, j] = null;
            }
        }

        ReturnMoney(unit);
        units.Remove(unit);
        unit.Destroy(isBulldozer);

        if (onUnitDeleted != null) {
            // Raised after Destroy; Unity destroys the object at the end of the frame, so handlers
            // can still read the unit.
            onUnitDeleted(unit);
        }
    }

    private void ReturnMoney(Unit unit)
    {
        if (unit.Price > 0 && !MonoSingleton<Game>.Instance.Setup.IsUnlimitedMoney) {
            // Integer quarter of the price: 10 gives 2, and 3 gives 0.
            var value = unit.Price / 4;
            City.Money += value;
            MonoSingleton<MoneySpawner>.Instance.SpawnAt(value, unit.Center);
        }
    }

    public void GenerateTrees(float density)
    {
        // Existing trees are removed first, so calling this again replaces trees instead of adding
        // more.
        RemoveTrees();

        for (var x = 0; x < City.Size; x++) {
            for (var y = 0; y < City.Size; y++) {
                var tile = new TileIndex(x, y);
                // Each free, flat, dry tile at height 0 or above gets a tree with chance density;
                // 0.05 gives about one eligible tile in twenty.
                if (Random.value < density && !City.IsOccupied(tile, null) && terrain.IsFlat(tile) && !terrain.IsWater(tile) &&
                    terrain.GetMaxHeightInt(tile) >= 0) {
                    props.CreateTree(tile);
                }
            }
        }
    }

    public Unit GetUnitAt(TileIndex tile)
    {
        return unitsGrid[tile.X, tile.Y];
    }

    public IEnumerable<T> GetUnitsWithTrait<T>() where T : GameBehaviour
    {
        List<GameBehaviour> behaviourList;
        // The key is the class name of T; a missing key gives an empty array, and an entry that is
        // not a T throws when enumerated.
        return traitDictionary.TryGetValue((typeof(T)).Name, out behaviourList)
            ? behaviourList.Cast<T>()
            : new T[0];
    }

    public IEnumerable<T> GetUnitsWithTrait<T>(string name) where T : GameBehaviour
    {
        List<GameBehaviour> behaviourList;
        return traitDictionary.TryGetValue(name, out behaviourList)
            ? behaviourList.Cast<T>()
            : new T[0];
    }

    public IEnumerable<T> GetUnitsWithTrait<T>(params string[] names) where T : GameBehaviour
    {
        // Results are joined in the order of names; repeated names give repeated entries.
        var behaviours = new List<T>();

        foreach (var name in names) {
            behaviours.AddRange(GetUnitsWithTrait<T>(name));
        }

        return behaviours;
    }

    public bool HasUnit(TileIndex tileIndex)
    {
        return unitsGrid[tileIndex.X, tileIndex.Y] != null;
    }

    public override void InitializeLayer(City city, Dictionary<string, object> data)
    {
        base.InitializeLayer(city, data);

        // Both layers are looked up by name, so they must be registered on the city with these
        // names.
        terrain = city.GetLayer<TerrainLayer>("Terrain");
        props = city.GetLayer<PropsLayer>("Props");

        unitsGrid = new Unit[City.Size, City.Size];
        for (var x = 0; x < City.Size; x++) {
            for (var y = 0; y < City.Size; y++) {
                unitsGrid[x, y] = null;
            }
        }

        // Prefabs are keyed by asset name; with duplicate names the last one loaded wins.
        prefabs.AddRange(Resources.LoadAll<Unit>("Units"));

        foreach (var prefab in prefabs) {
            if (prefab != null) {
                prefabsDictionary[prefab.name] = prefab;
            }
        }

        if (data != null) {
            try
            {
                // Removes any units already on the grid before saved ones are created.
                Clear();

                //First create all the units
                var unitData = (List<object>) data["Units"];
                foreach (Dictionary<string, object> savedUnit in unitData)
                {
                    try
                    {
                        var name = (string) savedUnit["Name"];
                        // Numbers read from saved data arrive as long, so they are unboxed as long
                        // before being narrowed to int.
                        var x = (int) (long) savedUnit["X"];
                        var y = (int) (long) savedUnit["Y"];
                        // Older entries without a rotation load at rotation 0.
                        var rotation = savedUnit.ContainsKey("Rotation") ? (int) (long) savedUnit["Rotation"] : 0;
                        var resourcesData = (Dictionary<string, object>) savedUnit["Resources"];
                        CreateUnit(name, new TileIndex(x, y), rotation, true, resourcesData);
                    }
                    catch (Exception ex)
                    {
                        // A malformed entry is logged and skipped, so the other units still load.
                        Debug.Log(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        if (City.RunSimulation) {
            // The method is called by name every problemRepeatRate seconds, so renaming
            // UnitProblemTick stops the ticks.
            InvokeRepeating("UnitProblemTick", 0f, problemRepeatRate);
        }
    }

    public override bool IsOccupied(TileIndex tile)
    {
        // Auto-bulldozable units do not block a tile, because AutoBulldoze can remove them.
        return unitsGrid[tile.X, tile.Y] != null && !unitsGrid[tile.X, tile.Y].AutoBulldozable;
    }

    public override void PostInitializeLayer()
    {
        // Units with the Tree trait, loaded ones included, are removed and then scattered again
        // with a density of 0.05.
        GenerateTrees(0.05f);
    }

    public void RegisterTrait(GameBehaviour trait)
    {
        List<GameBehaviour> behaviourList;
        var traitName = trait.TraitName;

        // The list is created on first use; registering the same behaviour twice adds it twice.
        if (!traitDictionary.TryGetValue(traitName, out behaviourList)) {
            behaviourList = new List<GameBehaviour>();
            traitDictionary[traitName] = behaviourList;
        }
        
        behaviourList.Add(trait);
    }

    public void RemoveTrees()
    {
        // Iterates over a copy, so the loop is not affected if destroying a unit changes the trait
        // list.
        foreach (var tree in this.GetUnitsWithTrait<Tree>().ToArray()) {
            DestroyUnit(tree.Unit, false);
        }
    }

    public override Dictionary<string, object> SaveLayer()
    {
        try
        {
            var dataList = new Dictionary<string, object>();

            //Save Units
            var unitDataList = new List<object>();
            foreach (var unit in units)
            {
                var unitData = new Dictionary<string, object>();
                // The keys match the ones InitializeLayer reads back.
                unitData["Name"] = unit.PrefabName;
                unitData["X"] = unit.UnitX;
                unitData["Y"] = unit.UnitY;
                unitData["Rotation"] = unit.UnitRotation;
                unitData["Resources"] = unit.Resources.Save();
                unitDataList.Add(unitData);
            }

            dataList["Units"] = unitDataList;
            return dataList;
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            // On failure the save fails as a whole, so no file without the units is written.
            throw;
        }
    }

    public void SetForcedProblem(string id)
    {
        foreach (var unit in units) {
            unit.SetForcedProblem(id);
        }
    }

    public override void ShowUnderground(bool value)
    {
        isUnderground = value;
        foreach (var unit in units) {
            // Shows or hides all units together, overriding any Hidden value set on a single unit.
            unit.Hidden = isUnderground;
        }
    }

    [UsedImplicitly]
    public void UnitProblemTick()
    {
        // Also checked here because the timer keeps running, so ticks do nothing while the
        // simulation is off.
        if (!City.RunSimulation) {
            return;
        }

        foreach (var unit in units) {
            unit.UnitProblemTick();
        }
    }

    public void UnregisterTrait(GameBehaviour trait)
    {
        List<GameBehaviour> behaviourList;

        var traitName = trait.TraitName;
        if (traitDictionary.TryGetValue(traitName, out behaviourList)) {
            // An unknown trait name is ignored, and emptied lists stay in the dictionary.
            behaviourList.Remove(trait);
        }
    }

    private bool ClearTile(TileIndex index, bool deliberate)
    {
        var unit = unitsGrid[index.X, index.Y];

        if (unit != null) {
            // The whole unit is destroyed even when only one of its tiles is cleared; deliberate
            // is passed on as the bulldozer flag.
            DestroyUnit(unit, deliberate);
            return true;
        }

        return false;
    }
}
