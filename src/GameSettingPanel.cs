/*
 * Binds two sliders to the stored music and sound volumes and shows an enabled or disabled icon
 * for each. Moving a slider saves the volume and sets the matching enabled flag from whether the
 * value is above 0. The mute buttons switch between 0 and the last nonzero volume, which is kept
 * in prevValueMus and prevValueSound.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingPanel : MonoBehaviour {
	public GameObject SoundEnable, SoundDisable;
	public GameObject MusicEnable, MusicDisable;
	public Slider Music, Sound;
	/// <summary>
	/// These are the volumes restored on unmute, overwritten with the slider value each time a
	/// button mutes.
	/// </summary>
	float prevValueMus, prevValueSound;

    void Start()
    {
        Music.value = UserSettings.MusicVolume;
        Sound.value = UserSettings.SoundVolume;
        // A volume stored as 0 is remembered as full, so the first unmute is heard.
        prevValueMus = Music.value > 0 ? Music.value : 1;
        prevValueSound = Sound.value > 0 ? Sound.value : 1;

		if (Music.value > 0) {
			MusicEnable.SetActive (true);
			MusicDisable.SetActive (false);
		} else {
			MusicEnable.SetActive (false);
			MusicDisable.SetActive (true);
		}

		if (Sound.value > 0) {
			SoundEnable.SetActive (true);
			SoundDisable.SetActive (false);
		} else {
			SoundEnable.SetActive (false);
			SoundDisable.SetActive (true);
		}
    }

	void Update () {
		
	}

	/// <summary>
	/// Hooked to the slider; dragging to 0 shows the disabled icon, so the next button press
	/// restores prevValueSound.
	/// </summary>
	public void SetSoundVolume()
	{
		UserSettings.SetSoundVolume(Sound.value);
        if (Sound.value > 0)
        {
			UserSettings.SetSoundEnabled (true);
			SoundEnable.SetActive (true);
			SoundDisable.SetActive (false);
        }
        else
        {
			UserSettings.SetSoundEnabled (false);
			SoundEnable.SetActive (false);
			SoundDisable.SetActive (true);
        }
	}

	public void SetMusicVolume()
	{
		UserSettings.SetMusicVolume(Music.value);
        if (Music.value > 0)
        {
			UserSettings.SetMusicEnabled (true);
			MusicEnable.SetActive (true);
			MusicDisable.SetActive (false);
        }
        else
        {
			UserSettings.SetMusicEnabled (false);
			MusicEnable.SetActive (false);
			MusicDisable.SetActive (true);
        }
	}

	/// <summary>
	/// The visible icon, not the stored volume, decides the branch. For example, with sound at 0.6,
	/// one press mutes and remembers 0.6, and the next press sets 0.6 back. This method never calls
	/// SetSoundEnabled itself.
	/// </summary>
	public void SoundButtonClick()
	{
		MySoundPlayer.Instance.Play("click", 1);
		if (SoundEnable.activeSelf) {
			prevValueSound = Sound.value;
			UserSettings.SetSoundVolume (0);
			SoundEnable.SetActive (false);
			SoundDisable.SetActive (true);
			Sound.value = 0;
		} else {
            UserSettings.SetSoundVolume(prevValueSound);
			SoundEnable.SetActive (true);
			SoundDisable.SetActive (false);
			Sound.value = prevValueSound;
		}
	}

	/// <summary>
	/// Mirrors SoundButtonClick for music, using prevValueMus.
	/// </summary>
	public void MusicButtonClick()
	{
		MySoundPlayer.Instance.Play("click", 1);
		if (MusicEnable.activeSelf) {
			prevValueMus = Music.value;
			UserSettings.SetMusicVolume(0);
			MusicEnable.SetActive (false);
			MusicDisable.SetActive (true);
			Music.value = 0;
		} else {
            UserSettings.SetMusicVolume(prevValueMus);
			MusicEnable.SetActive (true);
			MusicDisable.SetActive (false);
			Music.value = prevValueMus;
		}
	}
}
