using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The new sandbox game screen. Expects a title InputField, one Toggle a terrain size
/// (sizeToggles[i] picks terrainSizes[i]), an unlimited-money Toggle, a budget InputField with a
/// NumberInputField on it, and a play Button whose onClick calls Play.
/// </summary>
public class SandboxScreen : BaseScreen
{
    public InputField titleField;
    public Toggle[] sizeToggles;
    public int[] terrainSizes;
    public Toggle unlimitedMoneyToggle;
    public InputField budgetField;

    public void Play()
    {
        GameSetup defaults = new GameSetup();

        // An empty title is passed as null, so the setup keeps its default title.
        string title = string.IsNullOrEmpty(titleField.text) ? null : titleField.text;

        // With no size toggle on, and with a budget that is not a number, the setup's defaults
        // apply.
        int terrainSize = defaults.TerrainSize;
        for (int i = 0; i < sizeToggles.Length; i++)
        {
            if (sizeToggles[i].isOn)
            {
                terrainSize = terrainSizes[i];
                break;
            }
        }

        int budget;
        if (!int.TryParse(budgetField.text, out budget))
        {
            budget = defaults.Budget;
        }

        Game.Play(GameSetup.ForSandbox(title, terrainSize, unlimitedMoneyToggle.isOn, budget));
    }
}
