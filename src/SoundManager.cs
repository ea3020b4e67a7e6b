/*
 * Drives menu audio from the saved "music" and "sound" PlayerPrefs flags, where 1 means on. The
 * three AudioSources on this GameObject are taken by component order as buttons, music and
 * dialogue. Start mutes or unmutes music and dialogue, and the dialogue plays once while
 * PlayerData's dialogueSound flag is still false.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public AudioSource audioSourceForButtons;
	public AudioSource audioSourceForMusic;
	public AudioSource audioSourceForDialog;
	// Use this for initialization

	void Start()
	{
		audioSourceForButtons = GetComponents<AudioSource>()[0];
		audioSourceForMusic = GetComponents<AudioSource>()[1];
		audioSourceForDialog = GetComponents<AudioSource>()[2];

		if (PlayerPrefs.GetInt("music") == 1)
		{
			audioSourceForDialog.mute = false;
			if (!PlayerData.SharedObject().dialogueSound)
			{
				audioSourceForDialog.Play();
				PlayerData.SharedObject().dialogueSound = true;

			}
		}
		else
		{
			audioSourceForDialog.mute = true;
		}

		PlayButtonMusic();
	}

	void Awake()
	{
		PlayerData playerData = PlayerData.SharedObject();
	}

	public void PlayButtonSound()
	{
		if (PlayerPrefs.GetInt("sound") == 1)
		{
			audioSourceForButtons.Play();
		}
	}

	public void PlayButtonMusic()
	{
		if (PlayerPrefs.GetInt("music") == 1)
		{
			audioSourceForMusic.mute = false;
		}
		else
		{
			audioSourceForMusic.mute = true;
		}
	}

}
