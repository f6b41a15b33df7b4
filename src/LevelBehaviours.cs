/*
 * Saves and restores the SerializableGameBehaviour components on this GameObject as one JSON
 * object. Each key is a component's type name and each value is that component's own serialized
 * dictionary. Deserialize gets or creates one component per key, never a duplicate, and hands it
 * its dictionary.
 */
using System.Collections.Generic;

using MiniJSON;

using UnityEngine;

public class LevelBehaviours : MonoBehaviour
{
	public void Deserialize(string json)
	{
		Dictionary<string, object> parsed = Json.Deserialize(json) as Dictionary<string, object>;
		// Input that does not parse to a JSON object is ignored as a whole, and any entry whose
		// value is not an object is skipped.
		if (parsed == null)
		{
			return;
		}
		foreach (KeyValuePair<string, object> item in parsed)
		{
			string key = item.Key;
			Dictionary<string, object> dictionary = item.Value as Dictionary<string, object>;
			if (dictionary == null)
			{
				continue;
			}
			SerializableGameBehaviour behaviour = LevelBehaviourHelper.GetOrCreateComponent(base.gameObject, key, false);
			if (behaviour != null)
			{
				behaviour.GameBehaviourDeserialize(dictionary);
			}
		}
	}

	public string Serialize()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		foreach (Component component in GetComponents(typeof(SerializableGameBehaviour)))
		{
			SerializableGameBehaviour serializableGameBehaviour = (SerializableGameBehaviour)component;
			dictionary[serializableGameBehaviour.GetType().ToString()] = serializableGameBehaviour.GameBehaviourSerialize();
		}
		return Json.Serialize(dictionary);
	}
}
