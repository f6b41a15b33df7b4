using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game being played, on the Game object of the Game scene beside GameShortcuts and
/// ToolManager. Expects city (the City), selection (the SelectionMesh), gui (the GameGui) and
/// pauseScreen (the PauseScreen). Start applies GameSetup.Current to the city, so the Game object
/// must be made before the objects whose Start reads the city (tools, ToolManager, SelectionMesh).
/// </summary>
public class Game : MonoSingleton<Game>
{
    public City city;
    public SelectionMesh selection;
    public GameGui gui;
    public PauseScreen pauseScreen;
    public bool showMoney = true;

    private bool isPlaying;
    private GameSetup setup;
    private CityView view = CityView.Surface;

    public City City
    {
        get { return this.city; }
    }

    public GameGui Gui
    {
        get { return this.gui; }
    }

    public bool IsInteractionDisabled { get; set; }

    /// <summary>
    /// True once the setup has been applied.
    /// </summary>
    public bool IsPlaying
    {
        get { return this.isPlaying; }
    }

    public SelectionMesh Selection
    {
        get { return this.selection; }
    }

    public GameSetup Setup
    {
        get { return this.setup; }
    }

    public CityView View
    {
        get { return this.view; }
    }

    private TimeLayer TimeLayer
    {
        get { return this.city.GetLayer<TimeLayer>("Time"); }
    }

    /// <summary>
    /// Keeps the setup in GameSetup.Current and loads the Game scene once the screen has faded out.
    /// </summary>
    public static void Play(GameSetup setup)
    {
        GameSetup.Current = setup;
        MonoSingleton<ScreenFader>.Instance.FadeOut(() => SceneManager.LoadScene("Game"));
    }

    public void ChangeSpeed(int speed)
    {
        this.TimeLayer.SetSpeed(speed);
    }

    /// <summary>
    /// The tooltip of the tool that builds the unit (the AddUnitTool holding its prefab); empty
    /// when no tool builds it.
    /// </summary>
    public string GetInfoForUnit(Unit unit)
    {
        foreach (ToolGroup group in this.gui.toolGroups)
        {
            foreach (Tool tool in group.Tools)
            {
                AddUnitTool unitTool = tool as AddUnitTool;
                if (unitTool != null && unitTool.units.Any(prefab => prefab != null && prefab.name == unit.PrefabName))
                {
                    return unitTool.tooltip ?? string.Empty;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// New heights and colours, then wind and soil, as the terrain generator tool makes them.
    /// </summary>
    public void RegenerateTerrain()
    {
        TerrainLayer terrain = this.city.GetLayer<TerrainLayer>("Terrain");
        terrain.GenerateHeights();
        terrain.GenerateColors();
        terrain.GenerateWind();
        terrain.GenerateSoil();
    }

    public void ShowEndMenu()
    {
        this.gui.ShowEndMenu();
    }

    public void ShowMessage(InformationBoxContent message, Action onClose = null)
    {
        this.gui.ShowMessage(message, onClose);
    }

    public void ShowOverlay(OverlayCityLayer overlay)
    {
        foreach (OverlayLayer layer in this.city.GetLayers<OverlayLayer>())
        {
            layer.Show(overlay);
        }
    }

    public void ShowUnderground(bool value)
    {
        this.view = value ? CityView.Underground : CityView.Surface;
        foreach (CityLayer layer in this.city.GetLayers<CityLayer>())
        {
            layer.ShowUnderground(value);
        }
    }

    /// <summary>
    /// Pauses or resumes the calendar; the pause screen shows while it is paused.
    /// </summary>
    public void TogglePaused()
    {
        TimeLayer time = this.TimeLayer;
        time.IsPaused = !time.IsPaused;
        if (time.IsPaused)
        {
            this.pauseScreen.Show();
        }
        else
        {
            this.pauseScreen.Hide();
        }
    }

    /// <summary>
    /// The level's behaviours: the Level's prefab, else those saved in the setup, else in the
    /// editor a new set with the common section, start money and start and end messages.
    /// </summary>
    private LevelBehaviours CreateLevelBehaviours()
    {
        if (this.setup.LevelBehavioursPrefab != null)
        {
            return Instantiate(this.setup.LevelBehavioursPrefab);
        }
        LevelBehaviours behaviours;
        if (!string.IsNullOrEmpty(this.setup.LevelBehavioursData))
        {
            behaviours = new GameObject("LevelBehaviours").AddComponent<LevelBehaviours>();
            behaviours.Deserialize(this.setup.LevelBehavioursData);
            return behaviours;
        }
        if (this.setup.SetupType != GameSetupType.Editor)
        {
            return null;
        }
        behaviours = new GameObject("LevelBehaviours").AddComponent<LevelBehaviours>();
        behaviours.gameObject.AddComponent<DecoratorCommon>().GameBehaviourDefaultInitialize();
        behaviours.gameObject.AddComponent<ScenarioStartMoney>().GameBehaviourDefaultInitialize();
        behaviours.gameObject.AddComponent<ScenarioStartMessage>().GameBehaviourDefaultInitialize();
        behaviours.gameObject.AddComponent<ScenarioEndMessage>().GameBehaviourDefaultInitialize();
        return behaviours;
    }

    private void OnResume()
    {
        if (this.TimeLayer.IsPaused)
        {
            this.TogglePaused();
        }
    }

    /// <summary>
    /// Applies the setup: the city, the sandbox's budget and title, the level's behaviours placed
    /// under the city and, outside the editor, started; and the tool memento handed to the toolbar.
    /// </summary>
    private void Start()
    {
        // A Game scene loaded without Game.Play gets a sandbox of the setup's default size and budget.
        if (GameSetup.Current == null)
        {
            GameSetup defaults = new GameSetup();
            GameSetup.Current = GameSetup.ForSandbox(null, defaults.TerrainSize, false, defaults.Budget);
        }
        this.setup = GameSetup.Current;

        if (this.setup.CityData != null)
        {
            this.city.Initialize(this.setup.CityData);
        }
        else
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["Size"] = this.setup.TerrainSize;
            this.city.Initialize(Json.Serialize(data));
            this.city.Title = this.setup.Title;
        }
        if (this.setup.SetupType == GameSetupType.Sandbox)
        {
            this.city.Money = this.setup.Budget;
        }

        LevelBehaviours behaviours = this.CreateLevelBehaviours();
        if (behaviours != null)
        {
            behaviours.transform.SetParent(this.city.transform, false);
        }
        // In the editor the rules are only edited, as units there run no behaviours (Unit).
        if (behaviours != null && this.setup.SetupType != GameSetupType.Editor)
        {
            foreach (GameBehaviour behaviour in behaviours.GetComponents<GameBehaviour>())
            {
                behaviour.RunOnBehaviourStart(!this.setup.IsGameStart);
            }
        }

        this.pauseScreen.Resume.AddListener(this.OnResume);

        ToolMemento memento = this.setup.toolMemento;
        if (memento == null && this.setup.Level != null)
        {
            memento = this.setup.Level.toolMemento;
        }
        this.gui.SetTitle(this.city.Title);
        MonoSingleton<ScreenFader>.Instance.FadeIn();
        this.isPlaying = true;
        this.gui.Initialize(memento);
    }
}
