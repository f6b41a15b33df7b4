/*
 * Gets or adds components on a GameObject by type, type name or generic parameter. The non-generic
 * overloads look up the private generic methods by name through ReflectionHelper, close them over
 * the given type and invoke them. Their result is cast with as, so a component that is not a
 * SerializableGameBehaviour comes back null. The string overloads resolve the name with
 * Type.GetType.
 */
using System;
using System.Reflection;

using UnityEngine;

public static class LevelBehaviourHelper
{
	public static SerializableGameBehaviour GetComponent(GameObject go, string typeName)
	{
		return GetComponent(go, Type.GetType(typeName));
	}

	public static SerializableGameBehaviour GetComponent(GameObject go, Type type)
	{
		// The method name string must match the private method exactly; renaming
		// InternalGetComponent breaks this lookup at runtime.
		return ReflectionHelper.GetMethod(typeof(LevelBehaviourHelper), "InternalGetComponent", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(type).Invoke(null, new object[1] { go }) as SerializableGameBehaviour;
	}

	public static T GetComponent<T>(GameObject go) where T : Component
	{
		return InternalGetComponent<T>(go);
	}

	public static SerializableGameBehaviour GetOrCreateComponent(GameObject go, string typeName, bool allowDuplicate)
	{
		return GetOrCreateComponent(go, Type.GetType(typeName), allowDuplicate);
	}

	public static SerializableGameBehaviour GetOrCreateComponent(GameObject go, Type type, bool allowDuplicate)
	{
		return ReflectionHelper.GetMethod(typeof(LevelBehaviourHelper), "InternalGetOrCreateComponent", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(type).Invoke(null, new object[2] { go, allowDuplicate }) as SerializableGameBehaviour;
	}

	public static T GetOrCreateComponent<T>(GameObject go, bool allowDuplicate) where T : Component
	{
		return InternalGetOrCreateComponent<T>(go, allowDuplicate);
	}

	private static T InternalGetComponent<T>(GameObject go) where T : Component
	{
		return go.GetComponent<T>();
	}

	private static T InternalGetOrCreateComponent<T>(GameObject go, bool allowDuplicate) where T : Component
	{
		T component;
		// With allowDuplicate a new component is always added. Otherwise an existing one is reused
		// and a new one is added only if none is found.
		if (allowDuplicate)
		{
			component = go.AddComponent<T>();
		}
		else
		{
			component = go.GetComponent<T>();
			// Comparing as UnityEngine.Object uses Unity's overloaded equality, so a destroyed
			// component also counts as missing.
			if ((UnityEngine.Object)component == null)
			{
				component = go.AddComponent<T>();
			}
		}
		return component;
	}
}
