using UnityEngine;
using System;

/// <summary>
/// Plays the named clip at the given volume scaled by the sound volume.
/// </summary>
public class MySoundPlayer : MonoBehaviour
{
	public static MySoundPlayer Instance;

	public AudioClip[] Clips;
	public AudioSource Source;

	void Awake()
	{
		Instance = this;
	}

	public void Play(string clipName, float volume = 1)
	{
		AudioClip clip = Array.Find (Clips, c => c.name == clipName);
		if (clip) {
			Source.PlayOneShot (clip, volume * UserSettings.SoundVolume);
		}
	}
}
