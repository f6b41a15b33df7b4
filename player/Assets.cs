/*
 * Builds, in code, the assets the game later loads by path: it makes the city resources, the unit
 * prefabs, the problem and raising-text prefabs, the terrain-tool memento and the two scenario
 * levels, and registers each under its path. Register is the only entry point, and its order
 * matters: the material comes before any unit, the resources come before the problems that load
 * them, and the memento comes before the levels that share it. The static properties and the Units
 * dictionary keep the results for GameBuilder, which reads Tree, Rubble, Material, UnitProblem,
 * RaisingText and Units[name]. So Register has to run before GameBuilder.Build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The assets the game loads by path, as the project's Resources folder holds them: the unit
/// prefabs under "Units/", the UnitProblem and RaisingText prefabs, the CityResource assets, the
/// scenario Levels and the "Levels/tools_terrain" memento. Meshes and sprites are blank.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Ids of the terrain-editing tools, which saves, editor play and the scenario disable.
    /// </summary>
    private static readonly int[] TerrainToolIds = { 40, 41, 42, 43, 44, 45, 50, 51 };

    private static readonly string[] ProblemIds = { "Population", "Internet", "Phone", "Pollution", "Wind", "HighEnergy", "MediumEnergy", "LowEnergy" };

    /// <summary>
    /// Each name is registered as "CityResources/NAME", and its index here becomes its priority, so
    /// reordering this list changes every priority.
    /// </summary>
    private static readonly string[] ResourceNames =
    {
        "Population", "Happiness", "HighEnergy", "MediumEnergy", "LowEnergy", "Internet", "Phone",
        "AirPollution", "GroundPollution", "WaterPollution", "Construction"
    };

    /// <summary>
    /// Set by RegisterUnits. GameBuilder.BuildCity adds it to the props layer's tree prefabs, so it
    /// is null if Register has not run.
    /// </summary>
    public static Unit Tree { get; private set; }
    /// <summary>
    /// Set by RegisterUnits and added by GameBuilder.BuildCity to the props layer's rubble prefabs.
    /// </summary>
    public static Unit Rubble { get; private set; }
    /// <summary>
    /// Set by RegisterProblems and passed to GamePrefabs in GameBuilder.Systems.
    /// </summary>
    public static UnitProblem UnitProblem { get; private set; }
    /// <summary>
    /// Set in Register and passed to GamePrefabs in GameBuilder.Systems.
    /// </summary>
    public static RaisingText RaisingText { get; private set; }
    /// <summary>
    /// One shared material for every unit model and, through GameBuilder, every graph piece;
    /// NewUnit reads it, so it must be set first.
    /// </summary>
    public static Material Material { get; private set; }
    /// <summary>
    /// Unit prefabs keyed by the prefab name given to NewUnit; GameBuilder.Unit looks tools up
    /// here, so a tool name must match a key exactly or the lookup throws.
    /// </summary>
    public static readonly Dictionary<string, Unit> Units = new Dictionary<string, Unit>();

    public static void Register()
    {
        // Emptied first so that calling Register again rebuilds the table instead of keeping
        // entries from the earlier call.
        Units.Clear();
        // Loaded before RegisterUnits because NewUnit gives each model renderer this material.
        Material = Ui.Material("Unit");
        // For example, "HighEnergy" at index 2 gets priority 2, its own sprite and the path
        // "CityResources/HighEnergy".
        for (int i = 0; i < ResourceNames.Length; i++)
        {
            CityResource resource = ScriptableObject.CreateInstance<CityResource>();
            resource.name = ResourceNames[i];
            Ui.Set(resource, "icon", Ui.Sprite(ResourceNames[i]));
            Ui.Set(resource, "priority", i);
            Resources.Register("CityResources/" + ResourceNames[i], resource);
        }
        // Units come after the resources, and problems after both, because RegisterProblems loads
        // CityResources by path.
        RegisterUnits();
        RegisterProblems();

        // The floating-text prefab is a RaisingText with one empty label child, which it keeps as
        // its label.
        GameObject raising = Host.NewPrefab("RaisingText");
        RaisingText = raising.AddComponent<RaisingText>();
        RaisingText.label = Ui.Label(raising.transform, "Label", string.Empty);

        // One memento lists the terrain tool ids to disable. It is registered on its own path and
        // the same instance is given to every level.
        ToolMemento terrainTools = ScriptableObject.CreateInstance<ToolMemento>();
        terrainTools.disabledIds.AddRange(TerrainToolIds);
        Resources.Register("Levels/tools_terrain", terrainTools);
        RegisterLevel(terrainTools);
    }

    /// <summary>
    /// A unit prefab: a Unit with a blank model child, then its behaviours.
    /// </summary>
    private static Unit NewUnit(string name, string unitName, int price, int size, params Type[] behaviours)
    {
        // Each unit is a prefab whose first child is "Model"; the Tree setup later reaches it with
        // GetChild(0).
        GameObject go = Host.NewPrefab(name);
        GameObject model = Ui.Child(go.transform, "Model", true, false);
        // The mesh is new and empty, named after the prefab.
        model.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
        model.AddComponent<MeshRenderer>().sharedMaterial = Material;
        Unit unit = go.AddComponent<Unit>();
        unit.UnitName = unitName;
        unit.Price = price;
        unit.Thumbnail = Ui.Sprite(name);
        // Width and Depth both take the same value, so every footprint is square: size 2 is 2 by 2
        // tiles.
        Ui.Set(unit, "Width", size);
        Ui.Set(unit, "Depth", size);
        // Behaviour components are added in the order given, after Unit itself. The helpers below
        // then fetch them with GetComponent and set their values.
        foreach (Type type in behaviours)
        {
            go.AddComponent(type);
        }
        // Only units with a price get a Construction component; the free props (Tree, Rock,
        // Rubble) have price 0 and get none.
        if (price > 0)
        {
            go.AddComponent<Construction>();
        }
        // Registered as "Units/NAME" and stored in Units under the same NAME. A repeated name
        // replaces the dictionary entry.
        Resources.Register("Units/" + name, go);
        Units[name] = unit;
        return unit;
    }

    /// <summary>
    /// Sets the type and power a unit takes. GetComponent returns null when the prefab has no
    /// EnergyConsumer, and the assignment then throws, so the unit must have been built with that
    /// behaviour.
    /// </summary>
    private static void Energy(Unit unit, EnergyType type, int power)
    {
        EnergyConsumer consumer = unit.GetComponent<EnergyConsumer>();
        consumer.energyType = type;
        consumer.power = power;
    }

    private static void RegisterUnits()
    {
        // A house holds 10 people and takes 1 unit of low energy; it also has LeaveRubble.
        Unit house = NewUnit("House", "@unit_house", 100, 1, typeof(Residence), typeof(EnergyConsumer), typeof(InternetConsumer), typeof(PhoneConsumer), typeof(PollutionConsumer), typeof(LeaveRubble));
        house.GetComponent<Residence>().maxPopulation = 10;
        Energy(house, EnergyType.Low, 1);
        // Ui.Set returns the component, so this chain sets useCable and then marks internet as not
        // critical for the house.
        Ui.Set(house.GetComponent<InternetConsumer>(), "useCable", true).isCritical = false;
        house.GetComponent<PhoneConsumer>().isCritical = false;

        // A shop needs 5 population, earns a profit of 20 given as a percentage, costs 10 in
        // upkeep and takes 2 units of medium energy.
        Unit shop = NewUnit("Shop", "@unit_shop", 200, 1, typeof(Business), typeof(Profit), typeof(Maintenance), typeof(EnergyConsumer), typeof(InternetConsumer), typeof(LeaveRubble));
        shop.GetComponent<Business>().requiredPopulation = 5;
        Ui.Set(shop.GetComponent<Profit>(), "profit", 20);
        Ui.Set(shop.GetComponent<Profit>(), "profitType", ProfitType.Percentage);
        Ui.Set(shop.GetComponent<Maintenance>(), "cost", 10);
        Energy(shop, EnergyType.Medium, 2);
        Ui.Set(shop.GetComponent<InternetConsumer>(), "useCable", true).isCritical = false;

        // The factory is 2 by 2 and needs 20 population of the industry business type. Its profit
        // of 5 is set without a profitType, unlike the shop's.
        Unit factory = NewUnit("Factory", "@unit_factory", 500, 2, typeof(Business), typeof(Profit), typeof(Maintenance), typeof(PollutionSource), typeof(EnergyConsumer), typeof(UnitAnimation), typeof(LeaveRubble));
        factory.GetComponent<Business>().requiredPopulation = 20;
        factory.GetComponent<Business>().businessType = BusinessType.Industry;
        Ui.Set(factory.GetComponent<Profit>(), "profit", 5);
        Ui.Set(factory.GetComponent<Maintenance>(), "cost", 50);
        // Ground pollution up to 20 within radius 4 of the factory.
        Pollution(factory, PollutionType.Ground, 20, 4);
        Energy(factory, EnergyType.High, 5);

        Unit plant = NewUnit("PowerPlant", "@unit_power_plant", 1000, 2, typeof(EnergySource), typeof(PollutionSource), typeof(Maintenance), typeof(LeaveRubble));
        // The power plant gives 100 units of high energy and pollutes the air up to 20 within
        // radius 5.
        Source(plant, EnergyType.High, 100);
        Pollution(plant, PollutionType.Air, 20, 5);
        Ui.Set(plant.GetComponent<Maintenance>(), "cost", 100);

        // The two transformers chain the voltages: high to medium, then medium to low.
        Converter("Transformer", "@unit_transformer", EnergyType.High, EnergyType.Medium);
        Converter("SmallTransformer", "@unit_small_transformer", EnergyType.Medium, EnergyType.Low);

        // Source needs GetComponent<EnergySource> to find a component on this prefab; the wind and
        // solar units add only their own source types.
        Unit wind = NewUnit("WindTurbine", "@unit_wind_turbine", 300, 1, typeof(WindEnergySource), typeof(Maintenance), typeof(UnitAnimation));
        Source(wind, EnergyType.Low, 20);
        Ui.Set(wind.GetComponent<Maintenance>(), "cost", 5);

        Unit solar = NewUnit("SolarPlant", "@unit_solar_plant", 600, 2, typeof(SolarEnergySource), typeof(Maintenance));
        Source(solar, EnergyType.Medium, 40);
        Ui.Set(solar.GetComponent<Maintenance>(), "cost", 20);

        // The explosion prefab is made before the nuclear plant so that it can be passed in as the
        // Meltdown's explosionPrefab.
        GameObject explosion = Host.NewPrefab("MeltdownExplosion");
        MeltdownExplosion blast = explosion.AddComponent<MeltdownExplosion>();
        blast.duration = 2f;
        blast.endScale = 10f;
        // The nuclear plant is 3 by 3 and costs 5000. It gives 500 units of high energy and has
        // Meltdown, which destroys within radius 6.
        Unit nuclear = NewUnit("NuclearPlant", "@unit_nuclear_plant", 5000, 3, typeof(EnergySource), typeof(Meltdown), typeof(Maintenance), typeof(LeaveRubble));
        Source(nuclear, EnergyType.High, 500);
        Ui.Set(nuclear.GetComponent<Meltdown>(), "destroyRadius", 6);
        Ui.Set(nuclear.GetComponent<Meltdown>(), "explosionPrefab", explosion);
        Ui.Set(nuclear.GetComponent<Maintenance>(), "cost", 200);

        Unit filter = NewUnit("PollutionFilter", "@unit_pollution_filter", 300, 1, typeof(PollutionFilter), typeof(EnergyConsumer), typeof(Maintenance));
        Energy(filter, EnergyType.Low, 1);
        Ui.Set(filter.GetComponent<Maintenance>(), "cost", 20);

        Unit park = NewUnit("Park", "@unit_park", 150, 1, typeof(HappinessSource), typeof(Maintenance));
        park.GetComponent<HappinessSource>().Radius = 4;
        Ui.Set(park.GetComponent<Maintenance>(), "cost", 5);

        // The three tower names are parallel to their text keys: index i gives prefab towers[i],
        // name towerNames[i] and frequency (PhoneFrequency)i, which is 0, 1 and 2.
        string[] towers = { "PhoneTower", "PhoneTowerB", "PhoneTowerC" };
        string[] towerNames = { "@unit_phone_tower", "@unit_phone_tower_b", "@unit_phone_tower_c" };
        for (int i = 0; i < towers.Length; i++)
        {
            Unit tower = NewUnit(towers[i], towerNames[i], 400, 1, typeof(PhoneSource), typeof(EnergyConsumer), typeof(Maintenance));
            tower.GetComponent<PhoneSource>().Frequency = (PhoneFrequency)i;
            Energy(tower, EnergyType.Low, 1);
            Ui.Set(tower.GetComponent<Maintenance>(), "cost", 20);
        }

        Unit provider = NewUnit("InternetProvider", "@unit_internet_provider", 500, 1, typeof(InternetSource), typeof(EnergyConsumer), typeof(Maintenance));
        Ui.Set(Ui.Set(provider.GetComponent<InternetSource>(), "useCable", true), "useFiber", true);
        Energy(provider, EnergyType.Medium, 2);
        Ui.Set(provider.GetComponent<Maintenance>(), "cost", 30);

        Unit stop = NewUnit("BusStop", "@unit_bus_stop", 100, 1, typeof(TransportSource), typeof(Maintenance));
        Ui.Set(stop.GetComponent<Maintenance>(), "cost", 5);

        // All four services share the same build from Service and differ only in their
        // ServiceType.
        Service("School", "@unit_school", ServiceType.Education);
        Service("FireStation", "@unit_fire_station", ServiceType.FireMen);
        Service("Hospital", "@unit_hospital", ServiceType.Health);
        Service("PoliceStation", "@unit_police_station", ServiceType.Police);

        // The tree takes its unit name from a tool text key. Prop makes it auto-bulldozable and
        // free of problems.
        Tree = NewUnit("Tree", "@Tool_tree_name", 0, 1, typeof(Tree), typeof(TreeRandomizer));
        Prop(Tree);
        TreeRandomizer randomizer = Tree.GetComponent<TreeRandomizer>();
        randomizer.colors = new[] { new Color(0.2f, 0.5f, 0.2f), new Color(0.3f, 0.6f, 0.2f) };
        // This collects the renderers under the tree, which here is the Model's MeshRenderer.
        randomizer.leafRenderers = Tree.GetComponentsInChildren<Renderer>();
        // GetChild(0) is the "Model" child that NewUnit creates first.
        randomizer.root = Tree.transform.GetChild(0).gameObject;
        // Prop first sets AutoBulldozable to true, and the rock then sets it back to false, so
        // only the rock keeps it off.
        Prop(NewUnit("Rock", "@Tool_rock_name", 0, 1)).AutoBulldozable = false;
        Rubble = NewUnit("Rubble", "@word_rubble", 0, 1);
        Prop(Rubble);
    }

    /// <summary>
    /// Turns a unit into a prop: it can be auto-bulldozed and never carries problems. It returns
    /// the same unit so that calls can chain.
    /// </summary>
    private static Unit Prop(Unit unit)
    {
        unit.AutoBulldozable = true;
        Ui.Set(unit, "canHaveProblems", false);
        return unit;
    }

    /// <summary>
    /// Sets the type and power a unit gives. Like Energy, it throws if GetComponent finds no
    /// EnergySource on the prefab.
    /// </summary>
    private static void Source(Unit unit, EnergyType type, int power)
    {
        EnergySource source = unit.GetComponent<EnergySource>();
        source.energyType = type;
        source.power = power;
    }

    /// <summary>
    /// Max is the top pollution value and Radius its reach in tiles, as the factory's 20 and 4
    /// show.
    /// </summary>
    private static void Pollution(Unit unit, PollutionType type, int max, int radius)
    {
        PollutionSource source = unit.GetComponent<PollutionSource>();
        source.pollutionType = type;
        source.Max = max;
        source.Radius = radius;
    }

    /// <summary>
    /// Takes power of one voltage and gives it at the next lower one.
    /// </summary>
    private static void Converter(string name, string unitName, EnergyType from, EnergyType to)
    {
        // 50 units in at the higher voltage and 50 units out at the lower one. Energy and Source
        // fetch EnergyConsumer and EnergySource, so those components must be on the prefab once
        // EnergyConverter is added.
        Unit unit = NewUnit(name, unitName, 200, 1, typeof(EnergyConverter), typeof(Maintenance));
        Energy(unit, from, 50);
        Source(unit, to, 50);
        Ui.Set(unit.GetComponent<Maintenance>(), "cost", 10);
    }

    private static void Service(string name, string unitName, ServiceType type)
    {
        // Each service is 2 by 2, costs 800, takes 2 units of low energy and costs 40 in upkeep.
        Unit unit = NewUnit(name, unitName, 800, 2, typeof(ServiceSource), typeof(EnergyConsumer), typeof(Maintenance), typeof(LeaveRubble));
        unit.GetComponent<ServiceSource>().ServiceType = type;
        Energy(unit, EnergyType.Low, 2);
        Ui.Set(unit.GetComponent<Maintenance>(), "cost", 40);
    }

    private static void RegisterProblems()
    {
        GameObject go = Host.NewPrefab("UnitProblem");
        // The icon sits on its own child with a SpriteRenderer and an Oscilate whose amount is
        // 0.1.
        GameObject icon = Ui.Child(go.transform, "Icon", true, false);
        icon.AddComponent<SpriteRenderer>();
        icon.AddComponent<Oscilate>().amount = 0.1f;
        UnitProblem = go.AddComponent<UnitProblem>();
        for (int i = 0; i < ProblemIds.Length; i++)
        {
            string id = ProblemIds[i];
            // For example, "HighEnergy" gives the label "@problem_highenergy" and the tooltip
            // "@problem_highenergy_tip"; its priority is its index in ProblemIds.
            UnitProblem.problemTypes.Add(new UnitProblem.UnitProblemType
            {
                id = id,
                icon = Ui.Sprite(id),
                hiresIcon = Ui.Sprite(id),
                label = "@problem_" + id.ToLowerInvariant(),
                tooltip = "@problem_" + id.ToLowerInvariant() + "_tip",
                resource = Resources.Load<CityResource>("CityResources/" + id),
                priority = i
            });
        }
    }

    /// <summary>
    /// The scenarios: each its city file, the behaviours CustomLevelHelper makes (and the objectives
    /// it has no helper for) and the terrain tools switched off.
    /// </summary>
    private static void RegisterLevel(ToolMemento tools)
    {
        // Level 1 starts with 20000 money and has a population objective of 50.
        CustomLevelHelper.SetPopulationObjective(NewLevel("first", 1, 20000, tools), 50);

        // Level 2 starts with 30000 money. Its time and income objectives come from
        // CustomLevelHelper, and the business, bus and disaster objectives are added by hand
        // below, all on the same behaviours prefab.
        LevelBehaviours behaviours = NewLevel("second", 2, 30000, tools);
        GameObject go = behaviours.gameObject;
        CustomLevelHelper.SetTimeObjective(behaviours, 120);
        CustomLevelHelper.SetPositiveIncomeObjective(behaviours);
        BusinessObjective industry = go.AddComponent<BusinessObjective>();
        industry.ObjectiveId = "BusinessObjective";
        industry.ObjectiveLabel = "@business_objective";
        industry.BusinessType = BusinessType.Industry;
        // The industry objective asks for 20 workers in the industry business type, the factory's
        // type.
        industry.Workers = 20;
        BusNetworkObjective buses = go.AddComponent<BusNetworkObjective>();
        buses.ObjectiveId = "BusNetworkObjective";
        buses.ObjectiveLabel = "@bus_network_objective";
        DisasterObjective quake = go.AddComponent<DisasterObjective>();
        quake.ObjectiveId = "DisasterObjective";
        quake.ObjectiveLabel = "@disaster_objective";
        // Both quake messages share the "@level_second_quake" header and differ only in the body.
        Ui.Set(quake, "goodMessage", InformationBoxContent.MakeOnePageMessage("@level_second_quake", "@level_second_quake_good"));
        Ui.Set(quake, "badMessage", InformationBoxContent.MakeOnePageMessage("@level_second_quake", "@level_second_quake_bad"));
        // The quake uses a population trigger of 40 and at most 40 population lost.
        Ui.Set(quake, "populationTrigger", 40);
        Ui.Set(quake, "populationMaxLosses", 40);
    }

    /// <summary>
    /// A Level asset registered under "Levels/NAME", with the city file "Cities/NAME", the
    /// "@level_NAME_*" texts and a behaviours prefab holding its messages and start money.
    /// </summary>
    private static LevelBehaviours NewLevel(string name, int order, int money, ToolMemento tools)
    {
        // The prefab name capitalises the first letter: "second" becomes "SecondBehaviours". An
        // empty name would throw here.
        GameObject go = Host.NewPrefab(char.ToUpperInvariant(name[0]) + name.Substring(1) + "Behaviours");
        LevelBehaviours behaviours = go.AddComponent<LevelBehaviours>();
        CustomLevelHelper.SetStartMessage(behaviours, "@word_welcome", "@level_" + name + "_start");
        CustomLevelHelper.SetEndMessage(behaviours, "@word_congratulations", "@level_" + name + "_end");
        CustomLevelHelper.SetStartingMoney(behaviours, money);

        Level level = ScriptableObject.CreateInstance<Level>();
        level.name = name;
        level.order = order;
        // The city file is loaded by the level's own name, so a level named "first" needs
        // "Cities/first".
        level.city = Resources.Load<TextAsset>("Cities/" + name);
        level.thumbnail = Ui.Sprite(name);
        level.levelTitle = "@level_" + name + "_title";
        level.levelFlavourText = "@level_" + name + "_text";
        level.behaviours = behaviours;
        level.toolMemento = tools;
        // The level is registered with its behaviours and the shared memento, and NewLevel returns
        // the behaviours so the caller can add objectives.
        Resources.Register("Levels/" + name, level);
        return behaviours;
    }
}
