using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A load-game row, or the in-game save button. A row (made by LoadGameScreen) shows its save's
/// title in titleLabel and date in dateLabel; Initialize makes loadButton call Load and, on rows
/// of the pause screen, overwriteButton call SaveOver, so neither is wired in the scene. The save
/// button of the pause screen has no row data and its onClick calls SaveNew.
/// </summary>
public class SaveLoadButton : BaseSaveLoadButton
{
    public Text titleLabel;
    public Text dateLabel;
    public Button loadButton;
    public Button overwriteButton;

    private SaveData saveData;

    public void Initialize(SaveData saveData)
    {
        this.saveData = saveData;
        titleLabel.text = saveData.Title;
        dateLabel.text = MonoSingleton<StringTable>.Instance.LocalizeLongDate(saveData.Date);

        if (loadButton != null)
        {
            loadButton.onClick.AddListener(Load);
        }
        if (overwriteButton != null)
        {
            overwriteButton.onClick.AddListener(SaveOver);
        }
    }

    public void Load()
    {
        LoadGame(saveData);
    }

    public void SaveNew()
    {
        // SaveData.Save writes into persistentDataPath/Saves without creating it.
        Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        SaveGame(null);
    }

    public void SaveOver()
    {
        SaveGame(saveData.path);
    }
}
