/*
 * Maps string ids to sprites set in the inspector, returning the first entry whose Id matches
 * exactly, or null when none does.
 */
using System;
using System.Linq;
using UnityEngine;

public class IconHelper : MonoSingleton<IconHelper>
{
	[Serializable]
	public class IconHelperEntry
	{
		public string Id;
		public Sprite Sprite;
	}
	[SerializeField]
	private IconHelperEntry[] entries;

	public Sprite GetSprite(string id)
	{
		var result = entries.FirstOrDefault(s => s.Id == id);
		return result != null ? result.Sprite : null;
	}
}
