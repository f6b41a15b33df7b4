/*
 * Fades the screen in on start, and fades out before quitting.
 */
using UnityEngine;

public class NewMenu : MonoBehaviour {

    void Start() {
        MonoSingleton<ScreenFader>.Instance.FadeIn();
    }

    public void MenuExit() {
        MonoSingleton<ScreenFader>.Instance.FadeOut(Application.Quit);
    }
}
