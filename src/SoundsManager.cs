/*
 * Menu sounds and music. Clips are registered in the inspector by code. They play on named audio
 * sources: "MUSIC" (music, looped), "AMBIENT" (ambience, looped) and "SOUNDS" (one-shot sounds).
 * Each source follows an option of OptionsManager (its optionName): when the option is off the
 * source is muted.
 * RefreshSoundSourceState(option) applies an option change to the sources that follow it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundsManager : MonoBehaviour
{
	public static SoundsManager manager;

	public const string SOURCE_MUSIC = "MUSIC";
	public const string SOURCE_AMBIENT = "AMBIENT";
	public const string SOURCE_SOUNDS = "SOUNDS";

	[System.Serializable]
	public class SoundSource
	{
		public string name;
		public AudioSource source;
		// name of the OptionsManager option that switches this source on and off
		public string optionName;
		[HideInInspector]
		public float initVolume;
	}

	[System.Serializable]
	public class Sound
	{
		public string code;
		public AudioClip clip;
	}

	public List<SoundSource> soundSources = new List<SoundSource>();
	public List<Sound> sounds = new List<Sound>();

	public string menuMusicCode = "MENU_MUSIC";
	public string ambiantSoundCode = "MENU_AMBIANT";

	void Awake()
	{
		manager = this;

		foreach (SoundSource soundSource in soundSources)
			soundSource.initVolume = soundSource.source.volume;
	}

	void Start()
	{
		foreach (SoundSource soundSource in soundSources)
			RefreshSoundSourceState(soundSource);
	}

	public void PlaySound(string code)
	{
		PlaySound(code, 0f);
	}

	/// <summary>
	/// Plays the sound after delay seconds.
	/// </summary>
	public void PlaySound(string code, float delay)
	{
		AudioClip clip = GetAudioClip(code);
		if (delay > 0f)
			StartCoroutine(PlaySoundDelayed(clip, delay));
		else
			PlayOneShot(clip);
	}

	IEnumerator PlaySoundDelayed(AudioClip clip, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlayOneShot(clip);
	}

	void PlayOneShot(AudioClip clip)
	{
		GetSource(SOURCE_SOUNDS).PlayOneShot(clip);
	}

	public void PlayMusic(string code)
	{
		PlayLooped(SOURCE_MUSIC, code);
	}

	public void PlayMenuMusic()
	{
		PlayMusic(menuMusicCode);
	}

	public void StopMusic()
	{
		GetSource(SOURCE_MUSIC).Stop();
	}

	public void PlayAmbiantSound()
	{
		PlayLooped(SOURCE_AMBIENT, ambiantSoundCode);
	}

	void PlayLooped(string sourceName, string code)
	{
		AudioSource source = GetSource(sourceName);
		AudioClip clip = GetAudioClip(code);

		// already playing this clip : keep it going
		if (source.clip == clip && source.isPlaying)
			return;

		source.clip = clip;
		source.loop = true;
		source.Play();
	}

	/// <summary>
	/// Mutes or unmutes the sources that follow the option, after the option has been switched.
	/// </summary>
	public void RefreshSoundSourceState(string optionName)
	{
		foreach (SoundSource soundSource in soundSources)
		{
			if (soundSource.optionName == optionName)
				RefreshSoundSourceState(soundSource);
		}
	}

	void RefreshSoundSourceState(SoundSource soundSource)
	{
		soundSource.source.mute = !OptionsManager.manager.IsOptionOn(soundSource.optionName);
	}

	public AudioClip GetAudioClip(string code)
	{
		return sounds.Find(s => s.code == code).clip;
	}

	public float GetSoundSourceVolume(string sourceName)
	{
		return GetSource(sourceName).volume;
	}

	public void SetSoundSourceVolume(string sourceName, float volume)
	{
		GetSource(sourceName).volume = volume;
	}

	public void SetSoundSourceInitVolume(string sourceName)
	{
		SoundSource soundSource = soundSources.Find(s => s.name == sourceName);
		soundSource.source.volume = soundSource.initVolume;
	}

	AudioSource GetSource(string sourceName)
	{
		return soundSources.Find(s => s.name == sourceName).source;
	}
}
