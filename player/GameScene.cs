/*
 * Builds the Game scene in code. Build makes the Game root, then the City, the shared canvas, the
 * systems, the selection mesh, the tools and their groups, the HUD and the pause screen, and
 * activates the roots last. The static layers dictionary, refilled by each BuildCity, maps names
 * to layers; Get reads it, so Tools and Gui must run after BuildCity. Units, Tree, Rubble,
 * Material and the prefabs come from Assets, so Assets.Register must have run first. BuildCity is
 * public and takes runSimulation, which allows the City to be built without its simulation
 * running.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The "Game" scene as its scene file holds it (Game, the City with its layers, the selection,
/// the tools in their groups and the in-game screen), and the City hierarchy the menu shares.
/// </summary>
public static class GameBuilder
{
    /// <summary>
    /// Each name becomes a DataLayer key; the overlays and data tools fetch these by the same
    /// string.
    /// </summary>
    private static readonly string[] DataLayers = { "Soil", "Happiness", "Wind", "MobileA", "MobileB", "MobileC", "AirPollution", "GroundPollution", "WaterPollution" };
    /// <summary>
    /// Each name becomes a GraphLayer with its own piece prefab. The tools' graphLayerName and
    /// ignoreLayers use these same strings.
    /// </summary>
    private static readonly string[] GraphLayers = { "Roads", "HighEnergy", "MediumEnergy", "LowEnergy", "CableInternet", "FiberInternet" };
    /// <summary>
    /// Kept parallel to the power-line arrays in Tools: index 0 is the high line, 1 the medium and
    /// 2 the low.
    /// </summary>
    private static readonly string[] Energy = { "HighEnergy", "MediumEnergy", "LowEnergy" };

    /// <summary>
    /// Name to layer, filled by Layer as each layer is created; a name used twice keeps only the
    /// last layer.
    /// </summary>
    private static Dictionary<string, CityLayer> layers;

    public static void Build()
    {
        GameObject gameObject = Ui.Root("Game");
        Game game = gameObject.AddComponent<Game>();
        gameObject.AddComponent<GameShortcuts>();
        gameObject.AddComponent<ToolManager>();
        // The City is built before the tools because Tools and Unit fetch overlays and data layers
        // from the dictionary it fills.
        game.city = BuildCity(true);
        Transform canvas = MenuBuilder.Shared(true);
        Systems();
        game.selection = Selection();
        List<ToolGroup> groups = Tools();
        game.gui = Gui(canvas, groups);
        game.pauseScreen = Pause(canvas, game.gui);
        // Roots are activated only after every reference is wired.
        Ui.ActivateRoots();
    }

    /// <summary>
    /// The City and its layers in the order they are initialised and cleared: terrain and time,
    /// the data layers, units before the networks (the bulldozer takes a building before the road
    /// under it), then traffic, disasters, the overlays, and the simulators last.
    /// </summary>
    public static City BuildCity(bool runSimulation)
    {
        // A new dictionary for each build, so a second BuildCity drops the layers of the first.
        layers = new Dictionary<string, CityLayer>();
        GameObject root = Ui.Root("City");
        City city = root.AddComponent<City>();
        // runSimulation is passed through to the City.
        Ui.Set(city, "runSimulation", runSimulation);
        Transform t = root.transform;

        TerrainLayer terrain = Layer<TerrainLayer>(t, "Terrain");
        terrain.ChunksFolder = Ui.Child(terrain.transform, "Chunks", true, false).transform;
        terrain.OverlaysFolder = Ui.Child(terrain.transform, "Overlays", true, false).transform;
        terrain.terrainMaterial = Ui.Material("Terrain");
        terrain.undergroundMaterial = Ui.Material("Underground");
        terrain.overlayMaterial = Ui.Material("Overlay");
        // The border and water each get a back reference to the terrain; the water also gets a
        // "Cube" child of its own.
        terrain.border = Ui.Child(terrain.transform, "Border", true, false).AddComponent<TerrainBorder>();
        terrain.border.terrain = terrain;
        terrain.water = Ui.Child(terrain.transform, "Water", true, false).AddComponent<TerrainWater>();
        terrain.water.terrain = terrain;
        terrain.water.cube = Ui.Child(terrain.water.transform, "Cube", true, false);

        // The Calendar and the TimeLayer share one "Time" GameObject, which is passed into Layer
        // so that it is not made twice.
        GameObject time = Ui.Child(t, "Time", true, false);
        time.AddComponent<Calendar>();
        Layer<TimeLayer>(t, "Time", time);
        foreach (string name in DataLayers)
        {
            Layer<DataLayer>(t, name);
        }
        UnitsLayer units = Layer<UnitsLayer>(t, "Units");
        PropsLayer props = Layer<PropsLayer>(t, "Props");
        // The props layer receives the Tree and Rubble units from Assets, so Assets.Register must
        // already have set them.
        props.treePrefabs.Add(Assets.Tree);
        props.rubblePrefabs.Add(Assets.Rubble);
        foreach (string name in GraphLayers)
        {
            // All 16 prefab slots point to the same piece, whose mesh is new and empty and uses
            // the shared unit material.
            GraphLayer graph = Layer<GraphLayer>(t, name);
            GameObject piece = Host.NewPrefab(name + "Piece");
            piece.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
            piece.AddComponent<MeshRenderer>().sharedMaterial = Assets.Material;
            graph.prefabs = new GameObject[16];
            for (int i = 0; i < 16; i++)
            {
                graph.prefabs[i] = piece;
            }
            Ui.Set(graph, "maintenance", 1);
            // Traced: "Roads" hides nothing, "CableInternet" and "FiberInternet" hide above
            // ground, and the three energy layers hide underground.
            graph.hideAboveground = name.EndsWith("Internet");
            graph.hideUnderground = !graph.hideAboveground && name != "Roads";
        }
        Layer<AgentLayer>(t, "Traffic");
        Layer<DisastersLayer>(t, "Disasters");

        // The energy overlay has the forced problem "HighEnergy;MediumEnergy;LowEnergy",
        // highlights the three energy source traits and takes the three energy graphs in order.
        MultiGraphOverlay energy = Overlay<MultiGraphOverlay>(t, "Energy Overlay", "HighEnergy;MediumEnergy;LowEnergy", "HighEnergySource", "MediumEnergySource", "LowEnergySource");
        energy.graphLayer1 = Get<GraphLayer>("HighEnergy");
        energy.graphLayer2 = Get<GraphLayer>("MediumEnergy");
        energy.graphLayer3 = Get<GraphLayer>("LowEnergy");
        MultiGraphOverlay internet = Overlay<MultiGraphOverlay>(t, "Internet Overlay", "Internet", "InternetSource");
        internet.graphLayer1 = Get<GraphLayer>("CableInternet");
        internet.graphLayer2 = Get<GraphLayer>("FiberInternet");
        MobileDataOverlay phone = Overlay<MobileDataOverlay>(t, "Phone Overlay", "Phone", "PhoneSource");
        phone.dataLayer1 = Get<DataLayer>("MobileA");
        phone.dataLayer2 = Get<DataLayer>("MobileB");
        phone.dataLayer3 = Get<DataLayer>("MobileC");
        // The pollution layers are tinted air red, ground green and water blue.
        MultiDataOverlay pollution = Overlay<MultiDataOverlay>(t, "Pollution Overlay", "Pollution", "PollutionSource", "PollutionFilter");
        pollution.dataLayer1 = Get<DataLayer>("AirPollution");
        pollution.dataLayer2 = Get<DataLayer>("GroundPollution");
        pollution.dataLayer3 = Get<DataLayer>("WaterPollution");
        pollution.color1 = Color.red;
        pollution.color2 = Color.green;
        pollution.color3 = Color.blue;
        foreach (string name in new[] { "Happiness", "Wind", "Soil" })
        {
            // Traced: Happiness gets no forced problem and highlights "HappinessSource"; Wind gets
            // the "Wind" problem and highlights "Residence"; Soil gets no problem and highlights
            // "Residence".
            SingleDataOverlay single = Overlay<SingleDataOverlay>(t, name + " Overlay", name == "Wind" ? "Wind" : null, name == "Happiness" ? "HappinessSource" : "Residence");
            single.dataLayer = Get<DataLayer>(name);
            single.colors = new[] { Color.red, Color.green };
        }
        // The overlay layer is given the terrain and units layers built above.
        OverlayLayer overlay = Layer<OverlayLayer>(t, "Overlay");
        Ui.Set(overlay, "terrainLayer", terrain);
        Ui.Set(overlay, "unitsLayer", units);

        GameObject globals = Ui.Child(t, "Globals", true, false);
        // The simulators and counters go on one "Globals" GameObject. Two of them get settings
        // just below, so they are fetched back by type.
        foreach (Type type in new[] { typeof(EnergySimulator), typeof(InternetSimulator), typeof(PhoneSimulator), typeof(PollutionSimulator), typeof(HappinessSimulator), typeof(BusinessSimulator), typeof(MoneySimulator), typeof(SolarEnergySimulator), typeof(TrafficSimulator), typeof(PopulationCounter), typeof(SandboxStartMessage) })
        {
            globals.AddComponent(type);
        }
        // Twelve values, one for each month, rising from 0.3 to 0.8 in the middle of the list and
        // falling back to 0.3.
        float[] sun = { 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f, 0.3f };
        Ui.Set(globals.GetComponent<SolarEnergySimulator>(), "averageOutputPerMonth", sun);
        Ui.Set(globals.GetComponent<SandboxStartMessage>(), "message", InformationBoxContent.MakeOnePageMessage("@word_welcome", "@message_sandbox_start"));
        // The GlobalsLayer is made last and on the same GameObject as the simulators.
        Layer<GlobalsLayer>(t, "Globals", globals);
        return city;
    }

    /// <summary>
    /// Adds a CityLayer of type T, on a new child named after the layer or on the GameObject given,
    /// and records it under that name for Get.
    /// </summary>
    private static T Layer<T>(Transform city, string name, GameObject go = null) where T : CityLayer
    {
        go = go ?? Ui.Child(city, name, true, false);
        T layer = go.AddComponent<T>();
        layers[name] = layer;
        return layer;
    }

    /// <summary>
    /// Returns a layer by name, cast to T. A missing name throws KeyNotFoundException and a wrong
    /// type throws InvalidCastException.
    /// </summary>
    private static T Get<T>(string name) where T : CityLayer
    {
        return (T)layers[name];
    }

    /// <summary>
    /// An overlay is a layer whose overlayName is its key, for example "Energy Overlay". Its legend
    /// list starts empty.
    /// </summary>
    private static T Overlay<T>(Transform city, string name, string forcedProblem, params string[] highlightTraits) where T : OverlayCityLayer
    {
        T overlay = Layer<T>(city, name);
        Ui.Set(overlay, "overlayName", name);
        Ui.Set(overlay, "forcedProblem", forcedProblem);
        Ui.Set(overlay, "highlightTraits", highlightTraits);
        Ui.Set(overlay, "legends", new OverlayCityLayerLegend[0]);
        return overlay;
    }

    private static void Systems()
    {
        // The game prefabs receive Assets.RaisingText and Assets.UnitProblem. Shader.Find returns
        // null for a shader it cannot find.
        GameObject systems = Ui.Root("Systems");
        GamePrefabs prefabs = systems.AddComponent<GamePrefabs>();
        Ui.Set(prefabs, "raisingText", Assets.RaisingText);
        Ui.Set(prefabs, "unitProblem", Assets.UnitProblem);
        MaterialManager materials = systems.AddComponent<MaterialManager>();
        materials.hiddenShader = Shader.Find("Hidden");
        materials.slopeShader = Shader.Find("Slope");
        materials.selectedMaterial = Ui.Material("Selected");
        materials.highlightedMaterial = Ui.Material("Highlighted");
        systems.AddComponent<TerrainGenerator>();
        // The money spawner sits on its own root, with green for good and red for bad.
        MoneySpawner money = Ui.Root("Money").AddComponent<MoneySpawner>();
        money.goodColor = Color.green;
        money.badColor = Color.red;
    }

    /// <summary>
    /// The selection mesh, with its price label (PriceMesh) as a child.
    /// </summary>
    private static SelectionMesh Selection()
    {
        // The price object is a child of the selection; its label starts empty.
        SelectionMesh selection = Ui.Root("Selection").AddComponent<SelectionMesh>();
        selection.ghostMaterial = Ui.Material("Ghost");
        PriceMesh price = Ui.Add<PriceMesh>(selection.transform, "Price");
        price.label = Ui.Label(price.transform, "Label", string.Empty);
        Ui.Set(selection, "priceObject", price);
        return selection;
    }

    /// <summary>
    /// One tool for each thing a player can build or do, in their groups. Ids are what the tool
    /// mementos switch off (Assets.TerrainToolIds are the terrain tools).
    /// </summary>
    private static List<ToolGroup> Tools()
    {
        // Each Group call appends to groups, so the list order here is the order of groups in the
        // HUD.
        Transform root = Ui.Root("Tools").transform;
        List<ToolGroup> groups = new List<ToolGroup>();
        ToolGroup group = Group(root, "Info", true, groups);
        // Info and Bulldoze are the two groups created with autoSelectFirst true.
        Ui.Set(Tool<InfoTool>(group, "Info", 1), "applyAutoBulldoze", false);

        group = Group(root, "Roads", false, groups);
        // Road is tool 10 on the "Roads" graph at 10 per tile, and it can be laid across cable and
        // fibre lines.
        Line(group, "Road", 10, "Roads", 10, "CableInternet", "FiberInternet");
        Unit<AddBusStopTool>(group, "BusStop", 11, null);

        group = Group(root, "Zones", false, groups);
        Unit<AddUnitTool>(group, "House", 20, null);
        Unit<AddUnitTool>(group, "Shop", 21, null);
        Unit<AddUnitWithRadiusTool>(group, "Factory", 22, "Pollution Overlay");

        group = Group(root, "Energy", false, groups);
        OverlayCityLayer energy = Get<OverlayCityLayer>("Energy Overlay");
        string[] lines = { "PowerLineHigh", "PowerLineMedium", "PowerLineLow" };
        string[] lineNames = { "@Tool_power_line_high_name", "@Tool_power_line_medium_name", "@Tool_power_line_low_name" };
        // Ids 30 to 32 go to high, medium and low lines at 5 per tile. Each line sets its own
        // toolName, shares the energy overlay and ignores roads and internet lines.
        for (int i = 0; i < 3; i++)
        {
            Ui.Set(Line(group, lines[i], 30 + i, Energy[i], 5, "Roads", "CableInternet", "FiberInternet"), "toolName", lineNames[i]).overlay = energy;
        }
        string[] plants = { "PowerPlant", "Transformer", "SmallTransformer", "WindTurbine", "SolarPlant", "NuclearPlant" };
        // The plants take ids 33 to 38 in array order: PowerPlant is 33 and NuclearPlant 38.
        for (int i = 0; i < plants.Length; i++)
        {
            Unit<AddUnitTool>(group, plants[i], 33 + i, "Energy Overlay");
        }

        group = Group(root, "Network", false, groups);
        string[] cables = { "CableInternet", "FiberInternet" };
        // i is 0 for "Cable" (id 60, 5 per tile) and 1 for "Fiber" (id 61, 10 per tile). cables[1
        // - i] makes each line ignore the other one.
        for (int i = 0; i < 2; i++)
        {
            AddGraphTool cable = Line(group, i == 0 ? "Cable" : "Fiber", 60 + i, cables[i], 5 + 5 * i, "Roads", "Units", "HighEnergy", "MediumEnergy", "LowEnergy", cables[1 - i]);
            cable.overlay = Get<OverlayCityLayer>("Internet Overlay");
            // Both internet lines are placed in the underground view.
            Ui.Set(cable, "cityView", CityView.Underground);
        }
        Unit<AddUnitTool>(group, "InternetProvider", 62, "Internet Overlay");
        Unit<AddUnitWithRadiusTool>(group, "PhoneTower", 63, "Phone Overlay");
        Unit<AddUnitWithRadiusTool>(group, "PhoneTowerB", 64, "Phone Overlay");
        Unit<AddUnitWithRadiusTool>(group, "PhoneTowerC", 65, "Phone Overlay");

        group = Group(root, "Services", false, groups);
        Unit<AddUnitWithRadiusTool>(group, "Park", 70, "Happiness Overlay");
        Unit<AddUnitTool>(group, "PollutionFilter", 71, "Pollution Overlay");
        string[] services = { "School", "FireStation", "Hospital", "PoliceStation" };
        for (int i = 0; i < services.Length; i++)
        {
            // The services take ids 72 to 75 in array order.
            Unit<AddUnitTool>(group, services[i], 72 + i, null);
        }

        group = Group(root, "Bulldoze", true, groups);
        // Bulldoze is tool 2 and works in both the surface and underground views.
        Ui.Set(Tool<ClearTool>(group, "Bulldoze", 2), "cityView", CityView.Surface | CityView.Underground);

        group = Group(root, "Terrain", false, groups);
        // Ids 40 to 45, 50 and 51 match Assets.TerrainToolIds. Tree (46) and Rock (47) sit in this
        // group but are not in that list.
        Tool<TerrainDisplaceTool>(group, "Raise", 40).amount = 1;
        Tool<TerrainDisplaceTool>(group, "Lower", 41).amount = -1;
        Tool<TerrainLevelTool>(group, "Level", 42);
        Tool<TerrainColorTool>(group, "Paint", 43).color = new Color(0.76f, 0.7f, 0.5f);
        TerrainGeneratorTool generator = Tool<TerrainGeneratorTool>(group, "Generate", 44);
        // The generator tool has all five of its options on.
        generator.heights = generator.colors = generator.wind = generator.soil = generator.trees = true;
        Tool<TerrainRandomTool>(group, "Random", 45);
        Unit<AddUnitTool>(group, "Tree", 46, null);
        Unit<AddUnitTool>(group, "Rock", 47, null);

        group = Group(root, "Data", false, groups);
        foreach (string name in new[] { "Wind", "Soil" })
        {
            // Wind is tool 50 and Soil tool 51; each edits its own data layer, shows the overlay
            // of the same name and does not auto-bulldoze.
            DataTool data = Ui.Set(Tool<DataTool>(group, name, name == "Wind" ? 50 : 51), "applyAutoBulldoze", false);
            data.dataLayer = Get<DataLayer>(name);
            data.overlay = Get<OverlayCityLayer>(name + " Overlay");
        }

        group = Group(root, "Disasters", false, groups);
        Tool<DisasterFloodTool>(group, "Flood", 80);
        Tool<DisasterQuakeTool>(group, "Quake", 81);
        return groups;
    }

    private static ToolGroup Group(Transform root, string name, bool autoSelectFirst, List<ToolGroup> groups)
    {
        ToolGroup group = Ui.Child(root, name, true, false).AddComponent<ToolGroup>();
        group.autoSelectFirst = autoSelectFirst;
        group.tooltip = "@tip_group_" + name.ToLowerInvariant();
        groups.Add(group);
        return group;
    }

    private static T Tool<T>(ToolGroup group, string name, int id) where T : Tool
    {
        T tool = Ui.Child(group.transform, name, true, false).AddComponent<T>();
        tool.id = id;
        tool.tooltip = "@tip_" + name.ToLowerInvariant();
        return tool;
    }

    /// <summary>
    /// A graph-laying tool: layer names the graph to draw on, price is charged per tile, and ignore
    /// lists the layers it may cross.
    /// </summary>
    private static AddGraphTool Line(ToolGroup group, string name, int id, string layer, int price, params string[] ignore)
    {
        AddGraphTool tool = Tool<AddGraphTool>(group, name, id);
        tool.graphLayerName = layer;
        tool.pricePerTile = price;
        tool.ignoreLayers = ignore;
        return tool;
    }

    /// <summary>
    /// The tool name must be a key in Assets.Units. A null overlay leaves the tool without one, and
    /// any other name must match an overlay key.
    /// </summary>
    private static T Unit<T>(ToolGroup group, string unit, int id, string overlay) where T : AddUnitTool
    {
        T tool = Tool<T>(group, unit, id);
        tool.units = new[] { Assets.Units[unit] };
        tool.overlay = overlay != null ? Get<OverlayCityLayer>(overlay) : null;
        return tool;
    }

    /// <summary>
    /// The in-game screen of GameGui: labels, toolbar, unit info, objectives, message box, end
    /// menu, hint, and in the editor the level behaviours screen.
    /// </summary>
    private static GameGui Gui(Transform canvas, List<ToolGroup> groups)
    {
        GameGui gui = Ui.Add<GameGui>(canvas, "Hud");
        Transform t = gui.transform;
        gui.titleLabel = Ui.Label(t, "Title", string.Empty);
        gui.dateLabel = Ui.Label(t, "Date", string.Empty);
        gui.moneyLabel = Ui.Label(t, "Money", string.Empty);
        gui.populationLabel = Ui.Label(t, "Population", string.Empty);
        // The HUD receives the groups in the order Tools created them.
        gui.toolGroups = groups.ToArray();
        gui.groupButtons = Ui.Child(t, "Groups").transform;
        gui.toolButtons = Ui.Child(t, "Tools").transform;
        // The tool button is a template with a tooltip and is hidden, so only its copies are
        // shown.
        gui.buttonTemplate = Ui.Button(t, "ToolButton", string.Empty);
        gui.buttonTemplate.gameObject.AddComponent<TooltipContent>();
        gui.buttonTemplate.gameObject.SetActive(false);
        gui.objectives = Ui.Child(t, "Objectives").transform;
        gui.objectiveTemplate = Ui.Label(t, "Objective", string.Empty, false);

        // The hint is a TimerWarning with its own CanvasGroup and the start-hint text.
        TimerWarning hint = Ui.Add<TimerWarning>(t, "Hint");
        hint.canvasGroup = hint.gameObject.AddComponent<CanvasGroup>();
        Ui.Label(hint.transform, "Text", "@message_start_hint");

        gui.unitInfoScreen = UnitInfo(canvas);

        // The message box and the end menu are children of the canvas, not of the HUD.
        gui.messageBox = Ui.Child(canvas, "Message", false);
        gui.messageHeader = Ui.Label(gui.messageBox.transform, "Header", string.Empty);
        gui.messageBody = Ui.Label(gui.messageBox.transform, "Body", string.Empty);
        gui.messageButton = Ui.Button(gui.messageBox.transform, "Next", "@word_ok");
        gui.endMenu = Ui.Child(canvas, "EndMenu", false);
        Ui.Label(gui.endMenu.transform, "Text", "@message_level_ended");
        gui.endMenuButton = Ui.Button(gui.endMenu.transform, "Menu", "@word_menu");

        gui.editorButton = Ui.Button(canvas, "Rules", "@word_rules");
        // The level behaviours screen holds the rules panel; its Save button calls the panel's
        // SaveDebug and Close hides the screen.
        gui.levelBehavioursScreen = Ui.Screen<LevelBehavioursScreen>(canvas, "LevelBehaviours");
        gui.levelBehavioursPanel = RulesPanel(gui.levelBehavioursScreen.transform);
        Ui.Set(gui.levelBehavioursScreen, "panel", gui.levelBehavioursPanel);
        Ui.Button(gui.levelBehavioursScreen.transform, "Save", "@word_save", gui.levelBehavioursPanel.SaveDebug);
        Ui.Button(gui.levelBehavioursScreen.transform, "Close", "@word_close", gui.levelBehavioursScreen.Hide);
        return gui;
    }

    private static UnitInfoScreen UnitInfo(Transform canvas)
    {
        // The unit info panel's parts are set on it by name, together with an "Empty" prefab as
        // its fakePrefab.
        UnitInfoScreen screen = Ui.Screen<UnitInfoScreen>(canvas, "UnitInfo");
        UnitInfoPanel panel = Ui.Add<UnitInfoPanel>(screen.transform, "Panel");
        screen.panel = panel;
        Transform t = panel.transform;
        Ui.Set(panel, "unitNameLabel", Ui.Add<LocalizedTextBoxPro>(t, "Name"));
        Ui.Set(panel, "thumbnail", Ui.Add<Image>(t, "Thumbnail"));
        Ui.Set(panel, "unitInfoTooltip", Ui.Add<TooltipContent>(t, "Info"));
        Ui.Set(panel, "container", Ui.Child(t, "Entries"));
        Ui.Set(panel, "costProfitLabel", Ui.Add<TextMeshProUGUI>(t, "CostProfit"));
        GameObject fake = Ui.Prefab("Empty");
        Ui.Set(panel, "fakePrefab", fake);

        // One problem entry prefab: red for critical, yellow for bonus, green once either is
        // solved, and white for fixed.
        GameObject entry = Ui.Prefab("Entry");
        entry.AddComponent<TooltipContent>();
        UnitProblemEntryGui gui = entry.AddComponent<UnitProblemEntryGui>();
        Ui.Set(gui, "background", entry.AddComponent<Image>());
        Ui.Set(gui, "group", entry.AddComponent<CanvasGroup>());
        Ui.Set(gui, "icon", Ui.Add<Image>(entry.transform, "Icon"));
        Ui.Set(gui, "label", Ui.Add<LocalizedTextBoxPro>(entry.transform, "Label"));
        gui.criticalColor = Color.red;
        gui.bonusColor = Color.yellow;
        gui.criticalSolvedColor = gui.bonusSolvedColor = Color.green;
        gui.fixedColor = Color.white;
        Ui.Set(panel, "unitProblemEntryGuiPrefab", gui);
        Ui.Button(screen.transform, "Close", "@word_close", screen.Hide);
        return screen;
    }

    /// <summary>
    /// The editor's rules panel: a button a rule type, a section a rule, and the field prefabs the
    /// sections are made of.
    /// </summary>
    private static LevelBehavioursPanel RulesPanel(Transform parent)
    {
        // The panel gets a button row for new rules and a scroll list for the rules, then the
        // prefabs it creates them from.
        LevelBehavioursPanel panel = Ui.Add<LevelBehavioursPanel>(parent, "Panel");
        Transform t = panel.transform;
        Ui.Set(panel, "buttonContainer", Ui.Child(t, "NewRules").transform);
        Transform content;
        Ui.Set(panel, "scrollRect", Ui.Scroll(t, "Rules", out content));
        Ui.Set(panel, "container", content);

        GameObject buttonPrefab = Ui.Prefab("NewRule");
        buttonPrefab.AddComponent<Image>();
        NewRuleButton rule = buttonPrefab.AddComponent<NewRuleButton>();
        rule.button = buttonPrefab.AddComponent<Button>();
        rule.label = Ui.Label(buttonPrefab.transform, "Text", string.Empty);
        Ui.Set(panel, "buttonPrefab", rule);

        GameObject widgetPrefab = Ui.Prefab("Rule");
        GameEditorComponentWidget widget = widgetPrefab.AddComponent<GameEditorComponentWidget>();
        Ui.Set(widget, "titleLabel", Ui.Label(widgetPrefab.transform, "Title", string.Empty));
        Ui.Set(widget, "icon", Ui.Add<Image>(widgetPrefab.transform, "Icon"));
        Ui.Set(widget, "removeButton", Ui.Button(widgetPrefab.transform, "Remove", "@word_remove"));
        Ui.Set(widget, "container", Ui.Child(widgetPrefab.transform, "Fields").transform);
        // Text fields and text areas come from the same TextField builder and differ only in the
        // prefab name.
        Ui.Set(widget, "gameEditorTextFieldPrefab", TextField("TextField"));
        Ui.Set(widget, "gameEditorTextAreaPrefab", TextField("TextArea"));

        GameObject go = Ui.Prefab("IntField");
        GameEditorIntField intField = go.AddComponent<GameEditorIntField>();
        Ui.Set(intField, "label", Ui.Label(go.transform, "Label", string.Empty));
        Ui.Set(intField, "inputField", Ui.Input(go.transform, "Input"));
        // The int field's suffix label sits under its own "Suffix" child, and that child is also
        // set as suffixLabelParent.
        GameObject suffix = Ui.Child(go.transform, "Suffix");
        Ui.Set(intField, "suffixLabelParent", suffix);
        Ui.Set(intField, "suffixLabel", Ui.Label(suffix.transform, "Text", string.Empty));
        Ui.Set(widget, "gameEditorIntFieldPrefab", intField);

        go = Ui.Prefab("BoolField");
        GameEditorBoolField boolField = go.AddComponent<GameEditorBoolField>();
        Ui.Set(boolField, "label", Ui.Label(go.transform, "Label", string.Empty));
        Ui.Set(boolField, "toggle", Ui.Toggle(go.transform, "Toggle", null));
        Ui.Set(widget, "gameEditorBoolFieldPrefab", boolField);

        go = Ui.Prefab("SliderField");
        GameEditorSliderField slider = go.AddComponent<GameEditorSliderField>();
        Ui.Set(slider, "label", Ui.Label(go.transform, "Label", string.Empty));
        Ui.Set(slider, "slider", Ui.Add<Slider>(go.transform, "Slider"));
        Ui.Set(slider, "suffixLabel", Ui.Label(go.transform, "Value", string.Empty));
        Ui.Set(widget, "gameEditorSliderFieldPrefab", slider);
        Ui.Set(panel, "gameEditorComponentWidgetPrefab", widget);
        return panel;
    }

    /// <summary>
    /// A labelled input prefab with a label and one input field.
    /// </summary>
    private static GameEditorTextField TextField(string name)
    {
        GameObject go = Ui.Prefab(name);
        GameEditorTextField field = go.AddComponent<GameEditorTextField>();
        Ui.Set(field, "label", Ui.Label(go.transform, "Label", string.Empty));
        Ui.Set(field, "inputField", Ui.Input(go.transform, "Input"));
        return field;
    }

    /// <summary>
    /// The pause screen: resume, back to the menu, save a new game, and the saves list (load or
    /// overwrite a row).
    /// </summary>
    private static PauseScreen Pause(Transform canvas, GameGui gui)
    {
        // Resume calls the pause screen's CallOnResume, and Menu calls the HUD's BackToMenu.
        PauseScreen pause = Ui.Screen<PauseScreen>(canvas, "Pause");
        Transform t = pause.transform;
        Ui.Label(t, "Header", "@word_paused");
        Ui.Button(t, "Resume", "@word_resume", pause.CallOnResume);
        Ui.Button(t, "Menu", "@word_menu", gui.BackToMenu);
        LoadGameScreen saves = Ui.Add<LoadGameScreen>(t, "Saves");
        saves.content = Ui.Child(saves.transform, "Rows").transform;
        // The rows of the save list come from the menu's save-row prefab.
        saves.rowPrefab = MenuBuilder.SaveRow(true);
        Button save = Ui.Button(t, "Save", "@word_save");
        SaveLoadButton saver = save.gameObject.AddComponent<SaveLoadButton>();
        // Clicking Save calls SaveNew, and OnSaveComplete then refreshes the save list, so the new
        // save appears without reopening the screen.
        save.onClick.AddPersistentListener(saver.SaveNew);
        saver.OnSaveComplete.AddPersistentListener(saves.Refresh);
        return pause;
    }
}
