/*
 * Unity asset holding one level's content and settings.
 */
using UnityEngine;

public class Level : ScriptableObject
{
    public int order;
    public TextAsset city;
    public Sprite thumbnail;
    public string levelFlavourText;
    public LevelBehaviours behaviours;
    public string levelTitle;
    public ToolMemento toolMemento;
    public bool active = true;

    /// <summary>
    /// Renaming the asset changes this identifier.
    /// </summary>
    public string Id => name;
}
