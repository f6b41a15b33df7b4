/*
 * Plays scenario levels, the level editor and single objectives through Session commands and
 * direct calls on the running city. The tests check whether each objective clears and which
 * messages and save data result. Play opens a level from the Scenarios menu, Add attaches an
 * objective under the city and starts it, People builds houses with set populations, and BuildTown
 * clicks a whole town into place with the toolbar. C, Units and Build all read Game.Instance, so
 * they are used only once a session has a game running.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScenarioTests
{
    /// <summary>
    /// Path prefix of the level-behaviours panel; Common extends it to the fields of the first
    /// cloned rule in that panel's content.
    /// </summary>
    private const string Rules = "Canvas/LevelBehaviours/Panel/";
    private const string Common = Rules + "Rules/Content/Rule(Clone)/Fields/";

    private static City C => Game.Instance.City;

    private static UnitsLayer Units => C.GetLayer<UnitsLayer>("Units");

    /// <summary>
    /// Places a prefab at a tile with rotation 0 directly through the units layer rather than the
    /// toolbar.
    /// </summary>
    private static Unit Build(string prefab, int x, int y) => Units.CreateUnit(prefab, new TileIndex(x, y), 0);

    /// <summary>
    /// Starts on the main menu, picks a difficulty and then a level, and waits three seconds for
    /// the level to load; the level defaults to first.
    /// </summary>
    private static Session Play(string difficulty, string level = "first")
    {
        Session s = new Session();
        s.Run("press Canvas/Main/Scenarios");
        s.Run("press Canvas/Scenarios/Difficulty/" + difficulty);
        s.Run("press Canvas/Scenarios/Levels/" + level);
        s.Wait(3);
        return s;
    }

    /// <summary>
    /// An objective placed under the city and started, as Game starts a level's behaviours.
    /// </summary>
    private static T Add<T>(Action<T> set) where T : Objective
    {
        GameObject go = new GameObject(typeof(T).Name);
        // Passing false keeps the local transform as created, so the new object sits at the city's
        // origin.
        go.transform.SetParent(C.transform, false);
        T objective = go.AddComponent<T>();
        set(objective);
        // This runs after set, so the objective starts with the test's values.
        objective.RunOnBehaviourStart(false);
        return objective;
    }

    /// <summary>
    /// Houses with their people; the count reaches City.Population at the next recount.
    /// </summary>
    private static void People(Session s, int houses, int each)
    {
        // Houses go on row 1 at odd x, two tiles apart; for 8 houses that is x = 1, 3, …, 15.
        Residence[] homes = Enumerable.Range(0, houses).Select(i => Build("House", 2 * i + 1, 1).GetComponent<Residence>()).ToArray();
        // One short wait lets the new houses run a frame before their population is overwritten.
        s.Wait(0.1f);
        foreach (Residence home in homes)
        {
            home.Population = each;
        }
    }

    [Fact]
    public void PlayAScenarioToItsEnd()
    {
        Session s = Play("Easy");
        string shown = s.Run("show");
        Assert.Contains("Canvas/Message/Body: Grow the valley to 50 people. You get extra money.", shown);
        // An objective line shows [ ] until it is met, with the current count in brackets.
        Assert.Contains("Canvas/Hud/Objectives/PopulationObjective: [ ] Reach a population of 50 (0 now)", shown);
        s.Run("press Canvas/Message/Next");
        // This is the Easy start money; the Hard test expects 20000 for the same level.
        Assert.Equal(40000, C.Money);

        // Eight houses of 10 people make 80, over the target of 50, and 15 seconds let the recount
        // and the objective catch up.
        People(s, 8, 10);
        s.Wait(15);
        shown = s.Run("show");
        Assert.Contains("Canvas/Message/Header: Congratulations!", shown);
        Assert.Contains("PopulationObjective: [x]", shown);
        // Clearing the level stores Cleared_first = 1 in PlayerPrefs, and the Scenarios menu later
        // shows a Cleared mark for it.
        Assert.Equal(1, PlayerPrefs.GetInt("Cleared_first"));
        // The won city is saved now, before leaving, so it can be loaded again after the trip
        // through the menu.
        string save = SaveData.CreateFromLevel("first", null, "Won", GameDifficulty.Easy, C.Save()).Serialize();
        s.Run("press Canvas/Message/Next");
        s.Run("press Canvas/EndMenu/Menu");
        s.Wait(3);
        s.Run("press Canvas/Main/Scenarios");
        Assert.Contains("Canvas/Scenarios/Levels/first/Cleared", s.Run("show"));

        // Loading the won save keeps the objective met and shows no message, even after twenty
        // seconds.
        Game.Play(GameSetup.ForSaveData(SaveData.LoadFromJson(save)));
        s.Wait(20);
        shown = s.Run("show");
        Assert.Contains("PopulationObjective: [x]", shown);
        Assert.DoesNotContain("Canvas/Message", shown);
    }

    /// <summary>
    /// The town of Shaky Ground, built with the player's tools: a road with two stops, a power
    /// plant feeding a factory and a transformer, shops on the transformer's medium power (a line
    /// tile joins the second group), houses around a wind turbine. Run again after the quake, it
    /// rebuilds what fell.
    /// </summary>
    private static void BuildTown(Session s)
    {
        // Each group is pressed before its tools, and a drag with equal ends places a single tile.
        foreach (string command in new[]
        {
            "press Canvas/Hud/Groups/Roads", "press Canvas/Hud/Tools/Road", "drag 24 0 31 0",
            "press Canvas/Hud/Tools/BusStop", "click 26 0", "click 30 0",
            "press Canvas/Hud/Groups/Energy", "press Canvas/Hud/Tools/PowerPlant", "click 22 2",
            "press Canvas/Hud/Tools/Transformer", "click 24 3", "press Canvas/Hud/Tools/WindTurbine", "click 26 3",
            "press Canvas/Hud/Tools/PowerLineMedium", "drag 25 4 25 4",
            "press Canvas/Hud/Groups/Zones", "press Canvas/Hud/Tools/Factory", "click 22 4",
        })
        {
            s.Run(command);
        }
        s.Run("press Canvas/Hud/Tools/House");
        // Houses fill rows 1 and 2 from x 26 and row 3 from x 27, leaving (26,3) to the wind
        // turbine: 6 + 6 + 5 = 17 houses.
        for (int y = 1; y <= 3; y++)
        {
            for (int x = y < 3 ? 26 : 27; x < 32; x++)
            {
                s.Run("click " + x + " " + y);
            }
        }
        s.Run("press Canvas/Hud/Tools/Shop");
        // Four shops in column 24 on rows 4 to 7, below the transformer at (24,3).
        for (int y = 4; y <= 7; y++)
        {
            s.Run("click 24 " + y);
        }
        // Eighteen more shops fill x 26 to 31 on rows 4 to 6.
        for (int y = 4; y <= 6; y++)
        {
            for (int x = 26; x < 32; x++)
            {
                s.Run("click " + x + " " + y);
            }
        }
    }

    [Fact]
    public void ShakyGroundMeetsEveryObjectiveAndIsCleared()
    {
        // The second level, on Easy.
        Session s = Play("Easy", "second");
        string shown = s.Run("show");
        Assert.Contains("Canvas/Message/Body: Employ 20 people in a factory", shown);
        // Every objective starts unmet except income, which already shows [x] before anything is
        // built.
        foreach (string objective in new[] { "TimeObjective: [ ] Survive 120 days", "PositiveIncomeObjective: [x] Earn more than you spend", "BusinessObjective: [ ] Employ 20 people in industry (0 now)", "BusNetworkObjective: [ ] Link every bus stop", "DisasterObjective: [ ] Come through an earthquake losing fewer than 40 people" })
        {
            Assert.Contains("Canvas/Hud/Objectives/" + objective, shown);
        }
        s.Run("press Canvas/Message/Next");
        // Flat ground at height 3 (wind for the turbine, happiness for the houses) without trees,
        // so that the town stands where the tools put it whatever terrain was generated.
        C.GetLayer<TerrainLayer>("Terrain").Plane(TileRegion.SelectRectangleNoLimit(new TileIndex(0, 0), new TileIndex(C.Size - 1, C.Size - 1)), 3);
        Units.RemoveTrees();
        BuildTown(s);
        // Alpha3 selects speed 3.
        s.Run("key Alpha3");
        // The town has up to 60 seconds to reach 40 people, and no message may appear before then,
        // so the earthquake message cannot come earlier.
        for (int i = 0; i < 60 && C.Population < 40; i++)
        {
            Assert.False(Game.Instance.Gui.IsShowingMessage);
            s.Wait(1);
        }
        // Then up to 10 more seconds are allowed for the earthquake message.
        for (int i = 0; i < 10 && !Game.Instance.Gui.IsShowingMessage; i++)
        {
            s.Wait(1);
        }
        Assert.Contains("Canvas/Message/Body: The town came through the earthquake. Rebuild what fell.", s.Run("show"));
        s.Run("press Canvas/Message/Next");
        // Rebuilding refills the tiles the quake emptied, and up to 100 seconds are allowed for
        // the final message.
        BuildTown(s);
        for (int i = 0; i < 100 && !Game.Instance.Gui.IsShowingMessage; i++)
        {
            s.Wait(1);
        }
        Assert.Contains("Canvas/Message/Body: The town stands firm and pays its way!", s.Run("show"));
        // Meeting every objective clears the level and stores Cleared_second.
        Assert.Equal(1, PlayerPrefs.GetInt("Cleared_second"));
        s.Run("press Canvas/Message/Next");
        s.Run("press Canvas/EndMenu/Menu");
        s.Wait(3);
        s.Run("press Canvas/Main/Scenarios");
        Assert.Contains("Canvas/Scenarios/Levels/second/Cleared", s.Run("show"));
    }

    [Fact]
    public void HardScenarioKeepsTheLevelMoney()
    {
        // Hard keeps the level's own money, 20000, against 40000 on Easy.
        Session s = Play("Hard");
        Assert.Contains("Canvas/Message/Body: Grow the valley to 50 people with little money.", s.Run("show"));
        Assert.Equal(20000, C.Money);
    }

    [Fact]
    public void EditorLevelRulesAreEditedAndSaved()
    {
        Session s = new Session();
        s.Run("press Canvas/Main/Editor");
        s.Wait(2);
        // The editor runs with GameSetupType.Editor and unlimited money.
        Assert.Equal(GameSetupType.Editor, Game.Instance.Setup.SetupType);
        Assert.True(Game.Instance.Setup.IsUnlimitedMoney);
        Build("House", 5, 5);
        s.Wait(0.1f);
        // A house built in the editor is not counted among the residences.
        Assert.Empty(Units.GetUnitsWithTrait<Residence>());
        s.Run("press Canvas/Rules");
        string shown = s.Run("show");
        // The Rules panel lists the common level fields; the text field shows Robin and the int
        // field 50000.
        foreach (string field in new[] { "BoolField(Clone)/Label: Public", "TextField(Clone)/Input: Robin", "TextArea(Clone)/Label: Description", "IntField(Clone)/Input: 50000", "TextArea(Clone)#2/Label: Welcome text", "TextArea(Clone)#3/Label: Congratulations text" })
        {
            Assert.Contains(Common + field, shown);
        }
        // Editing the text field renames the level at once, as the HUD title shows, and the toggle
        // sets City.IsPublic.
        s.Run("type " + Common + "TextField(Clone)/Input Harbour");
        s.Run("press " + Common + "BoolField(Clone)/Toggle");
        Assert.Contains("Canvas/Hud/Title: Harbour", s.Run("show"));
        Assert.True(C.IsPublic);

        // Each decorator rule can be added once, and its button then leaves the NewRules list.
        foreach (string rule in new[] { "DecoratorMoneyObjective", "DecoratorEnergyObjective", "DecoratorPopulationObjective" })
        {
            s.Run("press " + Rules + "NewRules/" + rule);
        }
        Assert.DoesNotContain("NewRules/DecoratorMoneyObjective", s.Run("show"));
        // The first child of Content holds the common fields, so sections 1 to 3 are the three
        // added rules in the order they were pressed.
        Transform[] sections = Session.Find(Rules + "Rules/Content").transform.Cast<Transform>().ToArray();
        InputField value = sections[1].GetComponentInChildren<InputField>();
        value.text = "1234";
        // Setting text does not raise onEndEdit on a Unity InputField, so the test raises it to
        // commit the value.
        value.onEndEdit.Invoke("1234");
        sections[2].GetComponentInChildren<Slider>().value = 40;
        // Remove deletes the population rule from the city and puts its button back in NewRules.
        sections[3].GetComponentsInChildren<Button>().Single(b => b.name == "Remove").onClick.Invoke();
        s.Wait(0.1f);
        Assert.Null(C.GetComponentInChildren<DecoratorPopulationObjective>());
        Assert.Contains("NewRules/DecoratorPopulationObjective", s.Run("show"));

        s.Run("press Canvas/LevelBehaviours/Save");
        // Single asserts that Save wrote exactly one custom level.
        string file = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "CustomLevels")).Single();
        // Loading that file into the editor brings back the title and the two kept rules with
        // their values, and not the removed rule.
        Game.Play(GameSetup.ForEditorLoad(SaveData.LoadFromFile(file), string.Empty));
        s.Wait(3);
        Assert.Equal("Harbour", C.Title);
        Assert.Equal(1234, C.GetComponentInChildren<DecoratorMoneyObjective>().Value);
        Assert.Equal(40, C.GetComponentInChildren<DecoratorEnergyObjective>().Target);
        Assert.Null(C.GetComponentInChildren<DecoratorPopulationObjective>());
    }

    [Fact]
    public void MoneyIncomePopulationAndServiceObjectivesFollowTheCity()
    {
        // A sandbox started with 1000 money; the objectives are added directly rather than through
        // a level.
        Session s = new Session().StartSandbox(budget: 1000);
        MoneyObjective money = Add<MoneyObjective>(o => o.Value = 5000);
        // UseIncome makes this objective judge the city's income instead of its money.
        MoneyObjective income = Add<MoneyObjective>(o => o.UseIncome = true);
        PopulationObjective population = Add<PopulationObjective>(o => o.Population = 20);
        // ObjectiveLabel supplies the pattern that Text is built from below.
        ServiceObjective schools = Add<ServiceObjective>(o => { o.Count = 2; o.ObjectiveLabel = "@education_objective"; });
        s.Wait(0.1f);
        Assert.False(money.IsCleared || population.IsCleared || schools.IsCleared);

        // Money of 6000 meets the 5000 target and income of -5 does not. Three houses of 10 people
        // make 30, which meets 20. One school plus a fire station leaves the school count at 1 of
        // 2.
        C.Money = 6000;
        C.Income = -5;
        People(s, 3, 10);
        Build("School", 10, 10);
        Build("FireStation", 14, 10);
        s.Wait(15);
        Assert.True(money.IsCleared && population.IsCleared);
        Assert.False(income.IsCleared || schools.IsCleared);
        Assert.Equal("Build 2 schools (1 built)", schools.Text);

        // Objectives are judged again. Money dropping to 4999 unmeets its objective, income of 0
        // now counts as met, and a second school completes the count.
        C.Money = 4999;
        C.Income = 0;
        Build("School", 10, 14);
        s.Wait(8);
        Assert.False(money.IsCleared);
        Assert.True(income.IsCleared && schools.IsCleared);
    }

    [Fact]
    public void TimeObjectiveCountsTheDaysLeft()
    {
        Session s = new Session().StartSandbox();
        // Just over two days pass in 2.5 s, leaving 1 of 3; one more second clears the objective
        // and the time layer's remainingDays reaches 0.
        TimeObjective time = Add<TimeObjective>(o => { o.Days = 3; o.ObjectiveLabel = "@time_objective"; });
        s.Wait(2.5f);
        Assert.False(time.IsCleared);
        Assert.Equal("Survive 3 days (1 left)", time.Text);
        s.Wait(1);
        Assert.True(time.IsCleared);
        Assert.Equal(0, C.GetLayer<TimeLayer>("Time").remainingDays);
    }

    [Fact]
    public void BusinessWorkersAndBusNetworkQuality()
    {
        Session s = new Session().StartSandbox();
        TerrainLayer terrain = C.GetLayer<TerrainLayer>("Terrain");
        // Each tile is levelled one at a time to height 1, so the whole map is flat.
        for (int x = 0; x < C.Size; x++)
        {
            for (int y = 0; y < C.Size; y++)
            {
                terrain.Plane(new TileIndex(x, y), 1);
            }
        }
        // The first objective needs 10 workers in the default business type, which the two shops
        // can reach. The second needs 1 office worker, but no office is built. Bus network quality
        // must reach 1.
        BusinessObjective shops = Add<BusinessObjective>(o => o.Workers = 10);
        BusinessObjective offices = Add<BusinessObjective>(o => { o.Workers = 1; o.BusinessType = BusinessType.Office; });
        BusNetworkObjective buses = Add<BusNetworkObjective>(o => o.MinQuality = 1);
        People(s, 3, 10);
        Build("Shop", 20, 20);
        Build("Shop", 22, 20);
        s.Run("press Canvas/Hud/Groups/Roads");
        s.Run("press Canvas/Hud/Tools/Road");
        s.Run("drag 2 8 10 8");
        s.Run("drag 2 12 10 12");
        s.Run("press Canvas/Hud/Tools/BusStop");
        // A single stop does not meet the bus objective.
        s.Run("click 3 8");
        s.Wait(22);
        Assert.True(shops.IsCleared);
        Assert.False(offices.IsCleared || buses.IsCleared);

        // A second stop on the same road at y 8 meets quality 1.
        s.Run("click 9 8");
        s.Wait(8);
        Assert.True(buses.IsCleared);
        // A third stop on the separate road at y 12, not joined to y 8, brings the network below
        // quality 1 again.
        s.Run("click 5 12");
        s.Wait(8);
        Assert.False(buses.IsCleared);
    }

    [Fact]
    public void CoverageCountsTheUnitsWithoutTheProblems()
    {
        Session s = new Session().StartSandbox();
        // GameBehaviourDefaultInitialize gives each decorator its default settings; the last
        // objective counts units with the Tree trait and checks no problems.
        CoverageObjective[] coverage = new CoverageObjective[]
        {
            Add<DecoratorEnergyObjective>(o => o.GameBehaviourDefaultInitialize()),
            Add<DecoratorInternetObjective>(o => o.GameBehaviourDefaultInitialize()),
            Add<DecoratorPhoneObjective>(o => o.GameBehaviourDefaultInitialize()),
            Add<DecoratorPollutionObjective>(o => o.GameBehaviourDefaultInitialize()),
            Add<CoverageObjective>(o => { o.Traits = new[] { "Tree" }; o.Problems = new string[0]; }),
        };
        // All five stay unmet at 20 s and are all met by 22 s.
        s.Wait(20);
        Assert.All(coverage, o => Assert.False(o.IsCleared));
        s.Wait(2);
        Assert.All(coverage, o => Assert.True(o.IsCleared));

        // Two houses fail the energy, internet and phone coverage, while pollution and tree
        // coverage stay met; energy reads 0% of the buildings.
        People(s, 2, 5);
        s.Wait(7);
        Assert.Equal(new[] { false, false, false, true, true }, coverage.Select(o => o.IsCleared));
        Assert.Equal("Power 100% of the buildings (0% now)", coverage[0].Text);
    }

    [Fact]
    public void DisasterStrikesAtThePopulationTriggerAndIsMetWhenLossesStayUnderTheLimit()
    {
        Session s = new Session().StartSandbox();
        DisasterObjective disaster = Add<DisasterObjective>(o =>
        {
            // ObjectiveId becomes the flag the city carries once the objective clears.
            o.ObjectiveId = "Disaster";
            // Ui.Set writes the named fields: the disaster waits for 20 people, and the good
            // message is a single page headed Congratulations.
            Ui.Set(o, "populationTrigger", 20);
            Ui.Set(o, "goodMessage", InformationBoxContent.MakeOnePageMessage("@word_congratulations", string.Empty));
        });
        // Ten people stay under the trigger, so no message comes in 40 s.
        People(s, 1, 10);
        s.Wait(40);
        Assert.DoesNotContain("Canvas/Message", s.Run("show"));

        // Two more houses make 30 people, and the disaster ends with the good message.
        People(s, 2, 10);
        s.Wait(40);
        Assert.Contains("Canvas/Message/Header: Congratulations!", s.Run("show"));
        // The objective clears only when that message is dismissed.
        Assert.False(disaster.IsCleared);
        s.Run("press Canvas/Message/Next");
        Assert.True(disaster.IsCleared);
        Assert.True(C.HasFlag("Disaster"));
    }
}
