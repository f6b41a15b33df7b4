/*
 * Scene-wide MonoSingleton that exposes two inspector-assigned prefabs through read-only
 * properties.
 */
using UnityEngine;

public class GamePrefabs : MonoSingleton<GamePrefabs>
{
    [SerializeField]
    private RaisingText raisingText;

    public RaisingText RaisingText
    {
        get { return raisingText; }
    }

    [SerializeField]
    private UnitProblem unitProblem;

    public UnitProblem UnitProblem
    {
        get { return unitProblem; }
    }
}
