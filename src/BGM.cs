/*
 * Plays background music from one object kept across scene loads, cycling through eight clips and
 * remembering the position in PlayerPrefs under M. TurnOn starts FadeIn, which starts the
 * ambience, fades the music up and, when that clip ends, hands over to Switch to advance through
 * the clips. TurnOff pauses, sets dontPlay to end Switch's loop, and, like TurnOn, stores the
 * choice under GameMusic.
 */
using UnityEngine;
using System.Collections;

public class AudioPaused : MonoBehaviour {
	public bool paused;
}

public class BGM : MonoBehaviour {
	public AudioClip bg1;
	public AudioClip bg2;
	public AudioClip bg3;
	public AudioClip bg4;
	public AudioClip bg5;
	public AudioClip bg6;
	public AudioClip bg7;
	public AudioClip bg8;
	
	public AudioPaused audPaused;
	float _volume = 0.75f;
	
	public AudioSource ambience;
	AudioSource aud;
	
	AudioClip onClip;
	
	Transform t;
	
	float waitTime;
	
	bool dontPlay;
	
	// Use this for initialization
	void Awake () {
		t = transform;
		aud = audio;
		DontDestroyOnLoad(t);
		StartCoroutine("GetMusic");
	}
	
	void GetMusic () {
		// Each case plays the clip for the stored index and stores the next one, wrapping from bg8
		// back to 0, so consecutive launches start on different tracks.
		int m = PlayerPrefs.GetInt("M", 0);
		
		switch(m)
		{
		case 0: onClip = bg1;
			PlayerPrefs.SetInt("M", 1);
			break;
		case 1: onClip = bg2;
			PlayerPrefs.SetInt("M", 2);
			break;
		case 2: onClip = bg3;
			PlayerPrefs.SetInt("M", 3);
			break;
		case 3: onClip = bg4;
			PlayerPrefs.SetInt("M", 4);
			break;
		case 4: onClip = bg5;
			PlayerPrefs.SetInt("M", 5);
			break;
		case 5: onClip = bg6;
			PlayerPrefs.SetInt("M", 6);
			break;
		case 6: onClip = bg7;
			PlayerPrefs.SetInt("M", 7);
			break;
		case 7: onClip = bg8;
			PlayerPrefs.SetInt("M", 0);
			break;
		}
		
		aud.clip = onClip;
		aud.volume = 0.2f;
	}
	
	IEnumerator FadeIn () {
		StartCoroutine("PlayAmbience");
		// A GameMusic value of 2 is what TurnOff stores, so only the ambience starts.
		if(PlayerPrefs.GetInt("GameMusic", 0) == 2) { yield break; }
		
		yield return new WaitForSeconds(0.2f);
		aud.Play();
		
		// Adds 0.01 per frame, so going from 0.2 to 0.75 takes about 55 frames.
		while(aud.volume < _volume)
		{
			aud.volume += 0.01f;
			yield return null;
		}
		
		while(aud.isPlaying)
			yield return new WaitForSeconds(0.5f);
		
		StartCoroutine("Switch");
	}
	
	IEnumerator PlayAmbience () {
		yield return new WaitForSeconds(0.2f);
		ambience.Play();
		
		while(ambience.volume < 0.35f)
		{
			ambience.volume += 0.01f;
			yield return null;
		}
	}
	
	IEnumerator Switch () {
		
		while(!dontPlay)
		{
		
		// Unlike GetMusic, the M stored here is the index of the clip about to play.
		if(!aud.isPlaying && !audPaused.paused)
		{
			if(aud.clip == bg1)
			{
				aud.clip = bg2;
				PlayerPrefs.SetInt("M", 1);
			}
			else if(aud.clip == bg2)
			{
				aud.clip = bg3;
				PlayerPrefs.SetInt("M", 2);
			}
			else if(aud.clip == bg3)
			{
				aud.clip = bg4;
				PlayerPrefs.SetInt("M", 3);
			}
			else if(aud.clip == bg4)
			{
				aud.clip = bg5;
				PlayerPrefs.SetInt("M", 4);
			}
			else if(aud.clip == bg5)
			{
				aud.clip = bg6;
				PlayerPrefs.SetInt("M", 5);
			}
			else if(aud.clip == bg6)
			{
				aud.clip = bg7;
				PlayerPrefs.SetInt("M", 6);
			}
			else if(aud.clip == bg7)
			{
				aud.clip = bg8;
				PlayerPrefs.SetInt("M", 7);
			}
			else if(aud.clip == bg8)
			{
				aud.clip = bg1;
				PlayerPrefs.SetInt("M", 0);
			}
			
			// A 120 s clip is rechecked after 120.5 s; while paused, the previous waitTime is
			// reused.
			waitTime = aud.clip.length + 0.5f;
			aud.Play();
		}
		
		yield return new WaitForSeconds(waitTime);
		
		}
		
	}
	
	public void TurnOff () {
		aud.Pause();
		dontPlay = true;
		PlayerPrefs.SetInt("GameMusic", 2);
	}

	public void TurnOn () {
		PlayerPrefs.SetInt("GameMusic", 1);
		aud.volume = 0.2f;
		dontPlay = false;
		StartCoroutine("FadeIn");
	}
}
