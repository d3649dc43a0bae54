/*
 * Plays background music on two audio sources, fading the incoming track up while the outgoing one
 * fades down. A change happens whenever the level's configured clip differs from the playing one,
 * or nothing is playing. Init must run after Awake: it picks the level's track, copies the
 * options' music switch onto both sources' mute, and subscribes to later changes, which OnDestroy
 * removes. The two slots swap roles at each transition, so currentMusic always names the source
 * that is fading in or already playing. A shared multiplier lowers or restores loudness on
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMusicManager : MonoBehaviour
{
	#region BackgroundMusic & BackgroundMusicAudioSource
	[System.Serializable]
	public class BackgroundMusic
	{
		public AudioClip audioClip;
		[Range (0f, 1f)]
		public float volume = 1f;
	}
	
	[System.Serializable]
	public class BackgroundMusicAudioSource
	{
		public AudioSource audioSource;
		[HideInInspector]
		public float targetVolume = 1f;
	}
	#endregion
	
	public BackgroundMusicAudioSource currentMusic;
	public BackgroundMusicAudioSource otherMusic;
	static MainMusicManager _manager;
	
	[Range (0f, 1f)]
	public float volumeMultiplierMin = 0.7f;
	float volumeMultiplierMax = 1f;
	float volumeMultiplier = 1f;

	[Range (0f, 10f)]
	public float transitionDuration = 1f;
	
	#region static
	public static MainMusicManager manager
	{
		get { return _manager; }
		private set { _manager = value; }
	}
	#endregion
	
	
	#region MonoBehaviour
	public void Awake ( )
	{
		// A second instance removes only this component, not its GameObject, and the first one
		// stays registered.
		if (manager != null)
		{
			Destroy (this);
			return;
		}
		
		_manager = this;
	}
	#endregion

	#region Public methods
	public void Init ( )
	{
		AdaptMusicToCurrentLevel ();

		if (OptionsManager.manager != null)
		{
			currentMusic.audioSource.mute = !OptionsManager.manager.isMusicOn;
			otherMusic.audioSource.mute = !OptionsManager.manager.isMusicOn;

			OptionsManager.manager.onMusicStatusHasChanged  += OnMusicStatusHasChanged;
		}
	}

	public void OnDestroy ()
	{
		if (OptionsManager.manager != null)
			OptionsManager.manager.onMusicStatusHasChanged  -= OnMusicStatusHasChanged;
	}

	public void OnMusicStatusHasChanged ( bool isMusicEnabled )
	{
		currentMusic.audioSource.mute = !isMusicEnabled;
		otherMusic.audioSource.mute = !isMusicEnabled;
	}
	
	public void AdaptMusicToCurrentLevel ( )
	{
		// Reloads only when the current source is silent or holds another clip, so a level reusing
		// the same track keeps it playing without a restart.
		if ((!currentMusic.audioSource.isPlaying) || (currentMusic.audioSource.clip != EnvironmentManager.manager.currentEnvironmentConfig.music.audioClip))
			LoadNewMusic (EnvironmentManager.manager.currentEnvironmentConfig.music);
	}
	
	void LoadNewMusic ( BackgroundMusic newBackgroundMusic )
	{
		// Stops any running crossfade first, by the same string name used to start it; two running
		// at once would each swap the slots and fight over the volumes.
		StopCoroutine ("SwitchToNewMusic");
		
		// The idle slot is restarted with the new clip at zero volume so the crossfade can bring
		// it up from silence.
		otherMusic.audioSource.Stop ();
		otherMusic.targetVolume = newBackgroundMusic.volume;
		otherMusic.audioSource.clip = newBackgroundMusic.audioClip;
		otherMusic.audioSource.volume = 0f;
		otherMusic.audioSource.Play ();
		
		StartCoroutine ("SwitchToNewMusic");
	}
	
	public IEnumerator SwitchToNewMusic ()
	{
		// After the swap, the freshly loaded source is currentMusic; the outgoing one fades from
		// whatever volume it had, even if it was interrupted mid-fade.
		BackgroundMusicAudioSource tempBgm = currentMusic;
		currentMusic = otherMusic;
		otherMusic = tempBgm;

		float otherMusicStartVolume = otherMusic.audioSource.volume;
		
		float startTransitionTime = Time.time;
		float endTransitionTime = startTransitionTime + transitionDuration;
		while (Time.time < endTransitionTime)
		{
			// Example: with transitionDuration 1, a frame 0.25 s in gives completion 0.25; the
			// incoming source gets easeOut(0.25) of its target and the outgoing one the remaining
			// share of its start volume.
			float easeCompletion = Mathf.Clamp01 ((Time.time - startTransitionTime) / transitionDuration);
			currentMusic.audioSource.volume = Easing.Circular.easeOut (easeCompletion) * currentMusic.targetVolume * volumeMultiplier;
			otherMusic.audioSource.volume = (1f - Easing.Circular.easeOut (easeCompletion)) * otherMusicStartVolume;
			yield return null;
		}
		// Sets the exact final volume, since the last loop frame usually stops short of completion
		// 1.
		currentMusic.audioSource.volume = currentMusic.targetVolume * volumeMultiplier;
		otherMusic.audioSource.Stop ();
	}

	public void DecreaseTemporarilyVolume ()
	{
		volumeMultiplier = volumeMultiplierMin;	

		// While the old source still plays, a crossfade is running and applies the new multiplier
		// on its next frame. Example: target 0.8 with minimum 0.7 gives 0.56.
		if (!otherMusic.audioSource.isPlaying)
			currentMusic.audioSource.volume = currentMusic.targetVolume * volumeMultiplier;
	}

	public void RestoreVolume ()
	{
		volumeMultiplier = volumeMultiplierMax;
		
		if (!otherMusic.audioSource.isPlaying)
			currentMusic.audioSource.volume = currentMusic.targetVolume * volumeMultiplier;
	}
	#endregion
}
