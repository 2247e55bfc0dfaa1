// Stand-in for the PoolManager plug-in: SpawnPool components register by name, spawn copies of
// prefabs under their own object, reusing despawned ones, and despawn by deactivating.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PoolManager
{
	public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

public class SpawnPool : MonoBehaviour
{
	public string poolName;
	readonly Dictionary<Transform, List<Transform>> made = new Dictionary<Transform, List<Transform>>();

	void Awake() {
		PoolManager.Pools[poolName] = this;
	}

	public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation) {
		List<Transform> list;
		if (!made.TryGetValue(prefab, out list)) made[prefab] = list = new List<Transform>();
		list.RemoveAll(t => t == null);
		Transform item = list.FirstOrDefault(t => !t.gameObject.activeSelf);
		if (item == null) {
			item = Engine.Clone(prefab.gameObject).transform;
			list.Add(item);
		}
		item.parent = transform;
		item.position = position;
		item.rotation = rotation;
		item.gameObject.SetActive(true);
		Engine.Send(item.gameObject, "OnSpawned", null, false, false);
		return item;
	}

	public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation) {
		return Spawn(prefab.transform, position, rotation).GetComponent<ParticleSystem>();
	}

	public void Despawn(Transform instance) {
		Engine.Send(instance.gameObject, "OnDespawned", null, false, false);
		instance.gameObject.SetActive(false);
	}

	public void Despawn(Transform instance, float seconds) {
		StartCoroutine(DespawnLater(instance, seconds));
	}

	IEnumerator DespawnLater(Transform instance, float seconds) {
		yield return new WaitForSeconds(seconds);
		Despawn(instance);
	}
}
