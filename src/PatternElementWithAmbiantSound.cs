/*
 * Base class for pooled elements that play an ambient clip supplied by the subclass through
 * GetSound. The clip is set and started on Activate and stopped on Desactivate. It also follows
 * the global sound toggle, through a handler subscribed in Init and removed in OnDestroy.
 */
using UnityEngine;

public abstract class PatternElementWithAmbiantSound : PoolableObject 
{
	public AudioSource audioSource;
	
	protected abstract AudioClip GetSound();
	
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		if(OptionsManager.manager != null)
			OptionsManager.manager.onSoundsStatusHasChanged += OnSoundsStatusHasChanged;
	}
	
	public override void Activate ()
	{
		base.Activate ();
		
		audioSource.clip = GetSound();
		if(OptionsManager.manager != null && OptionsManager.manager.isSoundsOn)
			audioSource.Play();
	}
	
	public override void Desactivate ()
	{
		audioSource.Stop();
		
		base.Desactivate ();
	}
	
	public void OnDestroy()
	{
		if(OptionsManager.manager != null)
			OptionsManager.manager.onSoundsStatusHasChanged -= OnSoundsStatusHasChanged;
	}
	
	protected void OnSoundsStatusHasChanged(bool newState)
	{
		// Turning sound on only starts playback while the object is active in the hierarchy, so
		// pooled inactive elements stay silent.
		if(newState && gameObject.activeInHierarchy)
		{
			audioSource.Play();
		}
		else
		{
			audioSource.Stop();
		}
	}
}
