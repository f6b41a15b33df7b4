/*
 * Tests sign-in, registration, password recovery and the community level screens against a local
 * level server. xUnit builds a new instance for each test, so every test gets its own server on a
 * free loopback port and its own temporary directory. The server reads its levels from the
 * CustomLevels folder inside that directory. Accounts and votes are set up by posting to the
 * server directly over HTTP, and levels by writing save files into that folder. Open then starts a
 * Session on the same directory and points WebRequests at the server. Until runs frames in real
 * time until the server's answer appears on screen. Dispose stops the server, clears the static
 * server URL and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using LevelServerStub;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Sign-in and community levels against the stand-in server, started here on a free loopback port
/// and serving the CustomLevels folder of the session's data.
/// </summary>
public class OnlineTests : IDisposable
{
    private const string Auth = "Canvas/Authentication/";
    /// <summary>
    /// Holds both the session's data and the server's CustomLevels folder. The directory is created
    /// only when a file is first written.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N"));
    private readonly Server server;
    private readonly string url;

    public OnlineTests()
    {
        // Port 0 lets the system pick a free port. The probe is stopped right away so the server
        // can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        server = new Server(url, Path.Combine(dir, "CustomLevels"));
        server.Start();
    }

    public void Dispose()
    {
        server.Dispose();
        // ServerUrl is static, so it is cleared here to keep the next test from using a stopped
        // server.
        WebRequests.ServerUrl = null;
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void SignInSendsNothingEmptyShowsErrorsThenRunsTheCallback()
    {
        Register("ann");
        var s = Open();
        bool called = false;
        // The callback runs only after a successful sign-in; `called` stays false through both
        // failed attempts.
        Screen().CustomShow(() => called = true);
        // With empty fields the Waiting indicator never turns on, so no request goes out.
        s.Run("press " + Auth + "SignIn/Submit");
        Assert.False(Session.Find(Auth + "Waiting").activeSelf);
        s.Run("type " + Auth + "SignIn/Email ann@x.org");
        s.Run("type " + Auth + "SignIn/Password bad");
        s.Run("press " + Auth + "SignIn/Submit");
        Until(s, () => s.Run("show").Contains(Auth + "SignIn/Feedback: Wrong email or password."));
        s.Run("type " + Auth + "SignIn/Password pw");
        s.Run("press " + Auth + "SignIn/Submit");
        Until(s, () => called);
        Assert.False(Screen().IsShowing);
        Assert.Equal("ann", UserAuthentication.Username);
    }

    [Fact]
    public void RecoverAndRegisterAnswerInTheirTabsAndRegisterSignsIn()
    {
        Register("ann");
        var s = Open();
        // Opened from the main menu this time, rather than through CustomShow.
        s.Run("press Canvas/Main/SignIn");
        s.Run("press " + Auth + "Tabs/RecoverTab");
        s.Run("type " + Auth + "Recover/Email bob@x.org");
        s.Run("press " + Auth + "Recover/Submit");
        Until(s, () => s.Run("show").Contains("Recover/Feedback: No player has that email."));
        s.Run("type " + Auth + "Recover/Email ann@x.org");
        s.Run("press " + Auth + "Recover/Submit");
        Until(s, () => s.Run("show").Contains("Recover/Feedback: We sent you an email"));
        s.Run("press " + Auth + "Tabs/RegisterTab");
        s.Run("type " + Auth + "Register/Username bob");
        // Reuses ann's email; the server rejects it, and no one is signed in afterwards.
        s.Run("type " + Auth + "Register/Email ann@x.org");
        s.Run("type " + Auth + "Register/Password pw");
        s.Run("press " + Auth + "Register/Submit");
        Until(s, () => s.Run("show").Contains("Register/Feedback: That email is already registered."));
        Assert.Equal(string.Empty, UserAuthentication.Username);
        s.Run("type " + Auth + "Register/Email bob@x.org");
        s.Run("press " + Auth + "Register/Submit");
        Until(s, () => !Screen().IsShowing);
        Assert.Equal("bob", UserAuthentication.Username);
    }

    [Fact]
    public void OfflineOrServerDownShowsTheOfflineMessage()
    {
        // In an offline session the SignIn button shows an alert instead of opening the screen.
        var s = Open(true);
        s.Run("press Canvas/Main/SignIn");
        Assert.False(Screen().IsShowing);
        Assert.Contains("Canvas/Alert/Box/Message: You are offline.", s.Run("show"));
        s = Open();
        // The server stops after the screen opens, so the submit fails on the network and shows
        // the offline text in the form itself.
        server.Dispose();
        s.Run("press Canvas/Main/SignIn");
        s.Run("type " + Auth + "SignIn/Email ann@x.org");
        s.Run("type " + Auth + "SignIn/Password pw");
        s.Run("press " + Auth + "SignIn/Submit");
        Until(s, () => s.Run("show").Contains("SignIn/Feedback: You are offline."));
    }

    [Fact]
    public void CommunityListsOthersPublicLevelsBestFirstAndPlaysOne()
    {
        // Six levels: Secret is private and Mine belongs to ann, who is viewing. After eve's votes
        // (Lake 5, Hills 3, Meh -9, Bad -10) the All list holds Lake, Hills and Meh in that order;
        // Bad at -10 is left out while Meh at -9 stays.
        Level("1.sav", "bob", "Hills", true);
        Level("2.sav", "carl", "Lake", true);
        Level("3.sav", "bob", "Secret", false);
        Level("4.sav", "dan", "Bad", true);
        Level("5.sav", "dan", "Meh", true);
        Level("6.sav", "ann", "Mine", true);
        string voter = Register("eve");
        var votes = new Dictionary<string, string> { { "1", "3" }, { "2", "5" }, { "4", "-10" }, { "5", "-9" } };
        foreach (var vote in votes)
        {
            Post("vote", "username", "eve", "token", voter, "id", vote.Key, "rating", vote.Value);
        }
        var s = Open();
        SignIn("ann");
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        // Keeps the text after the first ": " on each row's title line.
        string[] titles = s.Run("show").Split('\n').Where(l => l.Contains("CommunityLevel(Clone)") && l.Contains("/Title: ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
        Assert.Equal(new[] { "Lake", "Hills", "Meh" }, titles);
        // The path without a suffix resolves to the top row, which is Lake.
        s.Run("press Canvas/Community/Lists/All/Scroll/Content/CommunityLevel(Clone)/Play");
        Until(s, () => Game.InstanceWithoutCreate != null && Game.InstanceWithoutCreate.IsPlaying);
        Assert.Equal(GameSetupType.Save, GameSetup.Current.SetupType);
        Assert.Equal("Lake", Game.InstanceWithoutCreate.City.Title);
    }

    [Fact]
    public void RowsShowRatingVoteThumbnailAndTooltipAndMineListsOwnLevels()
    {
        // The thumbnail is 16384 zero characters, compressed with ZipHelper and base64-encoded.
        Level("1.sav", "bob", "Hills", true, Convert.ToBase64String(ZipHelper.CompressString(new string('\0', 64 * 64 * 4))));
        Level("2.sav", "ann", "Draft", false);
        var s = Open();
        SignIn("ann");
        Post("vote", "username", "eve", "token", Register("eve"), "id", "1", "rating", "2");
        // eve votes +2 and ann -1, for a total of 1. Only ann's own down vote should be marked on
        // the row. SignIn left ann's token in PlayerPrefs under "Token".
        Post("vote", "username", "ann", "token", PlayerPrefs.GetString("Token"), "id", "1", "rating", "-1");
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        const string row = "Canvas/Community/Lists/All/Scroll/Content/CommunityLevel(Clone)/";
        string shown = s.Run("show");
        Assert.Contains(row + "Author: bob", shown);
        Assert.Contains(row + "Rating/Total: 1", shown);
        Assert.Contains(row + "Rating/Down/Voted: *", shown);
        Assert.DoesNotContain(row + "Rating/Up/Voted", shown);
        Assert.NotNull(Session.Find(row + "Thumbnail").GetComponent<RawImage>().texture);
        // The tooltip carries the level's description, which Level sets to the title plus " text".
        Assert.Equal("Hills text", Session.Find(row.TrimEnd('/')).GetComponent<TooltipContent>().text);
        s.Run("press Canvas/Community/Lists/Tabs/MineTab");
        // Draft is private, yet it appears under Mine because ann wrote it.
        Assert.Contains("Canvas/Community/Lists/Mine/Scroll/Content/CommunityLevel(Clone)/Title: Draft", s.Run("show"));
    }

    [Fact]
    public void PlayersVoteFromTheRowAgainToTakeItBackAndOfflineShowsTheMessage()
    {
        Level("1.sav", "bob", "Hills", true);
        Level("2.sav", "bob", "Lake", true);
        // Adding "#2" to this path addresses the second row with the same name.
        const string row = "Canvas/Community/Lists/All/Scroll/Content/CommunityLevel(Clone)";
        var s = Open();
        SignIn("ann");
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        // ann votes up on the first row and down on the second, giving totals of 1 and -1, each
        // with ann's marker.
        Vote(s, row + "/Rating/Up");
        Vote(s, row + "#2/Rating/Down");
        string shown = s.Run("show");
        Assert.Contains(row + "/Rating/Total: 1", shown);
        Assert.Contains(row + "/Rating/Up/Voted: *", shown);
        Assert.Contains(row + "#2/Rating/Total: -1", shown);
        Assert.Contains(row + "#2/Rating/Down/Voted: *", shown);
        s.Run("press Canvas/Community/Close");
        SignIn("eve");
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        // Votes are kept per player, so eve sees no markers on ann's votes.
        Assert.DoesNotContain("/Voted", s.Run("show"));
        Vote(s, row + "/Rating/Up");
        Assert.Contains(row + "/Rating/Total: 2", s.Run("show"));
        // A second up vote by eve takes back her first, so the total goes from 2 back to 1. Her
        // down vote on the second row makes it -2.
        Vote(s, row + "/Rating/Up");
        Vote(s, row + "#2/Rating/Down");
        // A fresh session fetches the totals from the server again and still shows eve's own
        // marker, only on the second row's Down.
        s = Open();
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        shown = s.Run("show");
        Assert.Contains(row + "/Rating/Total: 1", shown);
        Assert.DoesNotContain(row + "/Rating/Up/Voted", shown);
        Assert.Contains(row + "#2/Rating/Total: -2", shown);
        Assert.Contains(row + "#2/Rating/Down/Voted: *", shown);
        // With the server stopped, a vote shows the offline alert and leaves both the total and
        // the markers as they were.
        server.Dispose();
        Vote(s, row + "/Rating/Down");
        shown = s.Run("show");
        Assert.Contains("Canvas/Alert/Box/Message: You are offline.", shown);
        Assert.Contains(row + "/Rating/Total: 1", shown);
        Assert.DoesNotContain(row + "/Rating/Down/Voted", shown);
    }

    [Fact]
    public void EditKeepsTheIdForTheAuthorAndCopiesAfterConfirmForOthers()
    {
        Level("1.sav", "bob", "Hills", true);
        Level("2.sav", "ann", "Mine", true);
        var s = Open();
        SignIn("ann");
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        // The first All row is bob's Hills, since ann's own level is not listed there. Editing
        // another player's level asks first; Yes opens the editor with an empty CityId, meaning a
        // new copy.
        s.Run("press Canvas/Community/Lists/All/Scroll/Content/CommunityLevel(Clone)/Edit");
        Assert.Contains("Canvas/Alert/Box/Message: This level belongs to another player.", s.Run("show"));
        s.Run("press Canvas/Alert/Box/Yes");
        Until(s, () => Game.InstanceWithoutCreate != null && Game.InstanceWithoutCreate.IsPlaying);
        Assert.Equal(GameSetupType.Editor, GameSetup.Current.SetupType);
        Assert.Equal(string.Empty, GameSetup.Current.CityId);
        s = Open();
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        s.Run("press Canvas/Community/Lists/Tabs/MineTab");
        // ann's own level opens without a prompt and keeps id "2", the name of its file without
        // the extension.
        s.Run("press Canvas/Community/Lists/Mine/Scroll/Content/CommunityLevel(Clone)/Edit");
        Until(s, () => Game.InstanceWithoutCreate != null && Game.InstanceWithoutCreate.IsPlaying);
        Assert.Equal("2", GameSetup.Current.CityId);
        Assert.Equal("Mine", Game.InstanceWithoutCreate.City.Title);
    }

    [Fact]
    public void FailedDownloadShowsTheOfflineMessage()
    {
        Level("1.sav", "bob", "Hills", true);
        var s = Open();
        SignIn("ann");
        s.Run("press Canvas/Main/Community");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        // The file is deleted after the list has loaded, so the download fails and no game starts.
        File.Delete(Path.Combine(dir, "CustomLevels", "1.sav"));
        s.Run("press Canvas/Community/Lists/All/Scroll/Content/CommunityLevel(Clone)/Play");
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
        Assert.Contains("Canvas/Alert/Box/Message: You are offline.", s.Run("show"));
        Assert.Null(Game.InstanceWithoutCreate);
    }

    private static AuthenticationScreen Screen()
    {
        return Session.Find("Canvas/Authentication").GetComponent<AuthenticationScreen>();
    }

    private Session Open(bool offline = false)
    {
        var s = new Session(dir, offline);
        // Set after the Session is created, so every request made from this point on goes to this
        // test's server.
        WebRequests.ServerUrl = url;
        return s;
    }

    /// <summary>
    /// Frames until done, giving the server real time to answer.
    /// </summary>
    private static void Until(Session s, Func<bool> done)
    {
        // Each pass runs one frame, then sleeps a millisecond so the server's thread can answer.
        // The test fails once ten seconds of wall-clock time have passed.
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out");
            s.Wait(Session.Step);
            Thread.Sleep(1);
        }
    }

    private static void Vote(Session s, string button)
    {
        s.Run("press " + button);
        // Votes go to the server, so this waits until the request screen closes.
        Until(s, () => !AsyncRequestScreen.Instance.IsShowing);
    }

    /// <summary>
    /// Fields come in name-value pairs, so the count must be even. The call blocks on .Result until
    /// the server's JSON reply is read.
    /// </summary>
    private Dictionary<string, object> Post(string action, params string[] fields)
    {
        var form = new Dictionary<string, string>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            form[fields[i]] = fields[i + 1];
        }
        using (var client = new HttpClient())
        {
            string json = client.PostAsync(url + action, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
            return (Dictionary<string, object>)Json.Deserialize(json);
        }
    }

    private string Register(string name)
    {
        return (string)Post("register", "username", name, "email", name + "@x.org", "password", "pw")["token"];
    }

    private void SignIn(string name)
    {
        // Creates a fresh account and logs it in with its token, without going through the sign-in
        // screen.
        UserAuthentication.Login(name, Register(name));
    }

    private void Level(string file, string author, string title, bool isPublic, string thumbnail = null)
    {
        // Each level is a 16-tile city. Its description is the title plus " text", and its public
        // flag is part of the city data. The file name serves as the level's id.
        string city = Json.Serialize(new Dictionary<string, object> { { "Size", 16 }, { "Title", title }, { "Description", title + " text" }, { "IsPublic", isPublic } });
        Directory.CreateDirectory(Path.Combine(dir, "CustomLevels"));
        File.WriteAllText(Path.Combine(dir, "CustomLevels", file), SaveData.CreateFromEditor(null, thumbnail, author, string.Empty, city).Serialize());
    }
}
