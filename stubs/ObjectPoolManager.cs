// Stand-in for the object pool script: a pooled object is deactivated and kept for reuse, not destroyed.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolManager {
	public static readonly List<GameObject> pool = new();

	public static void DestroyPooled(GameObject go) {
		go.SetActive(false);
		pool.Add(go);
	}
}
