/*
 * Assembles the menu scene in code: Build adds the MenuScene root, gives it the menu city text and
 * a city from GameBuilder.BuildCity, then calls Shared for the objects both scenes need and builds
 * each screen under the canvas that Shared returns. Screens are built before the main buttons
 * because every main button is wired to a method of a screen or of MenuScene that must already
 * exist. Template rows (save rows, scenario items, community items) are made once through
 * Ui.Prefab and handed to the screens that list them. Most private fields are filled with Ui.Set
 * by field name, so those strings must match the components' field names.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The "Menu" scene as its scene file holds it: MenuScene with its (not simulated) menu city, the
/// main buttons, the sandbox, scenario, load-game, sign-in and community screens, and the shared
/// objects both scenes have (string table, alert box, fader, sound, tooltip, wait screen).
/// </summary>
public static class MenuBuilder
{
    /// <summary>
    /// Session registers this as the builder of the "Menu" scene, so it runs each time that scene
    /// loads.
    /// </summary>
    public static void Build()
    {
        MenuScene menu = Ui.Root("Menu").AddComponent<MenuScene>();
        menu.menuCity = Resources.Load<TextAsset>("Cities/menu");
        menu.city = GameBuilder.BuildCity(false);
        // Passing false leaves the camera without Quake; every screen below is parented to the
        // returned canvas transform.
        Transform canvas = Shared(false);

        Transform main = Ui.Child(canvas, "Main").transform;
        Ui.Label(main, "Title", "@menu_title");
        SandboxScreen sandbox = Sandbox(canvas);
        ChooseScenarioScreen scenarios = Scenarios(canvas);
        LoadGameScreen load = Ui.Screen<LoadGameScreen>(canvas, "LoadGame");
        load.content = Ui.Child(load.transform, "Saves").transform;
        // False gives load-only rows with no overwrite button, which suits a load screen.
        load.rowPrefab = SaveRow(false);
        Ui.Button(load.transform, "Close", "@word_close", load.Hide);
        AuthenticationScreen signIn = SignIn(canvas);
        BaseScreen community = Community(canvas, signIn);

        // MenuScene keeps these four screens; the community screen is not stored and is reached
        // only through its main button.
        menu.sandboxScreen = sandbox;
        menu.playScenariosScreen = scenarios;
        menu.loadGameScreen = load;
        menu.authenticationScreen = signIn;
        Ui.Button(main, "Sandbox", "@menu_sandbox", sandbox.Show);
        Ui.Button(main, "Scenarios", "@menu_scenarios", scenarios.Show);
        Ui.Button(main, "Load", "@menu_load", load.Show);
        Ui.Button(main, "Editor", "@menu_editor", menu.NewEditorLevel);
        Ui.Button(main, "Community", "@menu_community", community.Show);
        Ui.Button(main, "SignIn", "@menu_sign_in", signIn.Show);
        Ui.Button(main, "Quit", "@menu_quit", menu.MenuExit);
        // Called once every object has been created and wired.
        Ui.ActivateRoots();
    }

    /// <summary>
    /// Objects both scenes hold: camera, event system, string table, sound, and on the canvas the
    /// alert box, fader, tooltip and wait screen; in the game the camera shakes (Quake). Returns
    /// the canvas.
    /// </summary>
    public static Transform Shared(bool quake)
    {
        GameObject camera = Ui.Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Quake is added only on request; Build passes false.
        if (quake)
        {
            camera.AddComponent<Quake>();
        }
        Ui.Root("EventSystem").AddComponent<EventSystem>();

        StringTable table = Ui.Root("StringTable").AddComponent<StringTable>();
        table.currentLanguage = LocalizedStringLanguage.English;
        table.fallbackLanguage = LocalizedStringLanguage.English;
        table.languageNames = new[] { "English", "Galician", "Greek", "Italian", "Portuguese", "Spanish", "Turkish", "French", "Catalan", "German" };
        // Flags are converted in the same order as languageNames, so flags[i] is the sprite looked
        // up by the name at languageNames[i], ten entries in all.
        table.flags = Array.ConvertAll(table.languageNames, Ui.Sprite);

        GameObject sound = Ui.Root("Sound");
        SoundManager sounds = sound.AddComponent<SoundManager>();
        sounds.source = sound.AddComponent<AudioSource>();
        // Each name is written by Ui.Set into the SoundManager field of that name. Each clip holds
        // 44100 samples on one channel at 44100 Hz, which lasts one second.
        foreach (string clip in new[] { "badSound", "createSound", "destroySound", "explosionSound", "goodSound", "menuSound", "music", "neutralSound", "rumbleSound" })
        {
            Ui.Set(sounds, clip, AudioClip.Create(clip, 44100, 1, 44100, false));
        }

        GameObject root = Ui.Root("Canvas", true);
        Canvas canvas = root.AddComponent<Canvas>();
        Transform t = root.transform;
        Type[] sections = { typeof(DecoratorCommon), typeof(DecoratorEducationObjective), typeof(DecoratorEnergyObjective), typeof(DecoratorFireMenObjective), typeof(DecoratorHealthObjective), typeof(DecoratorIncomeObjective), typeof(DecoratorInternetObjective), typeof(DecoratorMoneyObjective), typeof(DecoratorPhoneObjective), typeof(DecoratorPoliceObjective), typeof(DecoratorPollutionObjective), typeof(DecoratorPopulationObjective) };
        // Each of the twelve types yields an entry whose Id is type.ToString(), the full type
        // name, and whose sprite is looked up by that same string.
        Ui.Set(Ui.Root("Icons").AddComponent<IconHelper>(), "entries", Array.ConvertAll(sections, type => new IconHelper.IconHelperEntry { Id = type.ToString(), Sprite = Ui.Sprite(type.ToString()) }));

        AlertBox alert = Ui.Add<AlertBox>(t, "Alert");
        alert.box = Ui.Child(alert.transform, "Box").gameObject;
        alert.messageLabel = Ui.Label(alert.box.transform, "Message", string.Empty);
        // The No, Yes and Ok buttons start with empty text and sit inside Box beside the message
        // label.
        alert.noButton = Ui.Button(alert.box.transform, "No", string.Empty);
        alert.yesButton = Ui.Button(alert.box.transform, "Yes", string.Empty);
        alert.okButton = Ui.Button(alert.box.transform, "Ok", string.Empty);

        GameObject wait = Ui.Child(t, "Wait");
        wait.AddComponent<AsyncRequestScreen>();

        Tooltip tooltip = Ui.Add<Tooltip>(t, "Tooltip");
        // These tooltip fields are set by name, so each string must match a Tooltip field of a
        // compatible type.
        Ui.Set(tooltip, "canvas", canvas);
        Ui.Set(tooltip, "canvasGroup", tooltip.gameObject.AddComponent<CanvasGroup>());
        Ui.Set(tooltip, "rectTransform", tooltip.GetComponent<RectTransform>());
        Ui.Set(tooltip, "anchor", Ui.Child(tooltip.transform, "Anchor").transform);
        Ui.Set(tooltip, "triangle", Ui.Child(tooltip.transform, "Triangle"));
        Ui.Set(tooltip, "triangleTop", Ui.Child(tooltip.transform, "TriangleTop"));
        Ui.Set(tooltip, "label", Ui.Add<LocalizedTextBoxPro>(tooltip.transform, "Label"));
        // Two widths, 150 and 300, are set here for the tooltip.
        Ui.Set(tooltip, "smallWidth", 150);
        Ui.Set(tooltip, "largeWidth", 300);

        ScreenFader fader = Ui.Add<ScreenFader>(t, "Fader");
        fader.canvasGroup = fader.gameObject.AddComponent<CanvasGroup>();
        // The fader starts fully opaque at alpha 1; Session.Print skips only groups whose alpha is
        // 0 or less.
        fader.canvasGroup.alpha = 1f;
        return t;
    }

    /// <summary>
    /// A row of a save list: title, date, a load button and, on the pause screen, an overwrite one.
    /// </summary>
    public static SaveLoadButton SaveRow(bool canOverwrite)
    {
        // The returned row is a template that a screen holds as its row prefab, as
        // LoadGameScreen.rowPrefab does above.
        GameObject go = Ui.Prefab("Save");
        SaveLoadButton row = go.AddComponent<SaveLoadButton>();
        row.titleLabel = Ui.Label(go.transform, "Title", string.Empty);
        row.dateLabel = Ui.Label(go.transform, "Date", string.Empty);
        row.loadButton = Ui.Button(go.transform, "Load", "@word_load");
        // Without canOverwrite, overwriteButton is never assigned.
        if (canOverwrite)
        {
            row.overwriteButton = Ui.Button(go.transform, "Overwrite", "@word_overwrite");
        }
        return row;
    }

    private static SandboxScreen Sandbox(Transform canvas)
    {
        SandboxScreen screen = Ui.Screen<SandboxScreen>(canvas, "Sandbox");
        Transform t = screen.transform;
        Ui.Label(t, "Header", "@sandbox_title");
        screen.titleField = Ui.Input(t, "CityName");
        ToggleGroup sizes = Ui.Add<ToggleGroup>(t, "Sizes");
        screen.terrainSizes = new[] { 32, 64, 128 };
        // Toggles are named Size32, Size64 and Size128 with labels such as "64 x 64". Only 64
        // starts on, and sizeToggles[i] matches terrainSizes[i], so the screen can map a toggle
        // back to its size by index.
        screen.sizeToggles = Array.ConvertAll(screen.terrainSizes, size => Ui.Toggle(sizes.transform, "Size" + size, size + " x " + size, size == 64, sizes));
        foreach (Toggle toggle in screen.sizeToggles)
        {
            toggle.gameObject.AddComponent<ToggleText>();
        }
        screen.unlimitedMoneyToggle = Ui.Toggle(t, "UnlimitedMoney", "@sandbox_unlimited_money");
        screen.budgetField = Ui.Input(t, "Budget");
        // The budget field starts with the text 100000.
        screen.budgetField.text = "100000";
        screen.budgetField.gameObject.AddComponent<NumberInputField>();
        Button play = Ui.Button(t, "Play", "@word_play", screen.Play);
        // Tab on the city name moves to the budget, and Return on the budget presses Play; the
        // name field has no submit button.
        TabEnter(screen.titleField, screen.budgetField, null);
        TabEnter(screen.budgetField, null, play);
        Ui.Button(t, "Close", "@word_close", screen.Hide);
        return screen;
    }

    /// <summary>
    /// Adds InputFieldTabEnter to the field and sets its nextField and submitButton; callers pass
    /// null for next on a tab's last field and null for submit on earlier fields.
    /// </summary>
    private static void TabEnter(InputField field, InputField next, Button submit)
    {
        InputFieldTabEnter tab = field.gameObject.AddComponent<InputFieldTabEnter>();
        Ui.Set(tab, "nextField", next);
        Ui.Set(tab, "submitButton", submit);
    }

    private static ChooseScenarioScreen Scenarios(Transform canvas)
    {
        ChooseScenarioScreen screen = Ui.Screen<ChooseScenarioScreen>(canvas, "Scenarios");
        Transform t = screen.transform;
        Ui.Label(t, "Header", "@scenarios_title");
        ToggleGroup group = Ui.Add<ToggleGroup>(t, "Difficulty");
        // The order is Easy, Normal, Hard, with Normal on at the start.
        screen.difficultyToggles = new[]
        {
            Ui.Toggle(group.transform, "Easy", "@word_easy", false, group),
            Ui.Toggle(group.transform, "Normal", "@word_normal", true, group),
            Ui.Toggle(group.transform, "Hard", "@word_hard", false, group)
        };
        screen.content = Ui.Child(t, "Levels").transform;
        // The scenario item template carries an Image and a Button on its root plus three labels;
        // itemPrefab holds the Button.
        GameObject item = Ui.Prefab("Level");
        item.AddComponent<Image>();
        screen.itemPrefab = item.AddComponent<Button>();
        Ui.Label(item.transform, "Title", string.Empty);
        Ui.Label(item.transform, "Description", string.Empty);
        Ui.Label(item.transform, "Cleared", "@word_cleared");
        Ui.Button(t, "Close", "@word_close", screen.Hide);
        return screen;
    }

    /// <summary>
    /// Three tabs (sign in, register, recover) whose fields set the screen's properties when
    /// their edit ends; Tab moves to the next field and Return presses the tab's button.
    /// </summary>
    private static AuthenticationScreen SignIn(Transform canvas)
    {
        AuthenticationScreen screen = Ui.Screen<AuthenticationScreen>(canvas, "Authentication");
        Transform t = screen.transform;
        Ui.Set(screen, "badColor", new Color(0.8f, 0.27f, 0.27f));
        Ui.Set(screen, "goodColor", new Color(0.29f, 0.57f, 0.27f));
        GameObject wait = Ui.Child(t, "Waiting", false);
        Ui.Label(wait.transform, "Text", "@word_please_wait");
        Ui.Set(screen, "waitPanel", wait);

        ToggleGroup tabs = Ui.Add<ToggleGroup>(t, "Tabs");
        string[] names = { "SignIn", "Register", "Recover" };
        GameObject[] bodies = new GameObject[3];
        // Builds one toggle and one body per name. SignIn gives the toggle SignInTab, the text
        // @auth_signin and the body SignIn. Only index 0 starts on, so the sign-in tab opens
        // first.
        for (int i = 0; i < 3; i++)
        {
            Ui.Toggle(tabs.transform, names[i] + "Tab", "@auth_" + names[i].ToLowerInvariant(), i == 0, tabs).gameObject.AddComponent<ToggleText>();
            bodies[i] = Ui.Child(t, names[i]);
        }
        TabManager manager = tabs.gameObject.AddComponent<TabManager>();
        // bodies keeps the same order as the tab toggles, so the TabManager pairs each toggle with
        // its body by position.
        Ui.Set(manager, "bodies", bodies);
        Ui.Set(screen, "tabManager", manager);

        Transform b = bodies[0].transform;
        // The last argument is the compiled setter name of a screen property, set_ followed by its
        // name, so renaming a property means renaming this string.
        InputField email = Ui.Input(b, "Email", screen, "set_SigninEmail");
        InputField password = Ui.Input(b, "Password", screen, "set_SigninPassword");
        Button signIn = Ui.Button(b, "Submit", "@auth_signin", screen.ClickSignin);
        Ui.Set(screen, "signinFeedback", Ui.Label(b, "Feedback", string.Empty));
        TabEnter(email, password, null);
        TabEnter(password, null, signIn);
        // Only the sign-in email and password and the recover email, set a little below, go to
        // firstText, secondText and thirdText; the register fields are not given to these three.
        Ui.Set(screen, "firstText", email);
        Ui.Set(screen, "secondText", password);

        b = bodies[1].transform;
        InputField user = Ui.Input(b, "Username", screen, "set_RegisterUsername");
        InputField regEmail = Ui.Input(b, "Email", screen, "set_RegisterEmail");
        InputField regPassword = Ui.Input(b, "Password", screen, "set_RegisterPassword");
        Button register = Ui.Button(b, "Submit", "@auth_register", screen.ClickRegister);
        Ui.Set(screen, "registerFeedback", Ui.Label(b, "Feedback", string.Empty));
        TabEnter(user, regEmail, null);
        TabEnter(regEmail, regPassword, null);
        // Return on the register password presses its Submit, while Tab walks username, then
        // email, then password.
        TabEnter(regPassword, null, register);

        b = bodies[2].transform;
        InputField recover = Ui.Input(b, "Email", screen, "set_RecoverEmail");
        Button send = Ui.Button(b, "Submit", "@auth_recover", screen.ClickRecover);
        Ui.Set(screen, "recoverFeedback", Ui.Label(b, "Feedback", string.Empty));
        TabEnter(recover, null, send);
        Ui.Set(screen, "thirdText", recover);
        Ui.Button(t, "Close", "@word_close", screen.Hide);
        return screen;
    }

    /// <summary>
    /// The community levels: a tab of other players' levels and one of the player's own. The lists
    /// are rebuilt each time the screen opens (its OnShow turns them off and on); clicking the
    /// "mine" tab while it is disabled asks the player to sign in.
    /// </summary>
    private static BaseScreen Community(Transform canvas, AuthenticationScreen signIn)
    {
        BaseScreen screen = Ui.Screen<BaseScreen>(canvas, "Community");
        Transform t = screen.transform;
        GameObject lists = Ui.Child(t, "Lists");
        ToggleGroup tabs = Ui.Add<ToggleGroup>(lists.transform, "Tabs");
        // All starts on and Mine off, and both share one ToggleGroup, so only one tab is on at a
        // time.
        Toggle all = Ui.Toggle(tabs.transform, "AllTab", "@community_all", true, tabs);
        Toggle mine = Ui.Toggle(tabs.transform, "MineTab", "@community_mine", false, tabs);
        all.gameObject.AddComponent<ToggleText>();
        mine.gameObject.AddComponent<ToggleText>();
        TabInactiveClick inactive = mine.gameObject.AddComponent<TabInactiveClick>();
        // The Mine tab's TabInactiveClick opens the sign-in screen.
        inactive.onClick.AddPersistentListener(signIn.Show);
        // One item template serves both lists.
        EditorLevelListWidgetItem item = CommunityItem();
        TabManager manager = tabs.gameObject.AddComponent<TabManager>();
        // Bodies are listed All first, then Mine, in the same order as the tabs.
        Ui.Set(manager, "bodies", new[] { LevelList(lists.transform, "All", false, item), LevelList(lists.transform, "Mine", true, item) });

        // Listeners run in the order they are added, so the lists go inactive and then active
        // again; with the order swapped they would end up inactive.
        screen.OnShow.AddPersistentListener<bool>(lists.SetActive, false);
        screen.OnShow.AddPersistentListener<bool>(lists.SetActive, true);
        Ui.Button(t, "Close", "@word_close", screen.Hide);
        return screen;
    }

    /// <summary>
    /// Builds a level list widget for one tab; mine sets isMyLevels, and the scroll view's content
    /// transform comes back through the out parameter.
    /// </summary>
    private static GameObject LevelList(Transform parent, string name, bool mine, EditorLevelListWidgetItem item)
    {
        EditorLevelListWidget list = Ui.Add<EditorLevelListWidget>(parent, name);
        list.isMyLevels = mine;
        Transform content;
        Ui.Set(list, "scrollRect", Ui.Scroll(list.transform, "Scroll", out content));
        Ui.Set(list, "content", content);
        Ui.Set(list, "emptyNotification", Ui.Label(list.transform, "Empty", "@community_empty").gameObject);
        Ui.Set(list, "prefab", item);
        return list.gameObject;
    }

    private static EditorLevelListWidgetItem CommunityItem()
    {
        GameObject go = Ui.Prefab("CommunityLevel");
        go.AddComponent<TooltipContent>();
        EditorLevelListWidgetItem item = go.AddComponent<EditorLevelListWidgetItem>();
        Transform t = go.transform;
        Ui.Set(item, "titleLabel", Ui.Label(t, "Title", string.Empty));
        Ui.Set(item, "usernameLabel", Ui.Label(t, "Author", string.Empty));
        Ui.Set(item, "thumbnailImage", Ui.Add<RawImage>(t, "Thumbnail"));
        RatingWidget rating = Ui.Add<RatingWidget>(t, "Rating");
        Ui.Set(rating, "ratingLabel", Ui.Label(rating.transform, "Total", string.Empty));
        // Each vote button holds a Voted label reading "*", and that label's game object is what
        // the rating stores as upVoted or downVoted.
        Ui.Set(rating, "upVoted", Ui.Label(Ui.Button(rating.transform, "Up", "+", rating.VoteUp).transform, "Voted", "*").gameObject);
        Ui.Set(rating, "downVoted", Ui.Label(Ui.Button(rating.transform, "Down", "-", rating.VoteDown).transform, "Voted", "*").gameObject);
        Ui.Set(item, "ratingWidget", rating);
        // Play and Edit get no click handler here; the item receives them through its playButton
        // and editButton fields.
        Ui.Set(item, "playButton", Ui.Button(t, "Play", "@word_play"));
        Ui.Set(item, "editButton", Ui.Button(t, "Edit", "@word_edit"));
        return item;
    }
}
