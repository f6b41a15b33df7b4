using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenario list of the menu. Expects a content Transform that holds the items, an item prefab
/// (a Button that plays its level, with the children "Title" and "Description", both Text, and
/// "Cleared", an object shown only when the level was cleared), and one Toggle a difficulty in
/// GameDifficulty order (Easy, Normal, Hard); with none on, the level is played on Hard, the
/// setup's default.
/// </summary>
public class ChooseScenarioScreen : BaseScreen
{
    public Transform content;
    public Button itemPrefab;
    public Toggle[] difficultyToggles;

    public override void Show()
    {
        base.Show();
        this.CreateItems();
    }

    public void Play(Level level)
    {
        GameDifficulty difficulty = GameDifficulty.Hard;
        for (int i = 0; i < this.difficultyToggles.Length; i++)
        {
            if (this.difficultyToggles[i].isOn)
            {
                difficulty = (GameDifficulty)i;
                break;
            }
        }
        Game.Play(GameSetup.ForLevel(level, difficulty));
    }

    /// <summary>
    /// Rebuilt on each Show, so a level cleared since the last visit shows as cleared.
    /// </summary>
    private void CreateItems()
    {
        foreach (Transform child in this.content)
        {
            Destroy(child.gameObject);
        }
        StringTable strings = MonoSingleton<StringTable>.Instance;
        foreach (Level level in Resources.LoadAll<Level>("Levels/").Where(l => l.active).OrderBy(l => l.order))
        {
            Level itemLevel = level;
            Button item = Instantiate(this.itemPrefab);
            item.name = level.Id;
            item.transform.SetParent(this.content, false);
            foreach (Transform child in item.transform)
            {
                switch (child.name)
                {
                    case "Title":
                        child.GetComponent<Text>().text = strings.Localize(level.levelTitle);
                        break;
                    case "Description":
                        child.GetComponent<Text>().text = strings.Localize(level.levelFlavourText);
                        break;
                    case "Cleared":
                        // ScenarioEndMessage sets the pref to 1 when the level is won.
                        child.gameObject.SetActive(PlayerPrefs.GetInt("Cleared_" + level.Id) == 1);
                        break;
                }
            }
            item.onClick.AddListener(() => this.Play(itemLevel));
        }
    }
}
