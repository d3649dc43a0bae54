/*
 * Plays a one-shot clip on the referenced AudioSource only when the options manager exists, sounds
 * are on and a clip is given.
 */
using UnityEngine; 

/*
 * Helper pour les raccourcis pris par l'intermediaire du parametrage OPTIONS du son
 */
public class AudioSourceHelper : MonoBehaviour 
{
	public AudioSource _audioSource;

	public void PlayAudioClip(AudioClip audioClip) 
	{
		if(OptionsManager.manager != null && OptionsManager.manager.isSoundsOn && audioClip != null)
			_audioSource.PlayOneShot(audioClip);
	}
}
