/*
 * Base for UI buttons that load or save a game, putting a confirmation dialog in front of any step
 * that could lose progress. A load with no running game starts at once, and a load during play
 * asks first. A save needs a running game with a city and asks before replacing an existing save
 * path. It writes a new save record, and only after that write reports success does it delete the
 * replaced file and fire OnSaveComplete.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class BaseSaveLoadButton : MonoBehaviour
{
    public UnityEvent OnSaveComplete;

    protected void LoadGame(SaveData saveData)
    {
        if (Game.InstanceWithoutCreate == null)
        {
            // With no game running there is nothing to lose, so the load skips the confirmation.
            ActualLoad(saveData);
            return;
        }

        // In game, confirm first
        MonoSingleton<AlertBox>.Instance.ShowConfirm("@warning_load_ingame", () => ActualLoad(saveData), "@word_no", "@word_yes");
    }

    protected void SaveGame(string pathToReplace)
    {
        if (Game.InstanceWithoutCreate == null)
        {
            Debug.Log("Not currently in game mode");
            return;
        }

        City city = Game.InstanceWithoutCreate.City;
        if (city == null)
        {
            Debug.Log("No city found to save");
            return;
        }

        if (!string.IsNullOrEmpty(pathToReplace))
        {
            MonoSingleton<AlertBox>.Instance.ShowConfirm("@warning_overwrite_save", () => ActualSave(pathToReplace, city), "@word_no", "@word_yes");
        }
        else
        {
            ActualSave(pathToReplace, city);
        }
    }

    private void ActualLoad(SaveData saveData)
    {
        if (saveData.IsComplete)
        {
            Game.Play(GameSetup.ForSaveData(saveData));
        }
        else
        {
            // An entry not marked IsComplete is read again from its path before play, so a partly
            // filled list entry still starts a full game.
            SaveData loadedSaveData = SaveData.LoadFromFile(saveData.path);
            Game.Play(GameSetup.ForSaveData(loadedSaveData));
        }
    }
    
    private void ActualSave(string pathToReplace, City city)
    {
        Level level = Game.Instance.Setup.Level;
        // A city with no level stores an empty level name and uses the city's own title.
        string levelName = level != null ? level.name : string.Empty;
        string levelTitle = level != null ? level.levelTitle : city.Title;

        GameDifficulty difficulty = Game.Instance.Setup.Difficulty;

        string cityString = city.Save();

        string levelBehaviours = string.Empty;
        // Level behaviours are written into the save only when there is no named level to rebuild
        // them from.
        if (string.IsNullOrEmpty(levelName))
        {
            var behaviours = city.GetComponentInChildren<LevelBehaviours>();
            if (behaviours != null)
            {
                levelBehaviours = behaviours.Serialize();
            }
        }

        SaveData newSaveData = SaveData.CreateFromLevel(levelName, levelBehaviours, levelTitle, difficulty, cityString);
        if (newSaveData.Save())
        {
            // The old file is deleted only when Save reports success, so a failed save leaves the
            // earlier file on disk.
            if (!string.IsNullOrEmpty(pathToReplace))
            {
                System.IO.File.Delete(pathToReplace);
            }
            OnSaveComplete.Invoke();
        }
    }
}
