/*
 * Data record pairing an objective's id and text with a boolean value.
 */
using UnityEngine;

[SerializeField]
public class ScenarioObjective
{
    public string id;
    public string text;
    public bool value;
}
