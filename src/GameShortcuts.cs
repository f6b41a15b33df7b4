/*
 * Maps keyboard shortcuts to the `Game` component on the same object. `Awake` caches that
 * component. Each frame, input is ignored unless the game is playing and interaction is enabled;
 * then keys 1 to 3, on the main row or the keypad, set the speed and Space toggles pause.
 */
using UnityEngine;

public class GameShortcuts : MonoBehaviour
{
    private Game game;

    private void Awake()
    {
        // The `Game` component must be on this object; otherwise `game` is null and `Update`
        // throws.
        game = GetComponent<Game>();
    }

    private void Update()
    {
        if (!game.IsPlaying)
        {
            return;
        }

        if (game.IsInteractionDisabled)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
        {
            game.ChangeSpeed(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
        {
            game.ChangeSpeed(2);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
        {
            game.ChangeSpeed(3);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            game.TogglePaused();
        }
    }
}
