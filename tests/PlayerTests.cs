/*
 * Drives the game's menus and widgets through a Session, which takes text commands such as show,
 * press, key, move, type, call and quit and returns the scene listing as lines of path and text.
 * The tests then check that listing and the Unity components they look up by path. Each fact
 * builds its own Session, and the shared singletons (StringTable, AsyncRequestScreen, Game) are
 * read only after a session has built the scene, so the order of commands and waits matters.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Looks the object up by scene path through Session.Find and returns the requested component,
    /// so tests can read widget state such as alpha, colours and focus directly.
    /// </summary>
    private static T Find<T>(string path)
    {
        return Session.Find(path).GetComponent<T>();
    }

    [Fact]
    public void ScriptReachesEveryScreen()
    {
        var s = new Session();
        // A fresh session opens on the main menu, so its title is in the listing before any
        // command.
        Assert.Contains("Canvas/Main/Title: City Builder", s.Run("show"));
        // Each pair holds the main-menu button to press and a line that only its screen shows.
        string[][] screens =
        {
            new[] { "Sandbox", "Canvas/Sandbox/Header: New sandbox" },
            new[] { "Scenarios", "Canvas/Scenarios/Levels/first/Title: First Steps" },
            new[] { "Load", "Canvas/LoadGame/Close/Text: Close" },
            new[] { "SignIn", "Canvas/Authentication/SignIn/Submit/Text: Sign in" },
            new[] { "Community", "Canvas/Community/Lists/Tabs/MineTab/Label: My levels" },
        };
        foreach (string[] screen in screens)
        {
            s.Run("press Canvas/Main/" + screen[0]);
            Assert.Contains(screen[1], s.Run("show"));
            // Searching for '/' from index 7 skips "Canvas/", so "Canvas/Sandbox/Header: New
            // sandbox" cuts at index 14 to "Canvas/Sandbox", and the command becomes "press
            // Canvas/Sandbox/Close".
            s.Run("press " + screen[1].Substring(0, screen[1].IndexOf('/', 7)) + "/Close");
            // The line must be gone after Close, proving that Close hid that screen.
            Assert.DoesNotContain(screen[1], s.Run("show"));
        }
        s.Run("press Canvas/Main/Editor");
        // Two seconds of waiting let the editor load before its Rules button is looked for.
        s.Wait(2);
        Assert.Contains("Canvas/Rules/Text: Rules", s.Run("show"));
        // Pressing Rules opens the level-behaviours panel, which holds the Save button.
        s.Run("press Canvas/Rules");
        Assert.Contains("Canvas/LevelBehaviours/Save/Text: Save", s.Run("show"));

        // A second session starts straight in a sandbox named Town, where Space opens the pause
        // screen.
        s = new Session().StartSandbox("Town");
        s.Run("key Space");
        Assert.Contains("Canvas/Pause/Header: Paused", s.Run("show"));
        // Unknown commands and missing paths come back as one-line messages, so scripts can assert
        // on them.
        Assert.Equal("unknown command: fly\n", s.Run("fly"));
        Assert.Equal("not found: Canvas/Nothing\n", s.Run("press Canvas/Nothing"));
        s.Run("quit");
        // The quit command is observed through the session's Quit flag.
        Assert.True(s.Quit);
    }

    [Fact]
    public void LocalizationFollowsTheTableAndTheLanguage()
    {
        // A unique folder under the temp path, so the two sessions below share one data folder
        // that no other run uses.
        string data = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
        // This first session is kept only for the StringTable singleton it sets up.
        new Session(data);
        StringTable table = MonoSingleton<StringTable>.Instance;
        // An unknown @ key comes back as written, as does text without @, while a known key is
        // translated.
        Assert.Equal("@no_such_key", table.Localize("@no_such_key"));
        Assert.Equal("plain", table.Localize("plain"));
        Assert.Equal("New sandbox", table.Localize("@sandbox_title"));
        Assert.Equal("3 MAR 2024", table.LocalizeShortDate(new DateTime(2024, 3, 3), LocalizedStringLanguage.English));
        // The language choice is stored in PlayerPrefs, so the next session on the same folder
        // starts in Greek.
        PlayerPrefs.SetInt("Language", (int)LocalizedStringLanguage.Greek);

        var s = new Session(data);
        table = MonoSingleton<StringTable>.Instance;
        Assert.Equal(LocalizedStringLanguage.Greek, table.currentLanguage);
        Assert.Contains("Canvas/Main/Quit/Text: Quit", s.Run("show"));
        // Greek upper case drops the accents on ώ and έ while ή becomes Ή, as the expected string
        // shows.
        Assert.Equal("ΩΡΑ Ή ΜΕΡΑ", table.ToUpper("ώρα ή μέρα", LocalizedStringLanguage.Greek));
        // Without a language argument the current language, Greek here, supplies the month name.
        Assert.Equal("3 ΜΑΡ 2024", table.LocalizeShortDate(new DateTime(2024, 3, 3)));
        // A line starting with > becomes a bold coloured header followed by a spacer line. A line
        // starting with - becomes a sprite 0 bullet with an indented body, in which [+5] becomes a
        // green bold 5 and [money] becomes sprite 18.
        Assert.Equal("<color=#111111><b>Title</b></color><line-height=25>\n</line-height>\n<color=white><sprite=0></color><indent=20>" +
            "<color=#4A9146><b>5</b></color> <color=white><sprite=18></color></indent><line-height=25>\n</line-height>",
            TextStyler.Process("> Title\n- [+5] [money]"));
    }

    [Fact]
    public void TooltipShowsAfterItsWaitAndHides()
    {
        // Hovering the Roads group button starts the tooltip. It is still invisible at 0.3 s,
        // partly faded in by 0.65 s and fully shown by 1.15 s.
        var s = new Session().StartSandbox();
        CanvasGroup group = Find<CanvasGroup>("Canvas/Tooltip");
        s.Run("move Canvas/Hud/Groups/Roads");
        s.Wait(0.3f);
        Assert.Equal(0f, group.alpha);
        s.Wait(0.35f);
        Assert.InRange(group.alpha, 0.01f, 0.99f);
        Assert.Contains("Canvas/Tooltip/Label: Roads and transport", s.Run("show"));
        s.Wait(0.5f);
        Assert.Equal(1f, group.alpha);
        // Moving the pointer to a point away from the button hides the tooltip within half a
        // second.
        s.Run("move 5 5");
        s.Wait(0.5f);
        Assert.DoesNotContain("Canvas/Tooltip", s.Run("show"));

        s.Run("move Canvas/Hud/Groups/Zones");
        s.Wait(1);
        // Pressing the hovered button after its tooltip is up fades the tooltip out again.
        s.Run("press Canvas/Hud/Groups/Zones");
        s.Wait(0.5f);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void WidgetsBehaveAsTheirCodeSays()
    {
        var s = new Session();
        // Choosing the Register tab shows the Register panel and hides the SignIn panel.
        s.Run("press Canvas/Main/SignIn");
        s.Run("press Canvas/Authentication/Tabs/RegisterTab");
        Assert.True(Session.Find("Canvas/Authentication/Register").activeSelf);
        Assert.False(Session.Find("Canvas/Authentication/SignIn").activeSelf);
        Toggle tab = Find<Toggle>("Canvas/Authentication/Tabs/RegisterTab");
        // The selected tab's normal colour equals its pressed colour, so it keeps looking pressed;
        // the unselected SignIn tab has a different normal colour.
        Assert.Equal(tab.colors.pressedColor, tab.colors.normalColor);
        Assert.NotEqual(tab.colors.pressedColor, Find<Toggle>("Canvas/Authentication/Tabs/SignInTab").colors.normalColor);
        // The call command invokes InputField.ActivateInputField to focus Email, and Tab then
        // moves focus to Password.
        s.Run("call Canvas/Authentication/Register/Email InputField ActivateInputField");
        s.Run("key Tab");
        Assert.True(Find<InputField>("Canvas/Authentication/Register/Password").isFocused);
        s.Run("press Canvas/Authentication/Close");
        Assert.DoesNotContain("Canvas/Authentication", s.Run("show"));

        s.Run("press Canvas/Main/Community");
        // With tab 1 disabled, MineTab does not switch on when pressed, and the authentication
        // screen comes up instead.
        s.Run("call Canvas/Community/Lists/Tabs TabManager EnableTab 1 false");
        s.Run("press Canvas/Community/Lists/Tabs/MineTab");
        Assert.False(Find<Toggle>("Canvas/Community/Lists/Tabs/MineTab").isOn);
        Assert.Contains("Canvas/Authentication/Tabs", s.Run("show"));
        AsyncRequestScreen wait = MonoSingleton<AsyncRequestScreen>.Instance;
        // The waiting screen's IsShowing flag and its GameObject's active state change together on
        // Show and Hide.
        wait.Show();
        Assert.True(wait.IsShowing && wait.gameObject.activeSelf);
        wait.Hide();
        Assert.False(wait.IsShowing || wait.gameObject.activeSelf);

        s.Run("press Canvas/Main/Sandbox");
        // Typing 12a-3 into the budget field keeps only the digits, 123.
        s.Run("type Canvas/Sandbox/Budget 12a-3");
        Assert.Equal("123", Find<InputField>("Canvas/Sandbox/Budget").text);
        s.Run("call Canvas/Sandbox/Budget InputField ActivateInputField");
        // Return in the focused budget field starts the sandbox, and two seconds later its city
        // holds that budget as money.
        s.Run("key Return");
        s.Wait(2);
        Game game = Game.InstanceWithoutCreate;
        Assert.Equal(123, game.City.Money);

        // The hint is fully shown half a second in and inactive six seconds after the opening
        // message is dismissed.
        TimerWarning hint = Find<TimerWarning>("Canvas/Hud/Hint");
        s.Wait(0.5f);
        Assert.InRange(hint.canvasGroup.alpha, 0.99f, 1f);
        s.Run("press Canvas/Message/Next");
        s.Wait(6);
        Assert.False(hint.gameObject.activeSelf);

        // A house placed straight through the units layer has a problem icon under Problems after
        // three seconds. Its local y changes over half a second, so the icon moves, and its sprite
        // renderer is enabled.
        Unit house = game.City.GetLayer<UnitsLayer>("Units").CreateUnit("House", new TileIndex(1, 1), 0);
        s.Wait(3);
        Transform icon = house.Problems.transform.GetChild(0);
        float y = icon.localPosition.y;
        s.Wait(0.5f);
        Assert.NotEqual(y, icon.localPosition.y);
        Assert.True(icon.GetComponent<SpriteRenderer>().enabled);

        // The value -1 marks a listener that never ran; ChangeAnimation(0.5) must hand 0.5 to the
        // OnAnimationChange listener.
        float speed = -1f;
        Unit turbine = game.City.GetLayer<UnitsLayer>("Units").CreateUnit("WindTurbine", new TileIndex(4, 4), 0);
        turbine.GetComponent<UnitAnimation>().OnAnimationChange.AddListener(value => speed = value);
        turbine.ChangeAnimation(0.5f);
        Assert.Equal(0.5f, speed);
    }
}
