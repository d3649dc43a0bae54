/*
 * Spawns a set of pooled collectibles as children from the parameter dictionary, writes them back
 * under the same keys, and returns the ones it still holds to the pool on Desactivate. Each
 * child's onCollected is wired to Collected, which drops that child from the list once it is
 * picked up. After that, the group neither saves nor destroys a collectible that is finishing its
 * own collection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CollectibleGroup : PoolableObject
{
	public List<Collectible> collectibles;

	#region PoolableObject functions
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		// The list is replaced here, and only LoadParameters fills it.
		collectibles = new List<Collectible>();
	}
	
	public override void Activate ()
	{
		base.Activate ();
	}
	
	public override void Desactivate ()
	{
		// Only collectibles not yet picked up are still in the list. Collected ones return to the
		// pool through their own scale-down.
		for (int i=0;i<collectibles.Count; i++)
		{
			Collectible ce = collectibles[i];
			GameObjectPoolManager.manager.DestroyGameObject(ce._gameObject);
		}
		collectibles.Clear();	
		base.Desactivate ();
	}
	
	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);
		
		if (parameters.ContainsKey("numberOfElements"))
		{
			// An index missing any of its four required keys is skipped with a warning, so fewer
			// collectibles than numberOfElements can be created.
			int numberOfElements = int.Parse(parameters["numberOfElements"]);
			for (int i=0 ; i<numberOfElements ; i++)
			{
				if (
					parameters.ContainsKey("poolabledObjectID_"+i)
					&&
					parameters.ContainsKey("localPositionX_"+i) 
					&&
					parameters.ContainsKey("localPositionY_"+i) 
					&&
					parameters.ContainsKey("localPositionZ_"+i)
					)
				{
					Vector3 localPosition = new Vector3(
						float.Parse(parameters["localPositionX_"+i], CultureInfo.InvariantCulture),
						float.Parse(parameters["localPositionY_"+i], CultureInfo.InvariantCulture),
						float.Parse(parameters["localPositionZ_"+i], CultureInfo.InvariantCulture)
						);

					// Children get zero rotation and unit scale, so only their position is loaded
					// and saved.
					GameObject newInstance = GameObjectPoolManager.manager.CreateNewInstanceOf(parameters["poolabledObjectID_"+i],localPosition,Vector3.zero,Vector3.one,_transform);
					if (parameters.ContainsKey("name_"+i))
					{
						newInstance.name = parameters["name_"+i];
					}
					else
					{
						newInstance.name = parameters["poolabledObjectID_"+i]+"_"+i;
					}
					
					Collectible c = Collectible.GetComponentIn(newInstance);
					
					// Collectible sets its event to null after firing it, so this handler runs at
					// most once per pickup.
					c.onCollected += Collected;
					
					collectibles.Add(c);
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
	}
	
	public override Dictionary<string, string> SaveParameters ()
	{
		Dictionary<string, string> parameters = base.SaveParameters ();
		// Indices are written contiguously from 0 over the remaining list, so collected items are
		// left out of the save.
		parameters.Add("numberOfElements",collectibles.Count.ToString());
		for (int i=0; i<collectibles.Count ; i++)
		{
			Collectible c = collectibles[i];
			
			parameters.Add("name_"+i, c._gameObject.name);
			parameters.Add("localPositionX_"+i, c._transform.localPosition.x.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localPositionY_"+i, c._transform.localPosition.y.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localPositionZ_"+i, c._transform.localPosition.z.ToString(CultureInfo.InvariantCulture));
			parameters.Add("poolabledObjectID_"+i, c.gameObjectIDForPool);
		}
		
		return parameters;
	}

	#endregion


	/// <summary>
	/// Invoked through Collectible.onCollected when the chicken picks the item up.
	/// </summary>
	void Collected(Collectible c)
	{
		//The group doesn't take care of the collectible instance anymore 
		collectibles.Remove(c);
	}
}
