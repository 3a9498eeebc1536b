using System.Collections.Generic;
using UnityEngine;

namespace DzLib
{
	/// <summary>
	/// Pools instances per prefab: Spawn reuses a disabled instance of the prefab or makes one, and
	/// Disable hands an instance back.
	/// </summary>
	public static class Spawner
	{
		static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
		static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

		public static GameObject Spawn(GameObject prefab)
		{
			Stack<GameObject> pool;
			if (pools.TryGetValue(prefab, out pool))
			{
				while (pool.Count > 0)
				{
					var reused = pool.Pop();
					if (reused)
					{
						reused.SetActive(true);
						return reused;
					}
				}
			}
			var obj = Object.Instantiate(prefab);
			prefabOf[obj] = prefab;
			obj.SetActive(true);
			return obj;
		}

		public static void Disable(GameObject obj)
		{
			obj.SetActive(false);
			Stack<GameObject> pool;
			if (!pools.TryGetValue(prefabOf[obj], out pool))
				pools[prefabOf[obj]] = pool = new Stack<GameObject>();
			pool.Push(obj);
		}
	}
}
