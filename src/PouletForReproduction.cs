/*
 * Drives a pooled reproduction pickup that turns contact with the player's chicken into new chicks
 * through PoussinsManager, while the chick count is below its maximum. On a normal pass, entering
 * the reproduction trigger plays effects and records statistics, and leaving it adds the chick. If
 * the upgraded magnetic trigger reaches it first, MagnetizationCoroutine pulls it toward the
 * chicken. When it then reaches the reproduction trigger, the chick is added on entry and the
 * visual object is hidden. At the maximum, either trigger returns the object to the pool instead.
 */
using UnityEngine;
using System.Collections;

public class PouletForReproduction : PoolableObject
{
	public GameObject pouletForReproductionGameObject;
	
	public ColliderMessageDelegate slowdownPerimeterTrigger;
	public ColliderMessageDelegate reproductionTrigger;
	public ColliderMessageDelegate checkForMaxPoussinsTrigger;
	
	public ParticleSystem poufReproductionParticles;
	
	public SphereCollider slowDownPerimeter;
	public float slowDownMinRadius;
	
	public AudioSource audioSource;
	
	private bool isMagnetized = false;
	/// <summary>
	/// Seconds of pull accumulated by MagnetizationCoroutine. Activate resets it because pooled
	/// instances are reused.
	/// </summary>
	private float elapsedTimeOfMagnetization = 0;
	
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		
		if(reproductionTrigger == null)
		{
			Debug.LogError("PouletForReproduction has no reproductionTrigger");
		}
		else
		{
			reproductionTrigger.onTriggerEnterDelegate += OnReproductionTriggerEnter;
			reproductionTrigger.onTriggerExitDelegate += OnReproductionTriggerExit;
		}
		if(checkForMaxPoussinsTrigger == null)
		{
			Debug.LogError("PouletForReproduction has no checkForMaxPoussinsTrigger");
		}
		else
		{
			checkForMaxPoussinsTrigger.onTriggerEnterDelegate += OnCheckForMaxPoussinsTriggerEnter;
		}
	}
	
	public override void Activate ()
	{
		base.Activate();
		
		pouletForReproductionGameObject.SetActive(true);
		isMagnetized = false;
		elapsedTimeOfMagnetization = 0;
	}
	
	public override void Desactivate ()
	{
		isMagnetized = false;
		// The coroutine is started by its name string, so it must be stopped by that same string.
		StopCoroutine("MagnetizationCoroutine");
		
		poufReproductionParticles.Stop();
		audioSource.Stop();
		
		base.Desactivate();
	}
	
	public void OnReproductionTriggerEnter(Collider other)
	{
		// The chick is added here only when magnetized. An unmagnetized pickup adds it in
		// OnReproductionTriggerExit instead.
		if(pouletForReproductionGameObject.activeInHierarchy && other == GameManager.manager.chickenTriggerCollider && PoussinsManager.manager.numberOfPoussins < PoussinsManager.manager.maxPoussins)
		{
			poufReproductionParticles.Play();
			
			if(OptionsManager.manager != null && OptionsManager.manager.isSoundsOn)
			audioSource.PlayOneShot(SoundLibraryForMainGame.manager.chicken_reproduction.GetRandomClip());
			
			CheckChickenKamasutra();
			
			if(isMagnetized)
			{
				GameManager.manager.DnaStrandCollected();
				PoussinsManager.manager.AddPoussin();
				if(GameManager.manager.bonus_CHICKSx2)
				{
					PoussinsManager.manager.AddPoussin();
				}
				
				// Hiding the visual object makes the activeInHierarchy check fail on exit, so the
				// chick is not counted twice.
				pouletForReproductionGameObject.SetActive(false);
				isMagnetized = false;
				StopCoroutine("MagnetizationCoroutine");
			}
		}
		
		// The magnetic trigger counts only while it is enabled and the magnet is both active and
		// upgraded.
		if(_gameObject.activeInHierarchy && other == GameManager.manager.chickenController.magneticChicken_Trigger && GameManager.manager.chickenController.magneticChicken_Trigger.enabled && GameManager.manager.chickenController.magneticChicken_IsActive && GameManager.manager.chickenController.magneticChicken_IsUpgraded)
		{			
			if(PoussinsManager.manager.numberOfPoussins >= PoussinsManager.manager.maxPoussins)
			{
				GameObjectPoolManager.manager.DestroyGameObject(_gameObject);
			}
			else
			{
				isMagnetized = true;
				StartCoroutine("MagnetizationCoroutine");
			}
		}
	}
	
	public IEnumerator MagnetizationCoroutine()
	{
		float easeCompletion = 0;		
		
		while(isMagnetized)
		{
			if(GameManager.manager.IsChickenDead())
			{
				isMagnetized = false;
				yield break;
			}

			if(GameManager.manager.gameState != GameManager.GameState.PAUSE)
			{
				elapsedTimeOfMagnetization += Time.deltaTime;
				// Progress is elapsed time over the magnetization time, with 1 second used when
				// that time is not positive. For example, a time of 2 with 1 second elapsed gives
				// 0.5. Paused frames add nothing. Each frame the object moves a fraction of the
				// remaining distance to the chicken.
				easeCompletion = Mathf.Clamp01(elapsedTimeOfMagnetization / (GameManager.manager.chickenController.magneticChicken_timeOfMagnetization > 0 ? GameManager.manager.chickenController.magneticChicken_timeOfMagnetization : 1));
			
				_transform.position = Vector3.Lerp(_transform.position, GameManager.manager.pouletTransform.position, Easing.Exponential.easeIn(easeCompletion));
			}
			
			yield return null;
		}
	}
	
	public void OnReproductionTriggerExit(Collider other)
	{
		if(pouletForReproductionGameObject.activeInHierarchy && other == GameManager.manager.chickenTriggerCollider && PoussinsManager.manager.numberOfPoussins < PoussinsManager.manager.maxPoussins)
		{
			GameManager.manager.DnaStrandCollected();
			PoussinsManager.manager.AddPoussin();
			// With the double-chicks bonus, a second chick is added.
			if(GameManager.manager.bonus_CHICKSx2)
			{
				PoussinsManager.manager.AddPoussin();
			}
		}	
	}
	
	public void OnCheckForMaxPoussinsTriggerEnter(Collider other)
	{
		if(other == GameManager.manager.chickenTriggerCollider && PoussinsManager.manager.numberOfPoussins >= PoussinsManager.manager.maxPoussins)
		{
			GameObjectPoolManager.manager.DestroyGameObject(_gameObject);
		}
	}
		
	private void CheckChickenKamasutra()
	{
		if(StatisticsManager.manager != null)
		{
			StatisticsManager.manager.ChickenMadeLove();
			if(GameManager.manager.chickenController.motor.IsCrouching())
				StatisticsManager.manager.ChickenMadeLove_Sliding();
			if(!GameManager.manager.chickenController.motor.IsGrounded())
				StatisticsManager.manager.ChickenMadeLove_Jumping();
			if(GameManager.manager.chickenController.shouldAccelerate)
				StatisticsManager.manager.ChickenMadeLove_Accelerating();
		}
	}
}
