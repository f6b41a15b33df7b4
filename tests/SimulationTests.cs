/*
 * Checks the city simulation in sandboxes: time and monthly bookkeeping, power, network and
 * pollution spread, residents, businesses, traffic, meltdown, problems, saving and loading, the
 * bulldozer, bus stops and data layers. Start gives flat, treeless ground, and Grid adds a small
 * powered block on it. Units are placed directly with Add or through toolbar presses with Use
 * followed by the session's drag and click. Results are read from layers fetched by name through L
 * and units found by tile through At, after waits long enough for the simulation to update, or
 * through Until, which polls a condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

public class SimulationTests
{
    private static City C => Game.Instance.City;
    private static UnitsLayer Units => L<UnitsLayer>("Units");
    /// <summary>
    /// Current in-game date of the Time layer.
    /// </summary>
    private static DateTime Date => L<TimeLayer>("Time").GetCurrentDate();

    private static T L<T>(string name) where T : CityLayer => C.GetLayer<T>(name);

    private static Unit At(int x, int y) => Units.GetUnitAt(new TileIndex(x, y));

    private static Unit Add(string prefab, int x, int y) => Units.CreateUnit(prefab, new TileIndex(x, y), 0);

    private static bool Problem(int x, int y, string id) => At(x, y).HasProblem(id);

    /// <summary>
    /// A sandbox on flat dry ground at height 1, without trees.
    /// </summary>
    private static Session Start()
    {
        Session s = new Session().StartSandbox();
        L<TerrainLayer>("Terrain").Plane(TileRegion.SelectRectangleNoLimit(new TileIndex(0, 0), new TileIndex(C.Size - 1, C.Size - 1)), 1);
        Units.RemoveTrees();
        s.Wait(0.1f);
        return s;
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most 30 days.
    /// </summary>
    private static bool Until(Session s, Func<bool> condition)
    {
        // 600 steps of 0.05 s give 30 s of waiting, and the condition is checked once more after
        // the loop, so its final state is returned.
        for (int i = 0; i < 600 && !condition(); i++)
        {
            s.Wait(0.05f);
        }
        return condition();
    }

    private static void Use(Session s, string group, string tool)
    {
        s.Run("press Canvas/Hud/Groups/" + group);
        // A null tool presses only the group, as for Bulldoze.
        if (tool != null)
        {
            s.Run("press Canvas/Hud/Tools/" + tool);
        }
    }

    /// <summary>
    /// Power flows through touching units: plant (2,2) high, transformer (4,2) to medium, provider
    /// (5,2) and shop (4,3) next to it, small transformer (6,2) further on to low, houses (6,3) and
    /// (5,3) and phone tower (7,2) on low; the provider's cable reaches the houses and the shop.
    /// </summary>
    private static Session Grid()
    {
        Session s = Start();
        foreach (var unit in new[] { ("PowerPlant", 2, 2), ("Transformer", 4, 2), ("InternetProvider", 5, 2), ("Shop", 4, 3), ("SmallTransformer", 6, 2), ("House", 6, 3), ("House", 5, 3), ("PhoneTower", 7, 2) })
        {
            Add(unit.Item1, unit.Item2, unit.Item3);
        }
        return s;
    }

    [Fact]
    public void DaysPassAtEachSpeedAndMonthlyBehavioursActOnTheFirst()
    {
        Session s = Start();
        // Alpha1 to Alpha3 pick speeds 1 to 3, and four seconds at speed n must move the date by
        // 4n days, give or take one.
        foreach (int speed in new[] { 1, 2, 3 })
        {
            DateTime before = Date;
            s.Run("key Alpha" + speed);
            s.Wait(4);
            Assert.InRange((Date - before).TotalDays, 4 * speed - 1, 4 * speed + 1);
        }
        Add("PowerPlant", 2, 2);
        // Starting on the last day of March and waiting for the day to change makes the monthly
        // step run on 1 April.
        L<TimeLayer>("Time").SetDate(new DateTime(2015, 3, 31));
        int money = C.Money;
        while (Date.Day == 31)
        {
            s.Wait(0.05f);
        }
        // With the plant the only unit placed, its upkeep makes income -100 and comes off the
        // money once.
        Assert.Equal(-100, C.Income);
        Assert.Equal(money - 100, C.Money);
    }

    [Fact]
    public void PlantFeedsConsumersThroughConvertersAndWindAndSunSetOutput()
    {
        Session s = Grid();
        // The small transformer's power is set to 100 before it is read back.
        At(6, 2).GetComponent<EnergySource>().power = 100;
        Add("House", 20, 5);
        Unit wind = Add("WindTurbine", 20, 20);
        Unit solar = Add("SolarPlant", 25, 25);
        s.Wait(12);
        // The shop on medium power and the house on low power have no energy problem, while the
        // lone house at (20,5) lacks low power and is disabled.
        Assert.False(Problem(4, 3, "MediumEnergy"));
        Assert.False(Problem(5, 3, "LowEnergy"));
        Assert.Equal(92, At(6, 2).GetComponent<EnergySource>().PowerGenerated);
        Assert.True(Problem(20, 5, "LowEnergy"));
        Assert.True(At(20, 5).Disabled);
        // Solar output is 10 to 14 on the starting date and 30 to 34 at the end of June; wind
        // gives 5 to 8.
        Assert.InRange(solar.GetComponent<EnergySource>().PowerGenerated, 10, 14);
        Assert.InRange(wind.GetComponent<EnergySource>().PowerGenerated, 5, 8);
        // Setting wind to 0 on the turbine's tile drops its output to 0 at once, without a wait,
        // and raises a Wind problem.
        L<DataLayer>("Wind").SetValue(wind.Tile, 0);
        Assert.Equal(0, wind.GetComponent<EnergySource>().PowerGenerated);
        Assert.True(wind.HasProblem("Wind"));
        L<TimeLayer>("Time").SetDate(new DateTime(2015, 6, 30));
        s.Wait(2);
        Assert.InRange(solar.GetComponent<EnergySource>().PowerGenerated, 30, 34);
    }

    [Fact]
    public void CableAndTowerReachConsumers()
    {
        Session s = Grid();
        // A house far from the grid at (30,30) gets neither internet nor phone.
        Add("House", 30, 30);
        s.Wait(25);
        Assert.False(Problem(6, 3, "Internet"));
        Assert.False(Problem(6, 3, "Phone"));
        Assert.True(Problem(30, 30, "Internet"));
        Assert.True(Problem(30, 30, "Phone"));
        // The tower at (7,2) leaves MobileA at 1 on (7,16), 14 tiles away, and 0 on (7,17), 15
        // tiles away.
        Assert.Equal(1, L<DataLayer>("MobileA").GetValueRaw(new TileIndex(7, 16)));
        Assert.Equal(0, L<DataLayer>("MobileA").GetValueRaw(new TileIndex(7, 17)));
        Assert.Equal(97, At(5, 2).GetComponent<InternetSource>().InternetRemaining);
    }

    /// <summary>
    /// A tower of frequency B from the toolbar beside the grid's tower A: the houses both reach
    /// keep their phone, and B alone reaches (22,2), past A's circle.
    /// </summary>
    [Fact]
    public void NeighbouringTowersOfDifferentFrequenciesBothCover()
    {
        Session s = Grid();
        Add("House", 22, 2);
        // Use presses the Network group and then PhoneTowerB, and the click places the tower at
        // (8,2) beside tower A at (7,2).
        Use(s, "Network", "PhoneTowerB");
        s.Run("click 8 2");
        s.Wait(25);
        Assert.Equal("PhoneTowerB", At(8, 2).PrefabName);
        Assert.False(Problem(5, 3, "Phone"));
        Assert.False(Problem(6, 3, "Phone"));
        Assert.False(Problem(22, 2, "Phone"));
    }

    [Fact]
    public void PollutionSpreadsFiltersCutItAndHeavyPollutionIsAProblem()
    {
        Session s = Start();
        Add("PowerPlant", 2, 2);
        Add("Transformer", 4, 2);
        Add("SmallTransformer", 4, 3);
        // A maxPollution of 5 makes the air near the plant a problem for the house at (4,4).
        Add("House", 4, 4).GetComponent<PollutionConsumer>().maxPollution = 5;
        s.Wait(25);
        DataLayer air = L<DataLayer>("AirPollution");
        // Air pollution along row 2 falls from 20 at the plant to 12 at x 4 and 0 at x 7.
        Assert.Equal(new[] { 20, 12, 0 }, new[] { 2, 4, 7 }.Select(x => air.GetValueRaw(new TileIndex(x, 2))));
        Assert.True(Problem(4, 4, "Pollution"));
        // A filter at (3,4) brings the plant tile from 20 to 10, and the house's problem goes
        // away.
        Add("PollutionFilter", 3, 4);
        s.Wait(30);
        Assert.Equal(10, air.GetValueRaw(new TileIndex(2, 2)));
        Assert.False(Problem(4, 4, "Pollution"));
    }

    [Fact]
    public void ResidentsGrowWithHappinessAndShrinkWithProblems()
    {
        Session s = Grid();
        // A park at (15,15) sets happiness to 55 on its tile, 50 two tiles east and 45 four tiles
        // east.
        Add("Park", 15, 15);
        s.Wait(40);
        DataLayer happiness = L<DataLayer>("Happiness");
        Assert.Equal(new[] { 55, 50, 45 }, new[] { 15, 17, 19 }.Select(x => happiness.GetValueRaw(new TileIndex(x, 15))));
        Residence home = At(6, 3).GetComponent<Residence>();
        Assert.InRange(home.Population, 2, 6);
        // City.Population is recounted, so Until waits for it to equal the sum over the
        // residences.
        Assert.True(Until(s, () => C.Population == Units.GetUnitsWithTrait<Residence>().Sum(r => r.Population)));
        int grown = home.Population;
        Use(s, "Bulldoze", null);
        // Bulldozing the small transformer at (6,2) leaves the home with fewer people 25 s later.
        s.Run("drag 6 2 6 2");
        s.Wait(25);
        Assert.True(home.Population < grown);
        Assert.True(Until(s, () => C.Population == Units.GetUnitsWithTrait<Residence>().Sum(r => r.Population)));
    }

    [Fact]
    public void BusinessesHireAndTheMonthBooksUpkeepAndProfit()
    {
        Session s = Grid();
        s.Wait(40);
        Assert.True(At(4, 3).GetComponent<Business>().Population > 0);
        Assert.False(Problem(4, 3, "Population"));
        // Setting April 30 and waiting for the day to change books the month on 1 May.
        L<TimeLayer>("Time").SetDate(new DateTime(2015, 4, 30));
        int money = C.Money;
        while (Date.Day == 30)
        {
            s.Wait(0.05f);
        }
        var all = Units.units;
        // Profits minus upkeep over all units; a missing component tests false through
        // UnityEngine.Object's bool conversion and adds 0.
        int expected = all.Sum(u => u.GetComponent<Profit>() ? u.GetComponent<Profit>().Value : 0) - all.Sum(u => u.GetComponent<Maintenance>() ? u.GetComponent<Maintenance>().Value : 0);
        Assert.Equal(expected, C.Income);
        Assert.Equal(money + expected, C.Money);
    }

    [Fact]
    public void CarsFollowThePopulationOnlyOnRoads()
    {
        Session s = Grid();
        // One person per car, so even a small population sends cars.
        L<GlobalsLayer>("Globals").GetComponent<TrafficSimulator>().peoplePerCar = 1;
        AgentLayer traffic = L<AgentLayer>("Traffic");
        s.Wait(25);
        Assert.True(C.Population > 0);
        // Without a road there are no cars, although people live in the city.
        Assert.Equal(0, traffic.transform.childCount);
        Use(s, "Roads", "Road");
        s.Run("drag 0 10 20 10");
        s.Wait(12);
        Assert.True(traffic.transform.childCount > 0);
        Transform car = traffic.transform.GetChild(0);
        Vector3 before = car.position;
        s.Wait(0.5f);
        Assert.NotEqual(before, car.position);
        // The car keeps to the road: its z is 10.5 for the road drawn along y 10.
        Assert.Equal(10.5f, car.position.z, 3);
    }

    [Fact]
    public void MeltdownClearsItsRadiusAndLeavesRubble()
    {
        Session s = Start();
        Unit plant = Add("NuclearPlant", 10, 10);
        Add("House", 14, 10);
        Add("House", 20, 10);
        Use(s, "Roads", "Road");
        s.Run("drag 10 14 10 18");
        // Ui.Set switches the plant's doMeltdown field on, so the meltdown is triggered directly.
        Ui.Set(plant.GetComponent<Meltdown>(), "doMeltdown", true);
        s.Wait(15);
        // The house four tiles away and the tile at (11,11) become rubble, while the house ten
        // tiles away stands; the road loses (10,14) but keeps (10,17).
        Assert.Equal("Rubble", At(14, 10).PrefabName);
        Assert.Equal("Rubble", At(11, 11).PrefabName);
        Assert.Equal("House", At(20, 10).PrefabName);
        GraphLayer roads = L<GraphLayer>("Roads");
        Assert.False(roads.HasPrefab(new TileIndex(10, 14)));
        Assert.True(roads.HasPrefab(new TileIndex(10, 17)));
    }

    [Fact]
    public void ProblemsSwitchDisableAndCycleTheirIcons()
    {
        Session s = Start();
        Unit shop = Add("Shop", 5, 3);
        // A shop alone has both the MediumEnergy and the Population problem and is disabled.
        s.Wait(12);
        Assert.True(shop.HasProblem("MediumEnergy") && shop.HasProblem("Population"));
        Assert.True(shop.Disabled);
        SpriteRenderer icon = shop.Problems.GetComponentInChildren<SpriteRenderer>();
        var shown = new HashSet<string>();
        // Sampling the icon every 2 s, three times, must catch both problem sprites by name, so
        // the icon cycles between them.
        for (int i = 0; i < 3; i++)
        {
            s.Wait(2);
            shown.Add(icon.sprite.name);
        }
        Assert.Equal(new[] { "MediumEnergy", "Population" }, shown.OrderBy(n => n));
        Add("PowerPlant", 2, 2);
        Add("Transformer", 4, 2);
        Add("InternetProvider", 5, 2);
        // With power the MediumEnergy problem clears, yet the shop is still disabled.
        s.Wait(12);
        Assert.False(shop.HasProblem("MediumEnergy"));
        Assert.True(shop.Disabled);
        // An unknown problem id is not recorded, so HasProblem stays false.
        shop.AddProblem("Unknown");
        Assert.False(shop.HasProblem("Unknown"));
    }

    [Fact]
    public void SavedCityLoadsBack()
    {
        Session s = Grid();
        Use(s, "Roads", "Road");
        s.Run("drag 0 10 8 10");
        // One raised tile makes the terrain worth comparing after the load.
        L<TerrainLayer>("Terrain").Plane(new TileIndex(20, 20), 3);
        s.Wait(20);
        C.AddFlag("Saved");
        C.IsPublic = true;
        string data = C.Save();
        // Cloned so the comparison uses the heights as they were at save time.
        int[,] heights = (int[,])L<TerrainLayer>("Terrain").vertexHeights.Clone();
        // Units are compared as prefab name plus tile, sorted, with trees left out.
        string[] units = Units.units.Where(u => u.PrefabName != "Tree").Select(u => u.PrefabName + u.Tile).OrderBy(n => n).ToArray();
        int people = At(6, 3).GetComponent<Residence>().Population;
        DateTime date = Date;
        int money = C.Money;
        Game old = Game.Instance;
        Game.Play(GameSetup.ForCity(data));
        // Up to 200 × 0.05 s = 10 s are allowed for a new, playing Game to replace the old one.
        for (int i = 0; i < 200 && (Game.InstanceWithoutCreate == null || Game.InstanceWithoutCreate == old || !Game.InstanceWithoutCreate.IsPlaying); i++)
        {
            s.Wait(0.05f);
        }
        Assert.Equal(heights, L<TerrainLayer>("Terrain").vertexHeights);
        Assert.Equal(units, Units.units.Where(u => u.PrefabName != "Tree").Select(u => u.PrefabName + u.Tile).OrderBy(n => n));
        // Population may drift by one while the load settles, and the date by up to three days.
        Assert.InRange(At(6, 3).Resources.GetBin("Population").Value, people - 1, people + 1);
        Assert.True(L<GraphLayer>("Roads").HasPrefab(new TileIndex(4, 10)));
        Assert.InRange((Date - date).TotalDays, 0, 3);
        Assert.True(C.HasFlag("Saved") && C.IsPublic);
        // The loaded title is Test, and the money matches exactly.
        Assert.Equal("Test", C.Title);
        Assert.Equal(money, C.Money);

        // A save without its heights and with one broken unit loads new ground and the other units.
        var damaged = (Dictionary<string, object>)Json.Deserialize(data);
        ((Dictionary<string, object>)damaged["Terrain"]).Remove("Heights");
        // The save's unit list; its first entry loses X below.
        var saved = (List<object>)((Dictionary<string, object>)damaged["Units"])["Units"];
        ((Dictionary<string, object>)saved[0]).Remove("X");
        old = Game.Instance;
        Game.Play(GameSetup.ForCity(Json.Serialize(damaged)));
        for (int i = 0; i < 200 && (Game.InstanceWithoutCreate == null || Game.InstanceWithoutCreate == old || !Game.InstanceWithoutCreate.IsPlaying); i++)
        {
            s.Wait(0.05f);
        }
        // Without saved heights the terrain is built anew with C.Size + 1 vertices per side.
        Assert.Equal(C.Size + 1, L<TerrainLayer>("Terrain").vertexHeights.GetLength(0));
        // Every saved unit except the broken one is loaded.
        Assert.Equal(saved.Count - 1, Units.units.Count);
    }

    [Fact]
    public void BulldozerTakesTheTopLayerFirstAndWildcardIgnoresAll()
    {
        Session s = Start();
        Use(s, "Roads", "Road");
        s.Run("drag 3 5 8 5");
        Use(s, "Energy", "PowerLineHigh");
        s.Run("drag 3 5 8 5");
        var tile = new TileIndex(4, 5);
        // IsOccupied with null counts any layer, and a list names layers to ignore. Ignoring only
        // Roads still finds the power line, while ignoring both layers or using the * entry leaves
        // the tile free.
        Assert.True(C.IsOccupied(tile, null) && C.IsOccupied(tile, new[] { "Roads" }));
        Assert.False(C.IsOccupied(tile, new[] { "* " }) || C.IsOccupied(tile, new[] { "Roads", "HighEnergy" }));
        Use(s, "Bulldoze", null);
        // Each bulldozer drag takes the top layer on a tile first: the road, then on the second
        // pass the power line.
        s.Run("drag 3 5 5 5");
        Assert.False(L<GraphLayer>("Roads").HasPrefab(tile));
        Assert.True(L<GraphLayer>("HighEnergy").HasPrefab(tile));
        s.Run("drag 3 5 5 5");
        Assert.False(L<GraphLayer>("HighEnergy").HasPrefab(tile));
        // (6,5) lies outside the dragged span, so its road stays.
        Assert.True(L<GraphLayer>("Roads").HasPrefab(new TileIndex(6, 5)));
    }

    [Fact]
    public void BusStopsGoOnStraightRoadsAndRateTheirReach()
    {
        Session s = Start();
        Use(s, "Roads", "Road");
        s.Run("drag 0 12 6 12");
        s.Run("drag 6 12 6 16");
        Use(s, "Roads", "BusStop");
        // Stops at (3,12) on the east–west road and (6,14) on the north–south road get rotations 1
        // and 0, and the corner at (6,12) takes no stop.
        s.Run("click 3 12");
        s.Run("click 6 12");
        s.Run("click 6 14");
        Assert.Equal(1, At(3, 12).UnitRotation);
        Assert.Null(At(6, 12));
        Assert.Equal(0, At(6, 14).UnitRotation);
        // Two linked stops give quality 1; bulldozing (6,13) splits the road between them, and
        // quality drops to 0.
        Assert.Equal(1f, At(3, 12).GetComponent<TransportSource>().Quality);
        Use(s, "Bulldoze", null);
        s.Run("drag 6 13 6 13");
        Assert.Equal(0f, At(3, 12).GetComponent<TransportSource>().Quality);
    }

    [Fact]
    public void DataValuesFallOffAndStayInRange()
    {
        Session s = Start();
        DataLayer soil = L<DataLayer>("Soil");
        int changes = 0;
        soil.OnChanged += () => changes++;
        // Values along row 10 fall with distance from (10,10): 85 at 0 tiles, 81 at 2, 77 at 4 and
        // 75 at 5.
        soil.DisplaceValueWithFallout(new TileIndex(10, 10), 4, 10, 2);
        Assert.Equal(new[] { 85, 81, 77, 75 }, new[] { 10, 12, 14, 15 }.Select(x => soil.GetValueRaw(new TileIndex(x, 10))));
        // The tile (-1,0), off the map, does not stop the call, and +500 pins (10,10) at the top
        // of the range, relative value 1.
        soil.DisplaceValues(new[] { new TileIndex(10, 10), new TileIndex(-1, 0) }, 500);
        // Negative values clamp to 0, so GetMin over both tiles is 0.
        soil.SetValue(new TileIndex(0, 0), -5);
        soil.SetValue(new TileIndex(0, 0), -6);
        Assert.Equal(1f, soil.GetValueRelative(new TileIndex(10, 10)));
        Assert.Equal(0, soil.GetMin(new[] { new TileIndex(0, 0), new TileIndex(10, 10) }));
        // Four writes raise OnChanged three times.
        Assert.Equal(3, changes);
    }
}
