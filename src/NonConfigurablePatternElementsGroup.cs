/*
 * Rebuilds a fixed set of pooled child elements from a flat string dictionary and writes them back
 * in the same key format. LoadParameters asks the pool manager for one instance per indexed entry,
 * parents it to this transform and records it in poolableChildren. Desactivate returns each
 * recorded instance to the pool and empties the list before the base deactivation. SaveParameters
 * reads the transform's current children, so the keys it writes are the ones LoadParameters
 * expects. Init must run before LoadParameters or Desactivate because it creates the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class NonConfigurablePatternElementsGroup : PoolableObject
{
	/// <summary>
	/// Instances this group spawned, so Desactivate returns exactly these to the pool.
	/// </summary>
	private List<PoolableObject> poolableChildren;
	
	
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		poolableChildren = new List<PoolableObject>();
	}
	
	public override void Activate ()
	{
		base.Activate();
	}
	
	public override void Desactivate ()
	{
		for(int i = 0; i < poolableChildren.Count; i++)
		{		
			PoolableObject poolableObject = poolableChildren[i];
			
			GameObjectPoolManager.manager.DestroyGameObject(poolableObject._gameObject);
		}
		
		poolableChildren.Clear();
		
		base.Desactivate();
	}
	
	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);
		
		if(parameters.ContainsKey("numberOfElements"))
		{
			// Keys carry the element index as a suffix: numberOfElements "2" reads
			// poolabledObjectID_0 and poolabledObjectID_1, each with its three localPosition keys.
			// An entry missing its ID or any axis is skipped with a warning. Rotation here is
			// always zero and scale always one.
			int numberOfElements = int.Parse(parameters["numberOfElements"]);
			
			for(int i = 0; i < numberOfElements; i++)
			{
				if(parameters.ContainsKey("poolabledObjectID_" + i) && parameters.ContainsKey("localPositionX_" + i) && parameters.ContainsKey("localPositionY_" + i) && parameters.ContainsKey("localPositionZ_" + i))
				{
					Vector3 localPosition = new Vector3(float.Parse(parameters["localPositionX_" + i], CultureInfo.InvariantCulture), float.Parse(parameters["localPositionY_" + i], CultureInfo.InvariantCulture), float.Parse(parameters["localPositionZ_" + i], CultureInfo.InvariantCulture));
					
					GameObject newInstance = GameObjectPoolManager.manager.CreateNewInstanceOf(parameters["poolabledObjectID_" + i], localPosition, Vector3.zero, Vector3.one, _transform);
					if(parameters.ContainsKey("name_" + i))
					{
						newInstance.name = parameters["name_" + i];
					}
					else
					{
						// Without a saved name, the instance is named after its pool ID and index,
						// such as "Crate_3".
						newInstance.name = parameters["poolabledObjectID_" + i] + "_" + i;
					}
					PoolableObject poolableObject = PoolableObject.GetComponentIn(newInstance);
					
					poolableChildren.Add(poolableObject);
				}
				else
				{
					Debug.LogWarning("No localPosition _" + i + " for component");
				}
			}
			
		}
		else
		{
			Debug.LogWarning("No numberOfElements for component");
		}
		
	}
	
	public override Dictionary<string, string> SaveParameters ()
	{
		Dictionary<string, string> parametersToSave = base.SaveParameters();
		
		// The count is the raw child count, including children skipped below because they carry no
		// PoolableObject. Such an index gets no keys, so LoadParameters warns and moves past it.
		parametersToSave.Add("numberOfElements", transform.childCount.ToString());
				
		for(int i = 0; i < transform.childCount; i++)
		{
			GameObject childGO = transform.GetChild(i).gameObject;
			PoolableObject poolableChild = PoolableObject.GetComponentIn(childGO);
			
			if(poolableChild == null)
			{
				Debug.LogWarning("Child " + childGO.name + " of " + this.gameObject.name + " is not a PoolableObject : ignoring it.");
			}
			else
			{
				parametersToSave.Add("name_" + i, poolableChild._gameObject.name);
				parametersToSave.Add("localPositionX_" + i, poolableChild._transform.localPosition.x.ToString(CultureInfo.InvariantCulture));
				parametersToSave.Add("localPositionY_" + i, poolableChild._transform.localPosition.y.ToString(CultureInfo.InvariantCulture));
				parametersToSave.Add("localPositionZ_" + i, poolableChild._transform.localPosition.z.ToString(CultureInfo.InvariantCulture));
				parametersToSave.Add("poolabledObjectID_" + i, poolableChild.gameObjectIDForPool);
			}
		}
		
		return parametersToSave;
	}
}
