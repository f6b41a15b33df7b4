/*
 * Gives a unit a random chance to explode. Each update while the unit has no critical problems
 * first uses up safeWeeks, then lowers chance by weeklyChange toward worstChance and rolls. On a
 * hit, Die spawns the explosion, plays the sound and quake, then clears all valid tiles within
 * destroyRadius of the unit's tile.
 */
using System;
using System.Collections;

using UnityEngine;

public class Meltdown : GameBehaviour, HasRadius
{
	[SerializeField]
	private int destroyRadius;

	private bool destroyed;

	[SerializeField]
	private GameObject explosionPrefab;

	private int target;

	[SerializeField]
	private bool doMeltdown;

	[SerializeField]
	private int chance = 10;

	[SerializeField]
	private int safeWeeks = 48;

	[SerializeField]
	private int weeklyChange = 1;

	[SerializeField]
	private int worstChance = 5;

	public override int Frequency
	{
		get
		{
			return 7;
		}
	}

	public int RadiusValue
	{
		get
		{
			return destroyRadius;
		}
	}

	protected override int FrequencyVariation
	{
		get
		{
			return 3;
		}
	}

	/// <summary>
	/// Once destroyed, this never runs again. The doMeltdown flag forces a meltdown and ends the
	/// pass.
	/// </summary>
	public override void OnBehaviourUpdate()
	{
		if (destroyed)
		{
			return;
		}
		if (doMeltdown)
		{
			doMeltdown = false;
			destroyed = true;
			StartCoroutine(Die());
			return;
		}
		if (!Unit.HasCriticalProblems)
		{
			if (safeWeeks > 0)
			{
				safeWeeks--;
				return;
			}
			if (weeklyChange > 0)
			{
				chance -= weeklyChange;
				// Clamping stops the decline for good. With the defaults 10, 1 and 5, chance
				// reaches 5 after five updates and stays there.
				if (chance < worstChance)
				{
					chance = worstChance;
					weeklyChange = 0;
				}
			}
			// The int overload of Random.Range excludes its upper bound, so exactly one of chance
			// values hits. With chance 10, only a roll of 5 hits: 1 in 10.
			if (UnityEngine.Random.Range(0, chance) == chance / 2)
			{
				destroyed = true;
				StartCoroutine(Die());
			}
		}
	}

	private IEnumerator Die()
	{
		Vector3 center = Unit.Center;
		if (explosionPrefab != null)
		{
			Instantiate(explosionPrefab, center, Quaternion.identity);
		}
		yield return new WaitForSeconds(2.5f);
		MonoSingleton<SoundManager>.Instance.PlayExplosionSound();
		MonoSingleton<Quake>.Instance.Run(0.5f);
		yield return new WaitForSeconds(0.5f);
		MonoSingleton<Game>.Instance.IsInteractionDisabled = false;
		TileIndex tile = Unit.Tile;
		System.Collections.Generic.IEnumerable<TileIndex> circle = TileRegion.Validate(TileRegion.SelectCircle(tile, destroyRadius), City);
		City.ClearTiles(circle, false, true, new string[0]);
	}
}
