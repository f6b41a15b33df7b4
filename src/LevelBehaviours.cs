using System.Collections.Generic;

using MiniJSON;

using UnityEngine;

public class LevelBehaviours : MonoBehaviour
{
	/// <summary>
	/// Each top-level key is a component type name mapped to that component's data. Non-object
	/// values and invalid JSON are ignored.
	/// </summary>
	public void Deserialize(string json)
	{
		Dictionary<string, object> obj = Json.Deserialize(json) as Dictionary<string, object>;
		if (obj == null)
		{
			return;
		}
		foreach (KeyValuePair<string, object> item in obj)
		{
			string key = item.Key;
			Dictionary<string, object> dictionary = item.Value as Dictionary<string, object>;
			if (dictionary == null)
			{
				continue;
			}
			// Duplicates are off, so loading twice updates the same component instead of adding
			// another.
			SerializableGameBehaviour orCreateComponent = LevelBehaviourHelper.GetOrCreateComponent(base.gameObject, key, false);
			if (orCreateComponent != null)
			{
				orCreateComponent.GameBehaviourDeserialize(dictionary);
			}
		}
	}

	public string Serialize()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		Component[] components = GetComponents(typeof(SerializableGameBehaviour));
		foreach (Component component in components)
		{
			SerializableGameBehaviour serializableGameBehaviour = (SerializableGameBehaviour)(object)component;
			// The key is the full type name so Deserialize can resolve it again; two components of
			// the same type share one key and the last one wins.
			dictionary[serializableGameBehaviour.GetType().ToString()] = serializableGameBehaviour.GameBehaviourSerialize();
		}
		return Json.Serialize(dictionary);
	}
}
