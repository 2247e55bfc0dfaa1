// The player host's scene-building helpers: objects, components, blank clips and prefabs, and a
// blank placeholder for each reference field a builder leaves empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Build
{
	static readonly HashSet<string> names = new HashSet<string>();
	// Inside a prefab, names repeat those of other prefabs (each panel has its quit and retry).
	static bool inPrefab;

	internal static void Begin() { names.Clear(); }

	static string Unique(string name, Transform parent) {
		if (inPrefab) return name;
		string n = name;
		if (names.Contains(n) && parent != null) n = parent.name + "." + name;
		for (int i = 2; names.Contains(n); i++) n = name + i;
		names.Add(n);
		return n;
	}

	internal static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = null, float scale = 1f) {
		GameObject go = new GameObject(Unique(name, parent));
		if (tag != null) go.tag = tag;
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = new Vector3(scale, scale, 1f);
		return go;
	}

	// An object kept across loads, made by whichever scene finds it missing.
	internal static GameObject Kept(string tag, string name) {
		GameObject go = GameObject.FindGameObjectWithTag(tag);
		if (go != null) names.Add(name);
		return go;
	}

	internal static Collider Hit(GameObject go, bool trigger = false) {
		Collider c = go.AddComponent<Collider>();
		c.isTrigger = trigger;
		return c;
	}

	internal static AudioClip Clip(string name) { return AudioClip.Create(name, 88200, 1, 44100, false); }

	internal static GameObject Prefab(Func<GameObject> make) {
		inPrefab = true;
		try {
			return Engine.MakePrefab(make());
		} finally {
			inPrefab = false;
		}
	}

	// Sets the fields named prefix + from … prefix + to.
	internal static void Set(object target, string prefix, int from, int to, object value) {
		for (int i = from; i <= to; i++) target.GetType().GetField(prefix + i).SetValue(target, value);
	}

	static readonly Type[] parts = { typeof(tk2dSprite), typeof(tk2dAnimatedSprite), typeof(ParticleSystem), typeof(AudioSource), typeof(Rigidbody), typeof(TextMesh) };

	// Gives each still-empty reference field a blank placeholder: a blank clip, or a child object
	// named after the field with what the field asks for. Colliders and scripts are left alone.
	internal static T Fill<T>(T c, params string[] skip) where T : Component {
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if (Array.IndexOf(skip, f.Name) >= 0 || f.GetValue(c) != null) continue;
			Type t = f.FieldType;
			if (t == typeof(AudioClip)) f.SetValue(c, Clip(f.Name));
			else if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
			else if (t == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.transform).transform);
			else if (Array.IndexOf(parts, t) >= 0) f.SetValue(c, Obj(f.Name, c.transform).AddComponent(t));
		}
		return c;
	}
}
