/*
 * Plays the egg-hatching cutscene: a coroutine in Start takes over music, UI and cameras, runs the
 * professor's front, back and side animations with voice lines, then eases the cinematic camera's
 * zoom and hands that camera to EggManager.Init. When the egg is cracked, EggHasBeenCracked fades
 * the music, plays the discovery sound and destroys this object four seconds later. OnDestroy then
 * re-enables the other cameras and UI and restores the home menu and its music.
 */
using UnityEngine;
using System.Collections;

public class EggCrackCinematics : MonoBehaviour
{
	public EggManager	eggManager;
	public Camera		cameraCinematics;
	public float 		startOrthoSize;
	public float 		endOrthoSize;
	public float 		timeZoom;
	public float		minTimeAnimBack;
	// Use this for initialization
	IEnumerator Start ()
	{
		if(SoundsManager.manager)
			SoundsManager.manager.StopMusic();

		if(SoundsManager.manager)
			SoundsManager.manager.PlayMusic("MENU_MUSIC_EGG");

		UIManager.instance.enabled = false;

		// Every camera except the cinematic one is switched off so only it renders; OnDestroy
		// switches them back on.
		Camera[] allCamera = (Camera[])FindObjectsOfType(typeof(Camera));
		foreach(var camera in allCamera)
		{
			if(camera != cameraCinematics)
			{
				camera.enabled = false;
			}
		}
		
		cameraCinematics.orthographicSize = startOrthoSize;
		yield return new WaitForSeconds(ProfManager.manager.PlayEggFrontAnim());

		ProfManager.manager.PlayEggBackAnim();

		float profSoundDuration = 0.0f;
		// Queues random voice clips until their summed length reaches minTimeAnimBack, e.g. a 5 s
		// minimum with 2 s clips plays three clips totalling 6 s. A missing manager or a missing
		// or empty clip ends the loop, which would otherwise never advance.
		while(profSoundDuration < minTimeAnimBack)
		{
			string sndName = "EGG_PROF"+(UnityEngine.Random.Range(0,3)+1); 
			if(SoundsManager.manager)
			{
				AudioClip profClip = SoundsManager.manager.GetAudioClip(sndName);
				if(profClip && profClip.length > 0)
				{
					SoundsManager.manager.PlaySound(sndName,profSoundDuration);
					profSoundDuration+=profClip.length;
				}
				else
					break;
			}
			else
				break;
		}
		yield return new WaitForSeconds(minTimeAnimBack);
		while(ChickenGFX.manager.character == null)
		{
			yield return null;
		}

		yield return null;
		AccessoriesManager.manager.RemoveAllAccessories();

		{
			var bonesScaleToZero = ChickenGFX.manager.character.GetComponent<ChickenBonesScaleToZero>();
			Destroy(bonesScaleToZero);
		}
		
		ProfManager.manager.PlayEggSideAnim();
		yield return new WaitForSeconds(0.5f);
		ChickenGFX.manager.PositionInCustomizationMenu(false);
		float elapsedTime = 0;
		float t = 0;
		while(elapsedTime < timeZoom)
		{
			t = elapsedTime/timeZoom;
			// Sine ease-out: halfway through timeZoom, sin(π/4)≈0.71 puts the size 71% of the way
			// to endOrthoSize.
			cameraCinematics.orthographicSize = Mathf.Lerp(startOrthoSize,endOrthoSize,Mathf.Clamp01(Mathf.Sin(t*Mathf.PI/2.0f)));
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		// The loop exits before t reaches 1, so the final size is set explicitly.
		cameraCinematics.orthographicSize = endOrthoSize;
			
		
		eggManager.Init(cameraCinematics);
	}

	void OnDestroy()
	{
		Camera[] allCamera = (Camera[])FindObjectsOfType(typeof(Camera));
		foreach(var camera in allCamera)
		{
			if(camera != cameraCinematics)
			{
				camera.enabled = true;
			}
		}
		UIManager.instance.enabled = true;
		ProfManager.manager.StopAnim();
		AccessoriesManager.manager.InstantiateAccessories();
		ChickenGFX.manager.PositionInHomeMenu();

		if(SoundsManager.manager!=null)
		SoundsManager.manager.StopMusic();

		if(SoundsManager.manager!=null)
			SoundsManager.manager.SetSoundSourceInitVolume("MUSIC");

		if(SoundsManager.manager!=null)
			SoundsManager.manager.PlayMenuMusic();
	}

	IEnumerator FadeOutMusic()
	{
		float elapsedTime = 0;
		while(elapsedTime < 3)
		{
			elapsedTime += Time.deltaTime;
			if(SoundsManager.manager)
				SoundsManager.manager.SetSoundSourceVolume("MUSIC",SoundsManager.manager.GetSoundSourceVolume("MUSIC")*0.98f);
			yield return null;
		}
	}
	
	private void EggHasBeenCracked()
	{
		StartCoroutine(FadeOutMusic());
		if(SoundsManager.manager)
			SoundsManager.manager.PlaySound("MENU_DISCOVER_NEW_SPECIES", 1.0f);
		ChickenGFX.manager.InstantiateGeneseParticles(cameraCinematics);
		Destroy(gameObject,4);
	}
}
