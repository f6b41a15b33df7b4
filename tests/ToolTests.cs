/*
 * Tests the sandbox game's tools, views and menus by driving a running game through a Session.
 * Each test starts a flat sandbox, presses HUD buttons to pick a tool group and tool, and then
 * sends pointer and key commands. It then checks city layers, units, money and the text that
 * "show" returns. The helper properties look up the current game on every use, so they follow
 * whichever game is running, including one started partway through a test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
    /// <summary>
    /// Reads Game.Instance on each access, so after a test calls Game.Play again the helpers reach
    /// the new game rather than the old one.
    /// </summary>
    private static Game G => Game.Instance;
    private static City C => G.City;
    private static TerrainLayer T => L<TerrainLayer>("Terrain");

    private static TL L<TL>(string name) where TL : CityLayer => C.GetLayer<TL>(name);

    private static string Loc(string key) => StringTable.Instance.Localize(key);

    /// <summary>
    /// Returns null where no unit stands, and the tests use that null as "nothing was placed".
    /// </summary>
    private static Unit At(int x, int y) => L<UnitsLayer>("Units").GetUnitAt(new TileIndex(x, y));

    private static bool Has(string layer, int x, int y) => L<CityLayer>(layer).IsOccupied(new TileIndex(x, y));

    /// <summary>
    /// A sandbox on flat dry ground at height 1.
    /// </summary>
    private static Session Start()
    {
        Session s = new Session().StartSandbox();
        // Sets every tile to height 1 so that placement is never refused as steep or wet unless a
        // test reshapes the ground itself.
        for (int x = 0; x < C.Size; x++)
        {
            for (int y = 0; y < C.Size; y++)
            {
                T.Plane(new TileIndex(x, y), 1);
            }
        }
        s.Wait(0.1f);
        return s;
    }

    /// <summary>
    /// The tool is left null for groups such as Bulldoze and Info, which are used by pressing only
    /// the group button.
    /// </summary>
    private static Session Use(Session s, string group, string tool = null)
    {
        s.Run("press Canvas/Hud/Groups/" + group);
        if (tool != null)
        {
            s.Run("press Canvas/Hud/Tools/" + tool);
        }
        return s;
    }

    /// <summary>
    /// Moves the pointer first so that "show" includes the tooltip for that tile, which callers
    /// search for localized text.
    /// </summary>
    private static string Hover(Session s, int x, int y)
    {
        s.Run("move " + x + " " + y);
        return s.Run("show");
    }

    [Fact]
    public void PlaceBuilding()
    {
        Session s = Use(Start(), "Zones", "House");
        Assert.Contains(string.Format(Loc("@tooltip_will_cost"), 100), Hover(s, 5, 5));
        s.Run("click 5 5");
        Assert.Equal("House", At(5, 5).PrefabName);
        // The default budget of 100000 less the house's cost of 100 gives 99900.
        Assert.Equal(99900, C.Money);
        Assert.Contains(Loc("@tooltip_tile_occupied"), Hover(s, 5, 5));
    }

    [Fact]
    public void BuildingRefusedOnSteepWetOrUnaffordableGroundRotatesAndClearsPowerLines()
    {
        // The power line along row 5 from x 20 to 25 lets the test check later that a house placed
        // on it at 22,5 removes the line there.
        Session s = Use(Start(), "Energy", "PowerLineHigh");
        s.Run("drag 20 5 25 5");
        Use(s, "Zones", "House");
        // Raising one corner to 3 while the ground stays at 1 makes tile 11,11 too steep.
        T.vertexHeights[11, 11] = 3;
        Assert.Contains(Loc("@tooltip_terrain_steep"), Hover(s, 11, 11));
        // With the water at 2, above the ground height of 1, the test expects the same steep
        // tooltip on the dry-looking tile 5,5.
        T.water.level = 2;
        Assert.Contains(Loc("@tooltip_terrain_steep"), Hover(s, 5, 5));
        T.water.level = 0;
        // 50 is less than the house's cost of 100, so the tile is refused for money.
        C.Money = 50;
        Assert.Contains(Loc("@tooltip_not_enough_money"), Hover(s, 5, 5));
        s.Run("click 11 11");
        s.Run("click 5 5");
        Assert.Null(At(5, 5));
        Assert.Null(At(11, 11));
        C.Money = 1000;
        // With the extra argument, the test expects the House tool's Rotation to be 1 afterwards.
        s.Run("click 5 5 1");
        Assert.Equal(1, ((AddUnitTool)Object.FindObjectsOfType<AddUnitTool>().First(t => t.name == "House")).Rotation);
        Assert.True(Has("HighEnergy", 22, 5));
        s.Run("click 22 5");
        Assert.NotNull(At(22, 5));
        Assert.False(Has("HighEnergy", 22, 5));
    }

    [Fact]
    public void RadiusCircleAndBusStopOnStraightRoad()
    {
        Session s = Use(Start(), "Zones", "Factory");
        Hover(s, 10, 10);
        // A box with 6 faces of 4 vertices has 24 vertices, so a larger count shows that the
        // radius circle was added to the selection mesh.
        Assert.True(G.Selection.GetComponent<MeshFilter>().sharedMesh.vertices.Length > 4 * 6);
        Use(s, "Roads", "Road");
        s.Run("drag 2 8 10 8");
        Use(s, "Roads", "BusStop");
        Assert.Contains(Loc("@tooltip_build_on_road"), Hover(s, 5, 12));
        s.Run("click 5 12");
        // The ?. guard is needed because no unit may exist at 5,12.
        Assert.NotEqual("BusStop", At(5, 12)?.PrefabName);
        s.Run("click 5 8");
        Assert.Equal("BusStop", At(5, 8).PrefabName);
    }

    [Fact]
    public void DraggedNetworksFollowTheLongerAxisChargeEachTileAndSkipBlockedOnes()
    {
        Session s = Use(Start(), "Zones", "House");
        // The house at 5,2 blocks the road that is dragged across it below.
        s.Run("click 5 2");
        T.Plane(new TileIndex(7, 2), 1);
        T.vertexHeights[8, 2] = T.vertexHeights[8, 3] = 2;
        Use(s, "Roads", "Road");
        // The x span of 7 is longer than the y span of 2, so the road runs along row 2 and never
        // reaches 9,4.
        s.Run("drag 2 2 9 4");
        // Tiles 2 to 9 make eight tiles, and tile 5 is skipped for the house, leaving seven.
        Assert.Equal(new[] { 2, 3, 4, 6, 7, 8, 9 }, Enumerable.Range(0, 12).Where(x => Has("Roads", x, 2)).ToArray());
        Assert.False(Has("Roads", 9, 4));
        // The seven road tiles at 10 each cost 70, plus 100 for the house.
        Assert.Equal(100000 - 100 - 70, C.Money);
        string[] tools = { "PowerLineHigh", "PowerLineMedium", "PowerLineLow", "Cable", "Fiber" };
        string[] layers = { "HighEnergy", "MediumEnergy", "LowEnergy", "CableInternet", "FiberInternet" };
        // Each network tool is dragged on its own row, 12 to 16, and only its end tile 6 is
        // checked in the layer that matches it. The first three tools belong to the Energy group.
        for (int i = 0; i < tools.Length; i++)
        {
            Use(s, i < 3 ? "Energy" : "Network", tools[i]);
            s.Run("drag 2 " + (12 + i) + " 6 " + (12 + i));
            Assert.True(Has(layers[i], 6, 12 + i), tools[i]);
        }
    }

    [Fact]
    public void BulldozeRectangleRefundsAQuarterAndClearsCablesUnderground()
    {
        Session s = Use(Start(), "Zones", "House");
        s.Run("click 5 5");
        Use(s, "Roads", "Road");
        s.Run("drag 3 6 8 6");
        // Money is recorded after building so that only the refund is measured.
        int money = C.Money;
        Use(s, "Bulldoze");
        // The rectangle x 4 to 6, y 4 to 7 covers the house at 5,5 and road tiles 4 to 6, but not
        // road tile 7.
        s.Run("drag 4 4 6 7");
        Assert.Null(At(5, 5));
        Assert.False(Has("Roads", 5, 6));
        Assert.True(Has("Roads", 7, 6));
        // +25 is a quarter of the house's cost of 100.
        Assert.Equal(money + 25, C.Money);
        Use(s, "Network", "Cable");
        s.Run("drag 2 12 6 12");
        Use(s, "Bulldoze");
        // Bulldoze picked right after the cable tool keeps the underground view, so the drag that
        // follows reaches cables.
        Assert.Equal(CityView.Underground, G.View);
        s.Run("drag 3 11 4 13");
        Assert.False(Has("CableInternet", 3, 12));
        Assert.True(Has("CableInternet", 6, 12));
    }

    [Fact]
    public void InfoToolOpensThePanelAndTreesCloseIt()
    {
        Session s = Use(Start(), "Energy", "PowerPlant");
        s.Run("click 5 5");
        // Rubble is created directly on the layer rather than through a tool.
        L<UnitsLayer>("Units").CreateUnit(Assets.Rubble, new TileIndex(8, 8), 0);
        Use(s, "Info");
        s.Run("click 5 5");
        string shown = s.Run("show");
        Assert.True(G.Gui.unitInfoScreen.IsShowing);
        Assert.Contains("Canvas/UnitInfo/Panel/Name: " + Loc("@unit_power_plant"), shown);
        Assert.Contains(Loc("@word_maintenace"), shown);
        Assert.Equal("@tip_powerplant", G.GetInfoForUnit(At(5, 5)));
        // Rubble has empty info text. Clicking it with the Info tool is what closes the panel
        // below.
        Assert.Equal(string.Empty, G.GetInfoForUnit(At(8, 8)));
        s.Run("click 8 8");
        Assert.False(G.Gui.unitInfoScreen.IsShowing);
    }

    [Fact]
    public void DataToolRaisesAndLowers()
    {
        Session s = Use(Start(), "Data", "Soil");
        DataLayer soil = L<DataLayer>("Soil");
        TileIndex tile = new TileIndex(10, 10);
        // Raw values are compared only by direction, so the size of the brush step does not
        // matter.
        int before = soil.GetValueRaw(tile);
        s.Run("click 10 10");
        int raised = soil.GetValueRaw(tile);
        Assert.True(raised > before);
        s.Run("click 10 10 1");
        Assert.True(soil.GetValueRaw(tile) < raised);
    }

    [Fact]
    public void TerrainTools()
    {
        Session s = Use(Start(), "Zones", "House");
        s.Run("click 15 10");
        Use(s, "Terrain", "Raise");
        // Raising at 10,10 is expected to remove the house five tiles away at 15,10.
        s.Run("click 10 10");
        Assert.Equal(2, T.GetMaxHeightInt(new TileIndex(10, 10)));
        Assert.Null(At(15, 10));
        Use(s, "Terrain", "Level");
        // Levelling carries the start tile's height of 2 along the drag to 20,10.
        s.Run("drag 10 10 20 10");
        Assert.Equal(2, T.GetMaxHeightInt(new TileIndex(20, 10)));
        Color before = T.colorGrid[3, 3];
        Color beside = T.colorGrid[6, 4];
        Use(s, "Terrain", "Paint");
        s.Run("click 3 3");
        // Paint blends 10% toward a sand colour. The same blend at 6,4 shows that one click also
        // reaches that nearby tile.
        Assert.Equal(Color.Lerp(before, new Color(0.76f, 0.7f, 0.5f), 0.1f), T.colorGrid[3, 3]);
        Assert.Equal(Color.Lerp(beside, new Color(0.76f, 0.7f, 0.5f), 0.1f), T.colorGrid[6, 4]);
        Use(s, "Terrain", "Generate");
        s.Run("click 0 0");
        Assert.False(T.IsFlat(Enumerable.Range(0, C.Size).Select(x => new TileIndex(x, x))));
        Assert.Contains(L<UnitsLayer>("Units").units, u => u.PrefabName == "Tree");
        // The heights are cloned so that the later comparisons are made against a copy and not the
        // live array.
        int[,] heights = (int[,])T.vertexHeights.Clone();
        Use(s, "Terrain", "Random");
        s.Run("click 0 0");
        // Random terrain asks for confirmation first, and answering No leaves the heights as they
        // were.
        Assert.True(AlertBox.Instance.IsShowing);
        s.Run("press Canvas/Alert/Box/No");
        Assert.Equal(heights, T.vertexHeights);
        s.Run("click 0 0");
        s.Run("press Canvas/Alert/Box/Yes");
        Assert.NotEqual(heights, T.vertexHeights);
    }

    [Fact]
    public void FloodRaisesAndLowersTheWaterAndQuakeClearsSoftGround()
    {
        Session s = Use(Start(), "Roads", "Road");
        s.Run("drag 2 2 8 2");
        Use(s, "Disasters", "Flood");
        s.Run("click 10 10");
        // A flood disables interaction while the water is at 1, and after 4 seconds both are back
        // to normal.
        Assert.True(G.IsInteractionDisabled);
        Assert.Equal(1, T.water.level);
        s.Wait(4f);
        Assert.Equal(0, T.water.level);
        Assert.False(G.IsInteractionDisabled);
        DataLayer soil = L<DataLayer>("Soil");
        // Soil is set to 0 on x 0 to 3 of row 2, so the quake removes the road at 2,2 but leaves
        // 8,2, whose soil is unchanged.
        foreach (int x in Enumerable.Range(0, 4))
        {
            soil.SetValue(new TileIndex(x, 2), 0);
        }
        Use(s, "Disasters", "Quake");
        // The camera position is recorded so that a change in it shows the quake shook the view.
        Vector3 camera = Quake.Instance.transform.position;
        s.Run("click 10 10");
        Assert.NotEqual(camera, Quake.Instance.transform.position);
        Assert.False(Has("Roads", 2, 2));
        Assert.True(Has("Roads", 8, 2));
    }

    [Fact]
    public void SpeedAndPauseKeysAndBackToTheMenu()
    {
        Session s = Start();
        Calendar calendar = L<TimeLayer>("Time").GetComponent<Calendar>();
        s.Run("key Alpha3");
        Assert.Equal(3f, calendar.speed);
        s.Run("key Space");
        Assert.True(calendar.IsPaused);
        Assert.True(G.pauseScreen.IsVisible);
        s.Run("press Canvas/Pause/Resume");
        Assert.False(calendar.IsPaused);
        // Two presses pause and then resume, so the pause screen ends hidden. The third press
        // pauses again so that Menu can be reached.
        s.Run("key Space");
        s.Run("key Space");
        Assert.False(G.pauseScreen.IsVisible);
        s.Run("key Space");
        s.Run("press Canvas/Pause/Menu");
        // The wait gives the return to the menu time to tear down the game.
        s.Wait(1f);
        Assert.Null(Game.InstanceWithoutCreate);
        Assert.Contains("Canvas/Main/Sandbox/Text: " + Loc("@menu_sandbox"), s.Run("show"));
    }

    [Fact]
    public void OverlayAndUndergroundViews()
    {
        Session s = Use(Start(), "Energy", "PowerPlant");
        s.Run("click 5 5");
        Use(s, "Zones", "House");
        s.Run("click 9 9");
        Use(s, "Energy", "PowerLineHigh");
        // Picking a power line tool turns on the terrain overlay and highlights the power plant
        // but not the house.
        Assert.True(T.overlays[0, 0].GetComponent<Renderer>().enabled);
        Assert.True(At(5, 5).Highlighted);
        Assert.False(At(9, 9).Highlighted);
        Use(s, "Network", "Cable");
        Assert.Equal(CityView.Underground, G.View);
        Assert.True(At(9, 9).Hidden);
        Use(s, "Zones", "House");
        Assert.Equal(CityView.Surface, G.View);
        Assert.False(At(9, 9).Hidden);
        Assert.False(T.overlays[0, 0].GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void MoneyFloatsAndStartMessagesCloseWithTheirButton()
    {
        Session s = Use(Start(), "Zones", "House");
        s.Run("click 5 5");
        Assert.Contains(": -100", s.Run("show"));
        s.Wait(3f);
        // The floating "-100" money text is expected to be gone within 3 seconds.
        Assert.DoesNotContain(": -100", s.Run("show"));

        // This game is started without StartSandbox, so its welcome message is still open.
        s = new Session();
        Game.Play(GameSetup.ForSandbox("M", 32, false, 1000));
        s.Wait(2f);
        Assert.Contains("Canvas/Message/Header: " + Loc("@word_welcome"), s.Run("show"));
        s.Run("press Canvas/Message/Next");
        Assert.False(G.Gui.IsShowingMessage);
    }

    [Fact]
    public void MessagesQueueAndPageAndRunTheirCallback()
    {
        Session s = Start();
        InformationBoxContent first = InformationBoxContent.MakeOnePageMessage("A", "page 1");
        first.pages.Add(new InformationBoxPage { body = "page 2" });
        bool closed = false;
        G.ShowMessage(first, () => closed = true);
        G.ShowMessage(InformationBoxContent.MakeOnePageMessage("B", "next"));
        // The first Next only turns to page 2, so the callback has not run yet. The second Next
        // closes the message, runs the callback and brings up the queued "B".
        s.Run("press Canvas/Message/Next");
        Assert.Contains("Canvas/Message/Body: page 2", s.Run("show"));
        Assert.False(closed);
        s.Run("press Canvas/Message/Next");
        Assert.True(closed);
        Assert.Contains("Canvas/Message/Header: B", s.Run("show"));
        G.ShowEndMenu();
        s.Run("press Canvas/EndMenu/Menu");
        s.Wait(1f);
        Assert.Null(Game.InstanceWithoutCreate);
    }

    [Fact]
    public void MementoHidesTools()
    {
        Session s = new Session();
        GameSetup setup = GameSetup.ForSandbox("M", 32, false, 1000);
        setup.toolMemento = ScriptableObject.CreateInstance<ToolMemento>();
        // Disabling these ids hides the House tool and the Disasters group while Shop stays. The
        // budget of 1000 is left untouched.
        setup.toolMemento.disabledIds.AddRange(new[] { 20, 80, 81 });
        Game.Play(setup);
        s.Wait(2f);
        s.Run("press Canvas/Hud/Groups/Zones");
        string shown = s.Run("show");
        Assert.DoesNotContain("Tools/House", shown);
        Assert.Contains("Tools/Shop", shown);
        Assert.DoesNotContain("Groups/Disasters", shown);
        Assert.Equal(1000, C.Money);
    }
}
