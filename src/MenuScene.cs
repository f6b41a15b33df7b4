/*
 * Drives the main menu scene. On start it logs out offline when there is no network, starts music,
 * fades in and builds the background city from a text asset. Each frame, Escape closes the first
 * open dialog or screen in a fixed order, and with none open it asks to quit. Escape is ignored
 * while the async request screen is showing.
 */
using UnityEngine;

public class MenuScene : MonoBehaviour {
    /// <summary>
    /// When set before the scene loads, the next fade-in is instant and the flag is cleared, so
    /// later menu loads fade in normally.
    /// </summary>
    public static bool FirstTime = false;

    public TextAsset menuCity;
    public City city;
    public SandboxScreen sandboxScreen;
    public ChooseScenarioScreen playScenariosScreen;
    public AuthenticationScreen authenticationScreen;
    public BaseScreen loadGameScreen;

    void Start() {
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            UserAuthentication.OfflineLogout();
        }

        MonoSingleton<SoundManager>.Instance.PlayMusic();

        if(FirstTime) {
            MonoSingleton<ScreenFader>.Instance.FadeInInstant();
            FirstTime = false;
        } else {
            MonoSingleton<ScreenFader>.Instance.FadeIn();
        }

        city.Initialize(menuCity.text);
    }

    void Update() {
        // Escape is ignored entirely while a request is in progress.
        if(MonoSingleton<AsyncRequestScreen>.Instance.IsShowing) {
            return;
        }

        if(Input.GetKeyDown(KeyCode.Escape)) {
            // Checked in priority order: the alert box first, then each screen; only one is closed
            // per key press.
            if(MonoSingleton<AlertBox>.Instance.IsShowing) {
                MonoSingleton<AlertBox>.Instance.ChooseNo();
            } else if(authenticationScreen.IsShowing) {
                authenticationScreen.Hide();
            } else if(playScenariosScreen.IsShowing) {
                playScenariosScreen.Hide();
            } else if(loadGameScreen.IsShowing) {
                loadGameScreen.Hide();
            } else if(sandboxScreen.IsShowing) {
                sandboxScreen.Hide();
            } else {
                MenuExit();
            }
        }
    }

    public void NewEditorLevel() {
        Game.Play(GameSetup.ForEditorNew("Robin", 128));
    }

    public void MenuExit() {
        // Only a confirmed answer fades out the screen and quits once the fade is done.
        MonoSingleton<AlertBox>.Instance.ShowConfirm("@warning_exit_game", () => {
            MonoSingleton<ScreenFader>.Instance.FadeOut(Application.Quit);
        }, "@word_no", "@word_yes");
    }
}
