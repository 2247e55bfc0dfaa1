using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
	[Fact]
	public void BgmPicksTheEighthClipAndWrapsMToZero() {
		Engine.Reset();
		PlayerPrefs.SetInt("M", 7);
		GameObject bgm = new GameObject("bgm");
		bgm.SetActive(false);
		AudioSource aud = bgm.AddComponent<AudioSource>();
		BGM script = bgm.AddComponent<BGM>();
		AudioClip eighth = AudioClip.Create("bg8", 44100, 1, 44100, false);
		script.bg1 = script.bg2 = script.bg3 = script.bg4 = script.bg5 = script.bg6 = script.bg7 = AudioClip.Create("bg", 44100, 1, 44100, false);
		script.bg8 = eighth;
		bgm.SetActive(true);
		Assert.Same(eighth, aud.clip);
		Assert.Equal(0, PlayerPrefs.GetInt("M", -1));
	}
}
