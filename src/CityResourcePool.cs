using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit's resource bins by resource name, each made on its first GetBin. A bin takes the
/// CityResource asset registered at "CityResources/" + name, or a bare one of that name when
/// there is none.
/// </summary>
[Serializable]
public class CityResourcePool
{
    [NonSerialized]
    private List<CityResourceBin> bins = new List<CityResourceBin>();

    public List<CityResourceBin> CityResourceBins
    {
        get { return this.bins; }
    }

    public CityResourceBin GetBin(string name)
    {
        foreach (var bin in this.bins)
        {
            if (bin.Resource != null && bin.Resource.name == name)
            {
                return bin;
            }
        }

        var resource = Resources.Load<CityResource>("CityResources/" + name);
        if (resource == null)
        {
            resource = ScriptableObject.CreateInstance<CityResource>();
            resource.name = name;
        }

        var newBin = new CityResourceBin(resource);
        this.bins.Add(newBin);
        return newBin;
    }

    /// <summary>
    /// Starts the unit with no bins.
    /// </summary>
    public void Initialize()
    {
        this.bins.Clear();
    }

    /// <summary>
    /// Restores the bins written by Save, with their Max, Bonus and Value.
    /// </summary>
    public void Load(Dictionary<string, object> data)
    {
        foreach (var entry in data)
        {
            var binData = entry.Value as Dictionary<string, object>;
            if (binData == null)
            {
                continue;
            }

            var bin = this.GetBin(entry.Key);
            bin.Max = SerializationHelper.GetInt(binData, "Max", 0);
            bin.Bonus = SerializationHelper.GetInt(binData, "Bonus", 0);
            bin.Value = SerializationHelper.GetInt(binData, "Value", 0);
        }
    }

    public Dictionary<string, object> Save()
    {
        var data = new Dictionary<string, object>();
        foreach (var bin in this.bins)
        {
            var binData = new Dictionary<string, object>();
            binData["Value"] = bin.Value;
            binData["Max"] = bin.Max;
            binData["Bonus"] = bin.Bonus;
            data[bin.Resource.name] = binData;
        }
        return data;
    }
}
