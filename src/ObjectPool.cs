using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses inactive copies of a prefab kept in a caller's list. A copy carries its prefab's name.
/// </summary>
public class ObjectPool
{
	public static ObjectPool Get = new ObjectPool();

	public static void PreloadObjects(int count, GameObject prefab, Transform parent, List<GameObject> list)
	{
		for (int i = 0; i < count; i++)
		{
			list.Add(Create(prefab, parent));
		}
	}

	public GameObject Object(GameObject prefab, Transform parent, List<GameObject> list)
	{
		foreach (GameObject pooled in list)
		{
			if (pooled != null && !pooled.activeSelf && pooled.name == prefab.name)
			{
				return pooled;
			}
		}

		GameObject created = Create(prefab, parent);
		list.Add(created);
		return created;
	}

	static GameObject Create(GameObject prefab, Transform parent)
	{
		GameObject copy = GameObject.Instantiate(prefab, parent);
		copy.name = prefab.name;
		copy.SetActive(false);
		return copy;
	}
}
