/*
 * Spawns one element, picked at random by weight from several configured candidates, and
 * serializes those candidates to a flat string dictionary. In the editor, spawnConfigurations link
 * placed instances to weights. SaveParameters writes each candidate as index-suffixed keys for
 * weight, name, pool ID and local position, rotation and scale. LoadParameters reads only the
 * weights and lets ChooseElement pick one index. SpawnElementFromParameters then asks the pool
 * manager for that single instance under this transform and tracks it in poolableChildren.
 * Desactivate returns tracked instances to the pool and clears the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class NonConfigurablePatternElementsWithRandomSpawnGroup : PoolableObject
{
	/// <summary>
	/// One candidate: a placed instance whose pool ID and transform are saved, plus its relative
	/// weight, edited in the range 0 to 100.
	/// </summary>
	[System.Serializable]
	public class SpawnConfiguration
	{
		public PoolableObject poolableObjectInstance;
		[Range(0, 100)]
		public float spawnWeight = 1;
	}
	
	
	public List<SpawnConfiguration> spawnConfigurations;
	
	/// <summary>
	/// Instances this group spawned. Desactivate and SpawnElementFromParameters also create the
	/// list when it is null, so they work even if Init has not run.
	/// </summary>
	private List<PoolableObject> poolableChildren;
	
	
	public override void Init (string __gameObjectReferencedName)
	{		
		base.Init (__gameObjectReferencedName);
		poolableChildren = new List<PoolableObject>();
	}
	
	
	public override void Desactivate ()
	{
		if(poolableChildren == null)
		{
			poolableChildren = new List<PoolableObject>();
		}
	
		for(int i = 0; i < poolableChildren.Count; i++)
		{		
			PoolableObject poolableObject = poolableChildren[i];
			
			// Only instances still parented here are returned to the pool. One moved under another
			// transform is left in place, though the list is still cleared.
			if(poolableObject._transform.parent == this._transform)
			{
				GameObjectPoolManager.manager.DestroyGameObject(poolableObject._gameObject);
			}
		}
		
		poolableChildren.Clear();
		
		base.Desactivate();
	}
	
	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);
		
		if(parameters.ContainsKey("numberOfElements"))
		{
			int numberOfElements = int.Parse(parameters["numberOfElements"]);
			
			float[] probs = new float[numberOfElements];
			
			for(int i = 0; i < numberOfElements; i++)
			{
				// A missing weight counts as 0. This is the case for an index that SaveParameters
				// skipped because its instance was null.
				probs[i] = parameters.ContainsKey("spawnWeight_" + i) ? float.Parse( parameters["spawnWeight_" + i], CultureInfo.InvariantCulture ) : 0;
			}
			// Exactly one element is spawned per load. With numberOfElements "0" the array is
			// empty and ChooseElement returns -1. No keys exist for index -1, so only a warning is
			// logged.
			SpawnElementFromParameters(ChooseElement(probs), parameters);
		}
		else
		{
			Debug.LogWarning("No numberOfElements for component");
		}
		
	}
	
	public override Dictionary<string, string> SaveParameters ()
	{
		Dictionary<string, string> parametersToSave = base.SaveParameters();
		
		// The count includes entries with no instance, so saved indices stay aligned with
		// positions in spawnConfigurations.
		parametersToSave.Add("numberOfElements", spawnConfigurations.Count.ToString());
				
		for(int i = 0; i < spawnConfigurations.Count; i++)
		{
			SpawnConfiguration spawnConfiguration = spawnConfigurations[i];
			PoolableObject instance = spawnConfiguration.poolableObjectInstance;
			
			if(instance == null) 
			{
				Debug.LogWarning("SpawnConfiguration " + i + " of " + this.gameObject.name + " has no PoolableObject instance linked : ignoring it.");
				continue;
			}
			
			parametersToSave.Add("spawnWeight_" + i, spawnConfiguration.spawnWeight.ToString(CultureInfo.InvariantCulture) );
		
			parametersToSave.Add("name_" + i, instance._gameObject.name);
			parametersToSave.Add("poolabledObjectID_" + i, instance.gameObjectIDForPool);
			parametersToSave.Add("localPositionX_" + i, instance._transform.localPosition.x.ToString(CultureInfo.InvariantCulture));
			parametersToSave.Add("localPositionY_" + i, instance._transform.localPosition.y.ToString(CultureInfo.InvariantCulture));
			parametersToSave.Add("localPositionZ_" + i, instance._transform.localPosition.z.ToString(CultureInfo.InvariantCulture));
						
			parametersToSave.Add("localEulerAnglesX_" + i, instance._transform.localEulerAngles.x.ToString(CultureInfo.InvariantCulture));
			parametersToSave.Add("localEulerAnglesY_" + i, instance._transform.localEulerAngles.y.ToString(CultureInfo.InvariantCulture));
			parametersToSave.Add("localEulerAnglesZ_" + i, instance._transform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture));
						
			parametersToSave.Add("localScaleX_" + i, instance._transform.localScale.x.ToString(CultureInfo.InvariantCulture));
			parametersToSave.Add("localScaleY_" + i, instance._transform.localScale.y.ToString(CultureInfo.InvariantCulture));
			parametersToSave.Add("localScaleZ_" + i, instance._transform.localScale.z.ToString(CultureInfo.InvariantCulture));
		}
		
		return parametersToSave;
	}
	
	/// <summary>
	/// Weighted pick: each index wins with probability equal to its weight divided by the sum. For
	/// weights {1, 3} the total is 4. If Random.value gives 0.625, the point is 2.5. That is not
	/// below 1, so it drops to 1.5, which is below 3, and index 1 is returned.
	/// </summary>
	protected int ChooseElement(float[] probs)
	{
		float total = 0;
        for (int i = 0; i < probs.Length; i++)
        {
            total += probs[i];
        }

        float randomPoint = Random.value * total;

        for (int i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        // Reached when the point equals the total (Random.value can return 1) or when all weights
        // are 0; the last index is returned. For an empty array this is -1.
        return probs.Length - 1;
	}
	
	/// <summary>
	/// Spawns the element at the given index from its saved keys. It needs the pool ID and all
	/// three position axes, and returns null with a warning otherwise.
	/// </summary>
	protected PoolableObject SpawnElementFromParameters(int index, Dictionary<string, string> parameters)
	{
		if(parameters.ContainsKey("poolabledObjectID_" + index) && parameters.ContainsKey("localPositionX_" + index) && parameters.ContainsKey("localPositionY_" + index) && parameters.ContainsKey("localPositionZ_" + index))
		{
			Vector3 localPosition = new Vector3(float.Parse(parameters["localPositionX_" + index], CultureInfo.InvariantCulture), float.Parse(parameters["localPositionY_" + index], CultureInfo.InvariantCulture), float.Parse(parameters["localPositionZ_" + index], CultureInfo.InvariantCulture));
			
			// Rotation and scale are optional as groups: if any of their three keys is missing,
			// the whole vector falls back to zero rotation or unit scale.
			Vector3 localEulerAngles = Vector3.zero;
			if(parameters.ContainsKey("localEulerAnglesX_" + index) && parameters.ContainsKey("localEulerAnglesY_" + index) && parameters.ContainsKey("localEulerAnglesZ_" + index))
			{
				localEulerAngles = new Vector3(float.Parse(parameters["localEulerAnglesX_" + index], CultureInfo.InvariantCulture), float.Parse(parameters["localEulerAnglesY_" + index], CultureInfo.InvariantCulture), float.Parse(parameters["localEulerAnglesZ_" + index], CultureInfo.InvariantCulture));
			}
			
			Vector3 localScale = Vector3.one;
			if(parameters.ContainsKey("localScaleX_" + index) && parameters.ContainsKey("localScaleY_" + index) && parameters.ContainsKey("localScaleZ_" + index))
			{
				localScale = new Vector3(float.Parse(parameters["localScaleX_" + index], CultureInfo.InvariantCulture), float.Parse(parameters["localScaleY_" + index], CultureInfo.InvariantCulture), float.Parse(parameters["localScaleZ_" + index], CultureInfo.InvariantCulture));
			}
			
			GameObject newInstance = GameObjectPoolManager.manager.CreateNewInstanceOf(parameters["poolabledObjectID_" + index], localPosition, localEulerAngles, localScale, _transform);
			if(parameters.ContainsKey("name_" + index))
			{
				newInstance.name = parameters["name_" + index];
			}
			else
			{
				newInstance.name = parameters["poolabledObjectID_" + index] + "_" + index;
			}
			PoolableObject poolableObject = PoolableObject.GetComponentIn(newInstance);
			
			if(poolableChildren == null)
			{
				poolableChildren = new List<PoolableObject>();
			}
			poolableChildren.Add(poolableObject);
				
			return poolableObject;
		}
		else
		{
			Debug.LogWarning("No localPosition _" + index + " for component");
		}
		
		return null;
	}
}
