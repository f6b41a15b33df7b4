/*
 * Describes how a game session should start: where its city data comes from, its level, budget,
 * terrain size, difficulty and money rules. Each static factory builds a fresh setup, sets
 * `setupType` and fills only the fields its source supplies. Every other field keeps its
 * serialized default. Level-backed setups expose their behaviours prefab through
 * `LevelBehavioursPrefab`, and save-backed setups also carry the terrain tool memento loaded from
 * Resources. The static `Current` is a shared slot for the active setup.
 */
using System;
using UnityEngine;
using MiniJSON;

[System.Serializable]
public class GameSetup
{
    /// <summary>
    /// Shared across the whole process and null until some caller assigns it, so anything reading
    /// it must handle null.
    /// </summary>
    public static GameSetup Current = null;

    [SerializeField] private Level level = null;
    [SerializeField] private string cityId = string.Empty; // NOTE: ID may differ from actual level id when using play test from the editor and our default database of cities
    [SerializeField] private bool unlimitedMoney = false;
    [SerializeField] private bool isGameStart = true;
    [SerializeField] private string title = null;
    /// <summary>
    /// Defaults for setups whose factory doesn't override them; for example, `ForCity` leaves a 128
    /// terrain and a 500000 budget.
    /// </summary>
    [SerializeField] private int terrainSize = 128;
    [SerializeField] private int budget = 500000;
    [SerializeField] private GameDifficulty difficulty = GameDifficulty.Hard;

    /// <summary>
    /// Assigned only by `ForEditorPlay` and `ForSaveData`; every other factory leaves it null.
    /// </summary>
    public ToolMemento toolMemento;

    /// <summary>
    /// Stays null for `ForSandbox` and `ForEditorNew`, so those sessions start with no city string.
    /// </summary>
    private string cityData;
    private string levelBehavioursData;
    private GameSetupType setupType;

    public int Budget { get { return budget; } }
    public string CityData => cityData;
    public string CityId { get { return cityId; } set { cityId = value; } }
    public GameDifficulty Difficulty { get { return difficulty; } }
    public bool IsGameStart { get { return isGameStart; } }
    public bool IsUnlimitedMoney { get { return unlimitedMoney; } }
    public Level Level { get { return level; } }
    public string LevelBehavioursData { get { return levelBehavioursData; } }
    /// <summary>
    /// Null whenever no level is attached, as in sandbox, editor or save setups without a level id.
    /// </summary>
    public LevelBehaviours LevelBehavioursPrefab { get { return level != null ? level.behaviours : null; } }
    public GameSetupType SetupType { get { return setupType; } }
    public int TerrainSize { get { return terrainSize; } }
    /// <summary>
    /// Falls back only when `title` is null; an empty title is returned as is.
    /// </summary>
    public string Title { get { return title ?? "New City"; } }

    public GameSetup() { }

    public static GameSetup ForCity(string data)
    {
        return new GameSetup() {
            setupType = GameSetupType.City,
            cityData = data,
            isGameStart = true,
        };
    }

    /// <summary>
    /// The city id comes from the caller rather than from the save, and editor sessions always get
    /// unlimited money.
    /// </summary>
    public static GameSetup ForEditorLoad(SaveData saveData, string cityId)
    {
        return new GameSetup() {
            setupType = GameSetupType.Editor,
            title = saveData.Title,
            cityData = saveData.CityData,
            cityId = cityId,
            difficulty = GameDifficulty.Hard,
            levelBehavioursData = saveData.LevelBehavioursData,
            unlimitedMoney = true,
            isGameStart = true,
        };
    }

    public static GameSetup ForEditorNew(string title, int terrainSize)
    {
        return new GameSetup() {
            setupType = GameSetupType.Editor,
            title = title,
            terrainSize = terrainSize,
            unlimitedMoney = true,
            difficulty = GameDifficulty.Hard,
            isGameStart = true,
        };
    }

    /// <summary>
    /// Tagged as a Save session with no level and limited money, but unlike `ForSaveData` it
    /// reports a fresh game start.
    /// </summary>
    public static GameSetup ForEditorPlay(SaveData saveData)
    {
        var setup = new GameSetup();

        setup.setupType = GameSetupType.Save;
        setup.level = null;
        setup.cityData = saveData.CityData;
        setup.levelBehavioursData = saveData.LevelBehavioursData;
        setup.isGameStart = true;
        setup.difficulty = GameDifficulty.Hard;
        setup.toolMemento = Resources.Load<ToolMemento>("Levels/tools_terrain");

        return setup;
    }

    /// <summary>
    /// `level` must be non-null, because its `city` asset text is read directly.
    /// </summary>
    public static GameSetup ForLevel(Level level, GameDifficulty difficulty)
    {
        return new GameSetup() {
            setupType = GameSetupType.Level,
            difficulty = difficulty,
            level = level,
            cityData = level.city.text,
            isGameStart = true,
        };
    }

    /// <summary>
    /// City data is null here, so the session builds a new map from the terrain size and the
    /// caller's budget.
    /// </summary>
    public static GameSetup ForSandbox(string title, int terrainSize, bool unlimitedMoney, int budget)
    {
        var setup = new GameSetup();

        setup.setupType = GameSetupType.Sandbox;
        setup.title = title;
        setup.terrainSize = terrainSize;
        setup.unlimitedMoney = unlimitedMoney;
        setup.budget = budget;
        setup.level = null;
        setup.difficulty = GameDifficulty.Hard;
        setup.cityData = null;
        setup.isGameStart = true;

        return setup;
    }

    public static GameSetup ForSaveData(SaveData saveData)
    {
        var setup = new GameSetup();

        setup.setupType = GameSetupType.Save;
        // A level id "X" loads the asset at "Levels/X"; an empty id gives no level, and an id with
        // no matching asset also leaves null.
        setup.level = !string.IsNullOrEmpty(saveData.LevelId) ? Resources.Load<Level>("Levels/" + saveData.LevelId) : null;
        setup.cityData = saveData.CityData;
        setup.levelBehavioursData = saveData.LevelBehavioursData;
        // This is the only factory that marks the session as not a fresh start, which sets resumed
        // saves apart.
        setup.isGameStart = false;
        setup.difficulty = saveData.Difficulty;
        setup.toolMemento = Resources.Load<ToolMemento>("Levels/tools_terrain");

        return setup;
    }
}
