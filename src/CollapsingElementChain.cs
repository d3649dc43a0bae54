/*
 * Builds a row of pooled collapsing elements from a string parameter dictionary, writes them back
 * under the same keys, and makes them fall one after another once the chicken's trigger collider
 * enters this object. LoadParameters creates each child through the pool manager and stores it in
 * collapsingElements. On the first entry, OnTriggerEnter gives the first few elements a shrinking
 * burst and then starts Collapse. Collapse walks the list through currentCollapsingElementIndex
 * and reschedules itself with Invoke, deriving each delay from the element just started. A
 * separate delegate trigger plays an earthquake sound, and Desactivate returns every child to the
 * pool and cancels a pending Collapse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CollapsingElementChain : PoolableObject
{
	//Decalage chronologique entre l'effondrement de deux elements.
	public float collapseDelay=-1;	
	//Coef multiplie a la vitesse horizontale de base du poulet -> Vitesse de chute de base de cette plateforme.
	public float collapseSpeedCoefToMultiplyToNormalChickenSpeed = 1f;

	/// <summary>
	/// Only its local position is handled in this class: it is loaded from and saved to the
	/// triggerTransformLocalPosition keys.
	/// </summary>
	public Transform triggerTranform;
	public Transform cameraShakeTriggerTransform;
	/// <summary>
	/// Init subscribes OnCameraShakeTriggerEnter to this helper's onTriggerEnterDelegate.
	/// Desactivate does not remove that subscription, so the handler stays attached while the
	/// object sits in the pool.
	/// </summary>
	public ColliderMessageDelegate cameraShakeTrigger;
	
	public List<CollapsingElement> collapsingElements;
	/// <summary>
	/// Set on the first chicken entry so the chain starts only once per activation. Activate resets
	/// it.
	/// </summary>
	private bool triggered = false;
	/// <summary>
	/// Index of the next element that Collapse will start. Collapse advances it, and Activate
	/// resets it so a reused chain starts from element 0.
	/// </summary>
	private int currentCollapsingElementIndex = 0;

	public AudioSourceHelper aSH_EarthQuake;
	
	#region PoolableObject functions
	
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		// The list is replaced here, so elements assigned in the inspector are discarded. Only
		// LoadParameters fills it.
		collapsingElements = new List<CollapsingElement>();
		triggered = false;
		currentCollapsingElementIndex = 0;
	
		cameraShakeTrigger.onTriggerEnterDelegate += OnCameraShakeTriggerEnter;
	}

	public override void Activate ()
	{
		base.Activate ();
		triggered = false;
		currentCollapsingElementIndex=0;
	}

	public override void Desactivate ()
	{
		// Every child is handed back to the pool, and the list is cleared so that the next
		// LoadParameters starts from an empty chain.
		for (int i=0;i<collapsingElements.Count; i++)
		{
			CollapsingElement ce = collapsingElements[i];
			GameObjectPoolManager.manager.DestroyGameObject(ce._gameObject);
		}
		collapsingElements.Clear();	
		// The name must match the string passed to Invoke in Collapse and OnTriggerEnter.
		// Otherwise a scheduled Collapse could run on a pooled object whose elements were just
		// destroyed.
		CancelInvoke("Collapse");
		base.Desactivate ();
	}

	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);

		// A missing key only logs a warning and keeps the current value. A present key is parsed
		// with InvariantCulture, so it must use '.' as the decimal separator, and float.Parse
		// throws on malformed text.
		if (parameters.ContainsKey("collapseDelay"))
		{
			collapseDelay = float.Parse(parameters["collapseDelay"], CultureInfo.InvariantCulture);
		}
		else
		{
			Debug.LogWarning("No collapseDelay for component");
		}

		if (parameters.ContainsKey("collapseSpeed"))
		{
			collapseSpeedCoefToMultiplyToNormalChickenSpeed = float.Parse(parameters["collapseSpeed"], CultureInfo.InvariantCulture);
		}
		else
		{
			Debug.LogWarning("No collapseSpeed for component");
		}

		if (parameters.ContainsKey("numberOfElements"))
		{
			// Elements are read at indices 0 to numberOfElements-1. An index lacking any of the
			// ten required keys is skipped with a warning, so the list can end up shorter than
			// numberOfElements, and later elements then shift down to lower list indices.
			int numberOfElements = int.Parse(parameters["numberOfElements"]);
			for (int i=0 ; i<numberOfElements ; i++)
			{
				if (
					parameters.ContainsKey("poolabledObjectID_"+i)
				    &&
					parameters.ContainsKey("speedOffset_"+i)
					&&
					parameters.ContainsKey("fallingSpeed_"+i)
					&&
					parameters.ContainsKey("fallingDistance_"+i)
					&&
					parameters.ContainsKey("localPositionX_"+i) 
					&&
					parameters.ContainsKey("localPositionY_"+i) 
					&&
					parameters.ContainsKey("localPositionZ_"+i) 
					&&
					parameters.ContainsKey("localEulerAnglesX_"+i) 
					&&
					parameters.ContainsKey("localEulerAnglesY_"+i) 
					&&
					parameters.ContainsKey("localEulerAnglesZ_"+i)
				   )
				{
					Vector3 localPosition = new Vector3(
						float.Parse(parameters["localPositionX_"+i], CultureInfo.InvariantCulture),
						float.Parse(parameters["localPositionY_"+i], CultureInfo.InvariantCulture),
						float.Parse(parameters["localPositionZ_"+i], CultureInfo.InvariantCulture)
						);

					Vector3 localEulerAngles = new Vector3(
						float.Parse(parameters["localEulerAnglesX_"+i], CultureInfo.InvariantCulture),
						float.Parse(parameters["localEulerAnglesY_"+i], CultureInfo.InvariantCulture),
						float.Parse(parameters["localEulerAnglesZ_"+i], CultureInfo.InvariantCulture)
						);

					// Each instance is parented to this chain's transform with unit scale, so the
					// loaded position and angles are relative to the chain.
					GameObject newInstance = GameObjectPoolManager.manager.CreateNewInstanceOf(parameters["poolabledObjectID_"+i],localPosition,localEulerAngles,Vector3.one,_transform);
					if (parameters.ContainsKey("name_"+i))
					{
						newInstance.name = parameters["name_"+i];
					}
					else
					{
						// The fallback name joins the pool ID and the index. For example,
						// poolabledObjectID_3 = "Rock" with no name_3 gives "Rock_3".
						newInstance.name = parameters["poolabledObjectID_"+i]+"_"+i;
					}

					// The result is used without a null check, so the pooled object named by
					// poolabledObjectID must carry a CollapsingElement.
					CollapsingElement ce = CollapsingElement.GetComponentIn(newInstance);
					// This offset is added to the chain-wide coefficient when Collapse computes
					// this element's speed.
					ce.propagationSpeedOffset = float.Parse(parameters["speedOffset_"+i], CultureInfo.InvariantCulture);
					ce.fallingSpeed = float.Parse(parameters["fallingSpeed_"+i], CultureInfo.InvariantCulture);
					ce.fallingDistance = float.Parse(parameters["fallingDistance_"+i], CultureInfo.InvariantCulture);
					ce.AdaptRenderersMaterialToCurrentLevel();

					collapsingElements.Add(ce);
				}
				else
				{
					Debug.LogWarning("No localPosition _"+i+" for component");
				}
			}
		}
		else
		{
			Debug.LogWarning("No numberOfElements for component");
		}

		// All three keys are required. With any one missing, the local position of triggerTranform
		// is left unchanged.
		if ( 
		    parameters.ContainsKey("triggerTransformLocalPositionX") 
		    && 
		    parameters.ContainsKey("triggerTransformLocalPositionY") 
		    && 
		    parameters.ContainsKey("triggerTransformLocalPositionZ") 
		)
		{
			triggerTranform.localPosition = new Vector3(
				float.Parse(parameters["triggerTransformLocalPositionX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalPositionY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalPositionZ"], CultureInfo.InvariantCulture)
				);
		}
		else
		{
			Debug.LogWarning("No triggerTransform informations for component");
		}

		if ( 
		    parameters.ContainsKey("cameraShakeTriggerTransformLocalPositionX") 
		    && 
		    parameters.ContainsKey("cameraShakeTriggerTransformLocalPositionY") 
		    && 
		    parameters.ContainsKey("cameraShakeTriggerTransformLocalPositionZ") 
		    )
		{
			cameraShakeTriggerTransform.localPosition = new Vector3(
				float.Parse(parameters["cameraShakeTriggerTransformLocalPositionX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["cameraShakeTriggerTransformLocalPositionY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["cameraShakeTriggerTransformLocalPositionZ"], CultureInfo.InvariantCulture)
				);
		}
		else
		{
			Debug.LogWarning("No cameraShakeTriggerTransform informations for component");
		}
	}

	public override Dictionary<string, string> SaveParameters ()
	{
		// Writes the same keys LoadParameters reads, so the result can be loaded again.
		// Dictionary.Add throws if the base class already returned one of these keys.
		Dictionary<string, string> parameters = base.SaveParameters ();
		parameters.Add("collapseDelay" ,collapseDelay.ToString(CultureInfo.InvariantCulture));
		parameters.Add("collapseSpeed" ,collapseSpeedCoefToMultiplyToNormalChickenSpeed.ToString(CultureInfo.InvariantCulture));
		// The count is taken from the list, and indices are written contiguously from 0. A reload
		// therefore finds every element even if some indices were skipped at load time.
		parameters.Add("numberOfElements",collapsingElements.Count.ToString());
		for (int i=0; i<collapsingElements.Count ; i++)
		{
			CollapsingElement ce = collapsingElements[i];
			
			// name_i is always written, so a reload keeps the instance names instead of using the
			// fallback "ID_index".
			parameters.Add("name_"+i, ce._gameObject.name);
			parameters.Add("localPositionX_"+i, ce._transform.localPosition.x.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localPositionY_"+i, ce._transform.localPosition.y.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localPositionZ_"+i, ce._transform.localPosition.z.ToString(CultureInfo.InvariantCulture));
			// Unity reports localEulerAngles in the range 0 to 360. An angle loaded as -90 is
			// therefore saved back as 270, which gives the same rotation.
			parameters.Add("localEulerAnglesX_"+i, ce._transform.localEulerAngles.x.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localEulerAnglesY_"+i, ce._transform.localEulerAngles.y.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localEulerAnglesZ_"+i, ce._transform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture));
			parameters.Add("poolabledObjectID_"+i, ce.gameObjectIDForPool);
			
			parameters.Add("speedOffset_"+i, ce.propagationSpeedOffset.ToString(CultureInfo.InvariantCulture));
			parameters.Add("fallingSpeed_"+i, ce.fallingSpeed.ToString(CultureInfo.InvariantCulture));
			parameters.Add("fallingDistance_"+i, ce.fallingDistance.ToString(CultureInfo.InvariantCulture));
		}

		parameters.Add("triggerTransformLocalPositionX",triggerTranform.localPosition.x.ToString(CultureInfo.InvariantCulture));	
		parameters.Add("triggerTransformLocalPositionY",triggerTranform.localPosition.y.ToString(CultureInfo.InvariantCulture));
		parameters.Add("triggerTransformLocalPositionZ",triggerTranform.localPosition.z.ToString(CultureInfo.InvariantCulture));
		
		parameters.Add("cameraShakeTriggerTransformLocalPositionX",cameraShakeTriggerTransform.localPosition.x.ToString(CultureInfo.InvariantCulture));	
		parameters.Add("cameraShakeTriggerTransformLocalPositionY",cameraShakeTriggerTransform.localPosition.y.ToString(CultureInfo.InvariantCulture));
		parameters.Add("cameraShakeTriggerTransformLocalPositionZ",cameraShakeTriggerTransform.localPosition.z.ToString(CultureInfo.InvariantCulture));
		
		return parameters;
	}

	void PlaySound_EarthQuake()
	{
		// Picks a random clip from the earthquake sound set and plays it through aSH_EarthQuake.
		aSH_EarthQuake.PlayAudioClip(SoundLibraryForMainGame.manager.earthquake.GetRandomClip());
	}
	#endregion

	#region Collapsing functions
	/// <summary>
	/// Starts the element at the current index, advances the index, and schedules itself for the
	/// next element. Once the index reaches the list count, nothing more is scheduled, and a call
	/// at that point does nothing.
	/// </summary>
	void Collapse()
	{
		if (currentCollapsingElementIndex<collapsingElements.Count)
		{
			CollapsingElement ce = collapsingElements[currentCollapsingElementIndex];
			// Speed is (chain coefficient + element offset) times the chicken's normal horizontal
			// speed. For example, with coefficient 1, offset 0.5 and horizontalNormalSpeed 10, the
			// speed is 15.
			float fallingSpeed = (collapseSpeedCoefToMultiplyToNormalChickenSpeed + ce.propagationSpeedOffset)*ChickenParameters.manager.horizontalNormalSpeed;
			ce.StartCollapse();
			currentCollapsingElementIndex++;

			if (currentCollapsingElementIndex<collapsingElements.Count)
			{
				// The delay is based on the element just started, not the next one. With length 3
				// and speed 15, the next element starts 0.2 s later.
				float delay = ce.length/fallingSpeed;	
				// Scheduled by string name, which is why Desactivate cancels it with the same
				// "Collapse" string.
				Invoke("Collapse",delay);
			}
		}
	}
	#endregion

	#region TRIGGERS functions

	public void OnTriggerEnter(Collider other)
	{
		// Reacts only to the chicken's trigger collider and only while the chain has not yet been
		// triggered in this activation.
		if (!triggered && other == GameManager.manager.chickenTriggerCollider)
		{
			triggered = true;
			// The burst force starts at 15 and drops by 5 per element. The first three elements
			// get 15, 10 and 5, and the loop stops when the force reaches 0, so at most three
			// elements burst, or fewer if the list is shorter.
			int decreasingBurstForce = 15;
			int decreaseInterval = 5;
			for (int i=0 ; i<collapsingElements.Count && decreasingBurstForce > 0; i++)
			{
				collapsingElements[i].Burst(decreasingBurstForce);
				decreasingBurstForce -= decreaseInterval;
			}

			// A non-positive delay collapses at once. Otherwise the delay is scaled by speed:
			// collapseDelay 2 with speedMultiplier 2 gives a 1 s wait.
			if (collapseDelay <= 0)
			{
				Collapse();
			}
			else
			{
				Invoke("Collapse",collapseDelay/ChickenParameters.manager.speedMultiplier);
			}
			
			
		}
	}

	/// <summary>
	/// Not guarded by triggered, so each chicken entry into the camera-shake trigger plays the
	/// sound again.
	/// </summary>
	public void OnCameraShakeTriggerEnter(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			PlaySound_EarthQuake();
		}
	}

	#endregion
}
