// Stand-in for the 2D Toolkit plug-in's sprites: tk2dSprite keeps a colour and a scale (the art is
// blank), and tk2dAnimatedSprite plays a blank clip for a set time of game time.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public float clipTime = 0.5f;
	public string clip;
	float endsAt = -1f;

	public bool Playing { get { return Time.time < endsAt; } }

	public void Play() { Play(clip); }

	public void Play(string name) {
		clip = name;
		endsAt = Time.time + clipTime;
	}

	public void Stop() { endsAt = -1f; }
}
