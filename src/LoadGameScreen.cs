using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lists the .sav files under persistentDataPath/Saves, newest first: one rowPrefab clone a
/// readable save, placed under content. The list is built on Start and on Show, and again by
/// Refresh, which each row's OnSaveComplete calls (wire the other save buttons' to it). Also used,
/// never shown, as the load list of the pause screen.
/// </summary>
public class LoadGameScreen : BaseScreen
{
    public Transform content;
    public SaveLoadButton rowPrefab;

    public override void Show()
    {
        base.Show();
        Refresh();
    }

    public void Refresh()
    {
        foreach (Transform row in content)
        {
            Destroy(row.gameObject);
        }

        string folder = Application.persistentDataPath + "/Saves";
        if (!Directory.Exists(folder))
        {
            return;
        }

        // Files that fail to read are left out of the list.
        var saves = Directory.GetFiles(folder, "*.sav")
            .Select(SaveData.LoadFromFile)
            .Where(saveData => saveData != null)
            .OrderByDescending(saveData => saveData.Date);

        foreach (SaveData saveData in saves)
        {
            SaveLoadButton row = Instantiate(rowPrefab);
            row.transform.SetParent(content, false);
            row.Initialize(saveData);
            row.OnSaveComplete.AddListener(Refresh);
        }
    }

    void Start()
    {
        Refresh();
    }
}
