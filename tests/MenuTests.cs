/*
 * Tests the menu and game by driving a Session with text commands ("press", "type", "key",
 * "click", "drag", "show") on slash-separated UI paths, then checking Game.Instance, its City and
 * the .sav files under a data directory. Tests that save or load get their own temporary data
 * directory from NewData, so their save files never mix. Opening a second Session on the same
 * directory acts as a restart of the game. Loads are awaited with fixed Wait calls or by polling
 * until the game is playing. Screen text is checked against lines of the "show" output, which take
 * the form "path: text".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MiniJSON;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads Game.Instance on every use, so after a load replaces the game it points at the new
    /// city, not the old one.
    /// </summary>
    private static City C => Game.Instance.City;

    /// <summary>
    /// Looks up a scene object by the same path the commands use and returns its component of type
    /// T.
    /// </summary>
    private static T Find<T>(string path) => Session.Find(path).GetComponent<T>();

    /// <summary>
    /// The Guid "N" format gives 32 hex digits with no dashes, so each call names a directory no
    /// other test uses. Nothing here creates the directory.
    /// </summary>
    private static string NewData() => Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Returns bare file names, not full paths. Directory.GetFiles throws if the Saves folder does
    /// not exist yet.
    /// </summary>
    private static string[] Saves(string data) => Directory.GetFiles(Path.Combine(data, "Saves"), "*.sav").Select(Path.GetFileName).ToArray();

    private static DateTime Date => C.GetLayer<TimeLayer>("Time").GetCurrentDate();

    /// <summary>
    /// What stands where in a saved city: "Name X,Y" for each unit, trees too.
    /// </summary>
    private static string[] Places(Dictionary<string, object> city) => ((List<object>)((Dictionary<string, object>)city["Units"])["Units"]).Cast<Dictionary<string, object>>().Select(unit => unit["Name"] + " " + unit["X"] + "," + unit["Y"]).ToArray();

    /// <summary>
    /// Pressing Space pauses the game, which brings up the Pause screen with its Save button and
    /// its list of saved games.
    /// </summary>
    private static Session Paused(string data, string title = "Town")
    {
        Session s = new Session(data).StartSandbox(title);
        s.Run("key Space");
        return s;
    }

    [Fact]
    public void MenuOpensWithMusicFadeInAndAStillCity()
    {
        Session s = new Session();
        MenuScene menu = Find<MenuScene>("Menu");
        // The date is read before the two-second wait, so the check at the end shows the
        // background city's clock did not move.
        DateTime date = menu.city.GetLayer<TimeLayer>("Time").GetCurrentDate();
        Assert.Equal("music", SoundManager.Instance.source.clip.name);
        Assert.True(SoundManager.Instance.source.isPlaying);
        // The fader starts partly opaque and is fully clear after two seconds, which shows the
        // fade-in.
        Assert.True(Find<CanvasGroup>("Canvas/Fader").alpha > 0f);
        s.Wait(2);
        Assert.Equal(0f, Find<CanvasGroup>("Canvas/Fader").alpha);
        Assert.True(menu.city.Size > 0);
        Assert.False(menu.city.RunSimulation);
        Assert.Equal(date, menu.city.GetLayer<TimeLayer>("Time").GetCurrentDate());
    }

    [Fact]
    public void EscapeClosesTheTopDialogThenAsksToQuit()
    {
        Session s = new Session();
        s.Run("press Canvas/Main/Sandbox");
        s.Run("press Canvas/Main/Load");
        // Each Escape closes only the topmost dialog: Load, opened over Sandbox, closes first,
        // then Sandbox. A third Escape with no dialog open asks to quit.
        s.Run("key Escape");
        Assert.False(Find<LoadGameScreen>("Canvas/LoadGame").IsShowing);
        Assert.True(Find<SandboxScreen>("Canvas/Sandbox").IsShowing);
        s.Run("key Escape");
        Assert.False(Find<SandboxScreen>("Canvas/Sandbox").IsShowing);
        s.Run("key Escape");
        Assert.Contains("Canvas/Alert/Box/Message: Do you want to quit?", s.Run("show"));
        // Escape also dismisses the quit alert without quitting. The next Escape opens it again,
        // and Yes quits only once a further second has passed.
        s.Run("key Escape");
        Assert.False(AlertBox.Instance.IsShowing);
        s.Run("key Escape");
        s.Run("press Canvas/Alert/Box/Yes");
        Assert.False(s.Quit);
        s.Wait(1);
        Assert.True(s.Quit);
    }

    [Fact]
    public void SandboxScreenStartsTheChosenGame()
    {
        Session s = new Session();
        s.Run("press Canvas/Main/Sandbox");
        // The title and budget are typed as text. The Size32 button picks a map 32 tiles across.
        s.Run("type Canvas/Sandbox/CityName Springfield");
        s.Run("press Canvas/Sandbox/Sizes/Size32");
        s.Run("type Canvas/Sandbox/Budget 25000");
        s.Run("press Canvas/Sandbox/Play");
        s.Wait(3);
        Assert.Equal("Springfield", C.Title);
        Assert.Equal(32, C.Size);
        Assert.Equal(25000, C.Money);
        Assert.False(Game.Instance.Setup.IsUnlimitedMoney);
        Assert.Contains("Canvas/Message/Body: Build roads, homes and power to grow your city.", s.Run("show"));
    }

    [Fact]
    public void EmptyTitleAndUnreadableBudgetKeepTheDefaults()
    {
        Session s = new Session();
        s.Run("press Canvas/Main/Sandbox");
        // The title is left empty and "-" can't be read as a number, so the game falls back to
        // "New City", size 64 and 500000. Only the UnlimitedMoney toggle takes effect.
        s.Run("press Canvas/Sandbox/UnlimitedMoney");
        s.Run("type Canvas/Sandbox/Budget -");
        s.Run("press Canvas/Sandbox/Play");
        s.Wait(3);
        Assert.Equal("New City", C.Title);
        Assert.Equal(64, C.Size);
        Assert.Equal(500000, C.Money);
        Assert.True(Game.Instance.Setup.IsUnlimitedMoney);
    }

    [Fact]
    public void SavingWritesADatedSandboxFileAndOverwriteAsksFirst()
    {
        string data = NewData();
        Session s = Paused(data);
        s.Run("press Canvas/Pause/Save");
        string old = Assert.Single(Saves(data));
        // The name is a UTC time stamp (year-month-day-hour-minute-second followed by "Z") plus
        // "-Sandbox".
        Assert.Matches(@"^\d{4}-\d\d-\d\d-\d\d-\d\d-\d\dZ-Sandbox\.sav$", old);
        Assert.Contains("Canvas/Pause/Saves/Rows/Save(Clone)/Title: Town", s.Run("show"));
        // Waits over a second so the overwrite gets a new time-stamped name; the NotEqual check
        // further down depends on this.
        Thread.Sleep(1100);
        s.Run("press Canvas/Pause/Saves/Rows/Save(Clone)/Overwrite");
        Assert.Contains("Canvas/Alert/Box/Message: Save over this game?", s.Run("show"));
        s.Run("press Canvas/Alert/Box/No");
        // Answering No leaves the file list exactly as it was.
        Assert.Equal(new[] { old }, Saves(data));
        s.Run("press Canvas/Pause/Saves/Rows/Save(Clone)/Overwrite");
        s.Run("press Canvas/Alert/Box/Yes");
        // An overwrite replaces the old file rather than adding a second one, and the list shows a
        // single row.
        Assert.NotEqual(old, Assert.Single(Saves(data)));
        Assert.Single(Session.Find("Canvas/Pause/Saves/Rows").transform.Cast<Transform>());
        // Changes the title after saving, so the load can only pass if it restores "Town".
        C.Title = "Changed";
        s.Run("press Canvas/Pause/Saves/Rows/Save(Clone)/Load");
        s.Run("press Canvas/Alert/Box/Yes");
        s.Wait(3);
        Assert.Equal("Town", C.Title);
    }

    [Fact]
    public void LoadFromTheMenuRestoresTheSavedScenario()
    {
        string data = NewData();
        Session s = new Session(data);
        s.Run("press Canvas/Main/Scenarios");
        s.Run("press Canvas/Scenarios/Difficulty/Easy");
        s.Run("press Canvas/Scenarios/Levels/first");
        s.Wait(3);
        // Dismisses the scenario's opening message; after the load, the test checks this message
        // does not come back.
        s.Run("press Canvas/Message/Next");
        // Sets the money and runs five seconds, then pauses. The date is read after pausing, so it
        // matches the date that was saved.
        C.Money = 1234;
        s.Wait(5);
        s.Run("key Space");
        DateTime date = Date;
        s.Run("press Canvas/Pause/Save");

        s = new Session(data);
        s.Run("press Canvas/Main/Load");
        Assert.Contains("Canvas/LoadGame/Saves/Save(Clone)/Title: First Steps", s.Run("show"));
        s.Run("press Canvas/LoadGame/Saves/Save(Clone)/Load");
        // Polls at most 100 times at 0.05 s each, about five simulated seconds.
        // InstanceWithoutCreate is checked first so the polling itself never creates a Game.
        for (int i = 0; i < 100 && (Game.InstanceWithoutCreate == null || !Game.Instance.IsPlaying); i++)
        {
            s.Wait(0.05f);
        }
        Assert.Equal(date, Date);
        Assert.Equal("first", Game.Instance.Setup.Level.name);
        Assert.Equal(GameDifficulty.Easy, Game.Instance.Setup.Difficulty);
        Assert.Equal(1234, C.Money);
        string shown = s.Run("show");
        Assert.Contains("Canvas/Hud/Objectives/PopulationObjective: [ ] Reach a population of 50", shown);
        Assert.DoesNotContain("Canvas/Message/", shown);
    }

    [Fact]
    public void LoadGivesBackTheSavedUnitsTreesRoadsSoilMoneyAndDate()
    {
        string data = NewData();
        Session s = new Session(data).StartSandbox();
        // Clears the 16-by-16 corner, lays a road from 2,2 to 10,2, places a house at 4,3, paints
        // soil at 20,20 with an extra argument of 1, then pauses and saves.
        foreach (string command in new[] { "press Canvas/Hud/Groups/Bulldoze", "drag 0 0 15 15", "press Canvas/Hud/Groups/Roads", "press Canvas/Hud/Tools/Road", "drag 2 2 10 2", "press Canvas/Hud/Groups/Zones", "press Canvas/Hud/Tools/House", "click 4 3", "press Canvas/Hud/Groups/Data", "press Canvas/Hud/Tools/Soil", "click 20 20 1", "key Space", "press Canvas/Pause/Save" })
        {
            s.Run(command);
        }
        // Snapshot of the city as saved, used to compare against the city after loading.
        var saved = (Dictionary<string, object>)Json.Deserialize(C.Save());

        s = new Session(data);
        s.Run("press Canvas/Main/Load");
        s.Run("press Canvas/LoadGame/Saves/Save(Clone)/Load");
        for (int i = 0; i < 100 && (Game.InstanceWithoutCreate == null || !Game.Instance.IsPlaying); i++)
        {
            s.Wait(0.05f);
        }
        var loaded = (Dictionary<string, object>)Json.Deserialize(C.Save());
        // Requires the placed house, so two empty unit lists can't pass the comparison that
        // follows.
        Assert.Contains("House 4,3", Places(loaded));
        Assert.Equal(Places(saved), Places(loaded));
        // Each part is compared as re-serialized JSON, because deserialized dictionaries and lists
        // would otherwise be compared by reference.
        foreach (string part in new[] { "Roads", "Soil", "Money", "Time" })
        {
            Assert.Equal(Json.Serialize(saved[part]), Json.Serialize(loaded[part]));
        }
    }

    [Fact]
    public void LoadInAGameWaitsForTheConfirm()
    {
        string data = NewData();
        Session s = Paused(data, "Saved");
        s.Run("press Canvas/Pause/Save");
        s = Paused(data, "Other");
        s.Run("press Canvas/Pause/Saves/Rows/Save(Clone)/Load");
        Assert.Contains("Canvas/Alert/Box/Message: Load this game? Unsaved progress is lost.", s.Run("show"));
        // No keeps the current game, even after three seconds in which a load could have finished.
        s.Run("press Canvas/Alert/Box/No");
        s.Wait(3);
        Assert.Equal("Other", C.Title);
        s.Run("press Canvas/Pause/Saves/Rows/Save(Clone)/Load");
        s.Run("press Canvas/Alert/Box/Yes");
        s.Wait(3);
        Assert.Equal("Saved", C.Title);
        Assert.Equal(GameSetupType.Save, Game.Instance.Setup.SetupType);
        Assert.Equal(100000, C.Money);
    }

    [Fact]
    public void LoadListIsNewestFirstAndSaveDataRoundTrips()
    {
        string data = NewData();
        Directory.CreateDirectory(Path.Combine(data, "Saves"));
        // The days are written out of order, so the newest-first list must come from each save's
        // Date field, not from file names or write order.
        foreach (var (name, day) in new[] { ("Old", 1), ("New", 3), ("Mid", 2) })
        {
            string json = SaveData.CreateFromLevel(string.Empty, string.Empty, name, GameDifficulty.Normal, "{\"Size\":8}").Serialize();
            var fields = (System.Collections.Generic.Dictionary<string, object>)Json.Deserialize(json);
            // Replaces the date with DateTime.ToString output in the current culture, in the same
            // way the save stores it.
            fields["Date"] = new DateTime(2024, 1, day).ToString();
            File.WriteAllText(Path.Combine(data, "Saves", name + ".sav"), Json.Serialize(fields));
        }
        Session s = new Session(data);
        s.Run("press Canvas/Main/Load");
        // Takes the text after the last space as the title, which works because every title here
        // is a single word.
        string[] titles = s.Run("show").Split('\n').Where(l => l.StartsWith("Canvas/LoadGame/Saves/") && l.Contains("/Title: ")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();
        Assert.Equal(new[] { "New", "Mid", "Old" }, titles);

        SaveData loaded = SaveData.LoadFromFile(Path.Combine(data, "Saves", "Mid.sav"));
        Assert.Equal(("Mid", GameDifficulty.Normal, "{\"Size\":8}", new DateTime(2024, 1, 2)), (loaded.Title, loaded.Difficulty, loaded.CityData, loaded.Date));
        // The city data reads back as given, but the text "Size" appears nowhere in the file, so
        // the city data is stored in some other form than the raw JSON.
        Assert.DoesNotContain("Size", File.ReadAllText(loaded.path));
        // A missing file yields null rather than an exception.
        Assert.Null(SaveData.LoadFromFile(Path.Combine(data, "none.sav")));

        // A save written under one regional date format loads under another.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Writes the save under German culture and reads it back under US English. The two
            // cultures order the day and month differently, yet the loaded date must still fall
            // within a minute of now.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string json = SaveData.CreateFromLevel(string.Empty, string.Empty, "Abroad", GameDifficulty.Normal, string.Empty).Serialize();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.InRange((DateTime.UtcNow - SaveData.LoadFromJson(json).Date).TotalMinutes, 0, 1);
        }
        finally
        {
            // Puts back the thread's culture so later tests run under the original one.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
