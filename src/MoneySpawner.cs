/*
 * Spawns floating money text at a world position. Gains get the good colour, a "+" prefix and a
 * one-unit upward offset; losses get the bad colour. Each text is formatted by
 * `NumberFormatterHelper` and parented under this spawner.
 */
using UnityEngine;

public class MoneySpawner : MonoSingleton<MoneySpawner>
{
    public Color badColor;
    public Color goodColor;

    public void SpawnAt(int amount, Vector3 position)
    {
        if (amount == 0)
        {
            return;
        }

        var raisingText = Instantiate(MonoSingleton<GamePrefabs>.Instance.RaisingText);
        raisingText.SetColor(amount > 0 ? goodColor : badColor);
        var prefix = amount > 0 ? "+" : string.Empty;
        raisingText.SetText(prefix + NumberFormatterHelper.Format(amount));

        if (amount > 0)
        {
            position += new Vector3(0, 1, 0);
        }

        raisingText.transform.position = position;
        raisingText.transform.parent = transform;
    }
}
