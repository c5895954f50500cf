/*
 * Plays the game's clips through one AudioSource, and keeps the sound setting in PlayerPrefs as an
 * "off" flag, so a missing key means sound is on. PlaySound plays a clip only while sound is on.
 * ToggleSound flips the flag; CheckSound then mutes or unmutes the source and swaps the menu's
 * sound icon; the callback then gets the new state.
 */
using System;
using UnityEngine;

/// <summary>
/// Kept across scenes: plays the game's clips while sound is on; the setting is saved.
/// </summary>
public class SoundManager : MonoBehaviour
{
	const string KEY_SOUND_OFF = "key_sound_off";

	public static SoundManager Instance;
	public AudioSource audioSource;
	public AudioClip button;
	public AudioClip celebrate;
	public AudioClip destroy;
	public AudioClip fall;
	public AudioClip notEnoughRuby;
	public AudioClip ruby;
	public AudioClip wheelRotation;
	public AudioClip wheelRotationFinish;
	public AudioClip wheelRotationHook;
	public AudioClip wheelStopRotation;
	public Sprite soundOnSprite;
	public Sprite soundOffSprite;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	bool IsSoundOn()
	{
		return PlayerPrefs.GetInt(KEY_SOUND_OFF) == 0;
	}

	public void PlaySound(AudioClip clip)
	{
		if (IsSoundOn())
		{
			audioSource.PlayOneShot(clip);
		}
	}

	public void ToggleSound(Action<bool> callback)
	{
		PlayerPrefs.SetInt(KEY_SOUND_OFF, IsSoundOn() ? 1 : 0);
		CheckSound();
		callback(IsSoundOn());
	}

	public void CheckSound()
	{
		audioSource.mute = !IsSoundOn();

		if (ContextMenu.Instance != null)
		{
			ContextMenu.Instance.UISound.sprite = IsSoundOn() ? soundOnSprite : soundOffSprite;
		}
	}
}
