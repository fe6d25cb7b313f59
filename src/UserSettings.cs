/*
 * Keeps volumes as floats and the enabled flags as 1 or 0 under separate keys; setting a flag
 * leaves the stored volume untouched and setting a volume leaves the flag, so callers keep the two
 * in step.
 */
using UnityEngine;

/// <summary>
/// Stored music and sound settings; both volumes are 1 until set.
/// </summary>
public static class UserSettings
{
	public static float MusicVolume {
		get { return PlayerPrefs.GetFloat ("MusicVolume", 1); }
	}

	public static float SoundVolume {
		get { return PlayerPrefs.GetFloat ("SoundVolume", 1); }
	}

	public static void SetMusicVolume(float value)
	{
		PlayerPrefs.SetFloat ("MusicVolume", value);
	}

	public static void SetSoundVolume(float value)
	{
		PlayerPrefs.SetFloat ("SoundVolume", value);
	}

	public static void SetMusicEnabled(bool value)
	{
		PlayerPrefsHelper.SetBool ("MusicEnabled", value);
	}

	public static void SetSoundEnabled(bool value)
	{
		PlayerPrefsHelper.SetBool ("SoundEnabled", value);
	}
}
