/*
 * Holds one saved game or custom level and converts it to and from JSON. Factories build instances
 * from the editor or a level. `LoadFromFile` and `LoadFromJson` parse through `Deserialize` and
 * return null on any exception. `Serialize` writes the fields as a dictionary, with the city data
 * compressed by `ZipHelper` and Base64-encoded. `Decompress` passes through values that already
 * look like JSON, so uncompressed city data still loads. `Save` and `SaveEditor` write to the
 * Saves or CustomLevels folder under the persistent data path, naming each file from its date and
 * level id.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

public class SaveData
{
    /// <summary>
    /// Set only by `LoadFromFile`; instances from the other factories keep it null.
    /// </summary>
    public string path;

    private string author;
    private string cityData;
    private DateTime date;
    private GameDifficulty difficulty;
    private bool isComplete;
    private string levelBehavioursData;
    private string levelId;
    private string subtitle;
    private string thumbnailData;
    private string title;

    public string CityData => cityData;
    public DateTime Date => date;
    public GameDifficulty Difficulty => difficulty;
    public bool IsComplete => isComplete;
    public string LevelBehavioursData => levelBehavioursData;
    public string LevelId => levelId;
    public string Title { get { return title; } }

    private SaveData() { }

    public static SaveData CreateFromEditor(string levelData, string thumbnailData, string author, string title, string cityData)
    {
        var editorData = new SaveData();
        editorData.levelBehavioursData = levelData;
        editorData.thumbnailData = thumbnailData;
        editorData.author = author;
        editorData.title = title;
        editorData.difficulty = GameDifficulty.Hard;
        // The UTC timestamp also becomes the file name, so two saves in the same second with the
        // same level id overwrite each other.
        editorData.date = DateTime.UtcNow;
        editorData.cityData = cityData;
        // `Deserialize` doesn't read this flag, so instances loaded from JSON report false.
        editorData.isComplete = true;
        return editorData;
    }

    public static SaveData CreateFromLevel(string levelId, string levelBehavioursData, string title, GameDifficulty difficulty, string cityData)
    {
        var saveData = new SaveData();

        saveData.levelId = levelId;
        saveData.levelBehavioursData = levelBehavioursData;
        saveData.title = title;
        saveData.difficulty = difficulty;
        saveData.date = DateTime.UtcNow;
        saveData.cityData = cityData;
        saveData.isComplete = true;

        return saveData;
    }

    public static SaveData LoadFromFile(string path)
    {
        try
        {
            string fileContent = File.ReadAllText(path);
            var saveData = new SaveData();
            saveData.path = path;
            // The outer catch covers read failures such as a missing file, while
            // `ReadFromJsonComplete` covers parse failures; either way the caller gets null.
            if (saveData.ReadFromJsonComplete(fileContent))
            {
                return saveData;
            }
        }
        catch
        {
        }

        return null;
    }

    public static SaveData LoadFromJson(string json)
    {
        try
        {
            SaveData saveData = new SaveData();

            if (saveData.ReadFromJsonComplete(json))
            {
                return saveData;
            }
        }
        catch
        {
        }

        return null;
    }

    public string Compress(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        return Convert.ToBase64String(ZipHelper.CompressString(input));
    }

    public string Decompress(string input)
    {
        // Input starting with "{" or "[" is treated as plain JSON. Anything else must be valid
        // Base64, or `FromBase64String` throws.
        if (string.IsNullOrEmpty(input) || input.StartsWith("{") || input.StartsWith("["))
        {
            return input;
        }

        return ZipHelper.DecompressToString(Convert.FromBase64String(input));
    }

    public void Deserialize(string json)
    {
        // The cast yields null when the top-level JSON value is not an object.
        var data = Json.Deserialize(json) as Dictionary<string, object>;

        levelId = SerializationHelper.GetString(data, "Level", string.Empty);
        title = SerializationHelper.GetString(data, "Title", string.Empty);
        // A missing "Difficulty" key falls back to Hard.
        difficulty = (GameDifficulty)SerializationHelper.GetInt(data, "Difficulty", (int)GameDifficulty.Hard);
        string dateString = SerializationHelper.GetString(data, "Date", string.Empty);
        // Parsed with the invariant culture to match `Serialize`; an empty or missing date becomes
        // `default(DateTime)`.
        date = !string.IsNullOrEmpty(dateString) ? DateTime.Parse(dateString, CultureInfo.InvariantCulture) : default(DateTime);
        // The "Data" key holds the city, which may be compressed or plain JSON.
        cityData = Decompress(SerializationHelper.GetString(data, "Data", string.Empty));
        levelBehavioursData = SerializationHelper.GetString(data, "LevelBehaviours", string.Empty);
        thumbnailData = SerializationHelper.GetString(data, "Thumbnail", string.Empty);
        author = SerializationHelper.GetString(data, "Author", string.Empty);
    }

    // Save data to disk on default app data path
    public bool Save()
    {
        string fileName = GenerateFileName(this);

        if (string.IsNullOrEmpty(fileName))
        {
            Debug.Log("Error with path when trying to write to file...");
            return false;
        }

        // This method doesn't create the Saves folder, so it must already exist; otherwise
        // `WriteAllText` throws to the caller.
        File.WriteAllText(fileName, Serialize(), Encoding.UTF8);

        Debug.Log("Saved to: " + fileName);

        return true;
    }

    public bool SaveEditor()
    {

        // Creates the folder first so that the write below can succeed on a first save.
        var dirPath = Application.persistentDataPath + "/CustomLevels/";
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }

        string fileName = GenerateFileNameEditor(this);

        if (string.IsNullOrEmpty(fileName))
        {
            Debug.Log("Error with path when trying to write to file...");
            return false;
        }

        File.WriteAllText(fileName, Serialize(), Encoding.UTF8);

        Debug.Log("Saved to: " + fileName);

        return true;
    }

    public string Serialize()
    {
        var data = new Dictionary<string, object>();

        data["Level"] = levelId ?? string.Empty;
        // Written with the invariant culture so that `Deserialize` can parse it back on any
        // locale.
        data["Date"] = Date.ToString(CultureInfo.InvariantCulture);
        data["Title"] = Title;
        data["Difficulty"] = (int)Difficulty;
        // Optional keys are left out when empty; `Deserialize` then reads them back as empty
        // strings.
        if (!string.IsNullOrEmpty(LevelBehavioursData))
        {
            data["LevelBehaviours"] = LevelBehavioursData;
        }
        if (!string.IsNullOrEmpty(thumbnailData))
        {
            data["Thumbnail"] = thumbnailData;
        }
        if (!string.IsNullOrEmpty(author))
        {
            data["Author"] = author;
        }
        // A null city becomes an empty string, which `Compress` returns unchanged rather than
        // encoding.
        data["Data"] = Compress(cityData ?? string.Empty);

        return Json.Serialize(data);
    }

    // Build the save path for the file given a save
    private static string GenerateFileName(SaveData saveData)
    {
        string level = !string.IsNullOrEmpty(saveData.LevelId) ? saveData.LevelId : "Sandbox";
        // The sortable "u" date has its colons and space turned into dashes, followed by "-", the
        // level and ".sav"; with no level id the name ends in "-Sandbox.sav".
        return Application.persistentDataPath + "/Saves/" + saveData.Date.ToString("u").Replace(':', '-').Replace(' ', '-') + "-" + level + ".sav";
    }

    // Build the save path for the file given a save
    private static string GenerateFileNameEditor(SaveData saveData)
    {
        // Uses the same naming scheme as `GenerateFileName`, but in CustomLevels and with
        // "CustomLevel" as the fallback suffix.
        string level = !string.IsNullOrEmpty(saveData.LevelId) ? saveData.LevelId : "CustomLevel";
        return Application.persistentDataPath + "/CustomLevels/" + saveData.Date.ToString("u").Replace(':', '-').Replace(' ', '-') + "-" + level + ".sav";
    }

    /// <summary>
    /// Turns any exception from `Deserialize` into false, which the load methods map to null.
    /// </summary>
    private bool ReadFromJsonComplete(string json)
    {
        try
        {
            Deserialize(json);
            return true;
        }
        catch
        {
        }

        return false;
    }

}
