/*
 * Handles a ground piece with decoration slots. When a slot's roll succeeds, it creates that
 * slot's whole set of pooled decoration objects under its spawn transform. LoadParameters rolls
 * every slot and Desactivate returns all decorations to the pool. Init must run first, because it
 * creates each slot's instance list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecoratedGround : GroundForEnvironment {

	[System.Serializable]
	public class DecoratedSlotConfiguration
	{
		//Contains informations of a particular decoration elements
		[System.Serializable]
		public class DecorationElementConfiguration
		{
			public string name;
			public Vector3 localPosition;
			public Vector3 localEulerAngles;
			public Vector3 localScale;
		}

		public Transform transformToSpawn;
		public List<DecorationElementConfiguration> decorationElements;
		[HideInInspector]
		public List<GameObject> decorationInstances;

		//Chance to spawn a decoration (must "wink" between 0 and 1)
		[Range(0f,1f)]
		public float spawnChance=0.05f;

		public void RandomDecorationSpawn()
		{
			if (decorationInstances.Count > 0)
			{
				// Earlier instances are removed before the roll, so rolling again replaces the
				// decorations rather than adding to them.
				RemoveDecoration();
			}
			// Random.value lies in [0,1], so 0.05 spawns about 5% of the time and 0 never spawns.
			// The explicit >= 1 check makes a full chance certain even when Random.value returns
			// exactly 1.
			if (spawnChance >= 1 || Random.value < spawnChance)
			{
				RandomDecorationForcedSpawn();
			}
		}

		public void RandomDecorationForcedSpawn()
		{
			
			// All of the slot's elements are spawned together, or none of them are.
			for (int i= 0; i< decorationElements.Count ; i++)
			{
				DecorationElementConfiguration deco = decorationElements[i];	
				GameObject newInstance = GameObjectPoolManager.manager.CreateNewInstanceOf(deco.name,deco.localPosition,deco.localEulerAngles,deco.localScale,transformToSpawn);
				// The child search means the component may sit below the pooled root. The material
				// is adapted only when the component is found.
				DecorationForEnvironment dfe = newInstance.GetComponentInChildren<DecorationForEnvironment>();
				if (dfe != null)
				{
					dfe.AdaptRenderersMaterialToCurrentLevel();		
				}
				decorationInstances.Add(newInstance);
			}
		}

		public void RemoveDecoration()
		{
			for (int i= 0; i < decorationInstances.Count ; i++)
			{
				GameObjectPoolManager.manager.DestroyGameObject(decorationInstances[i]);	
			}
			decorationInstances.Clear();
		}

	}

	public List<DecoratedSlotConfiguration> decoratedSlots;

	#region PoolableObject functions
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);

		for (int i=0; i< decoratedSlots.Count; i++)
		{
			decoratedSlots[i].decorationInstances = new List<GameObject>();
		}
	}
	
	public override void Activate ()
	{
		base.Activate ();
	}
	
	public override void Desactivate ()
	{
		RemoveDecorations();
		base.Desactivate ();
	}

	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);

		RandomDecorationSpawn();
	}
	#endregion

	/// <summary>
	/// ContextMenu lets this be run from the component's inspector menu.
	/// </summary>
	[ContextMenu("Spawn decoration as in Play mode")]
	public void RandomDecorationSpawn()
	{
		for (int i=0; i< decoratedSlots.Count; i++)
		{
			decoratedSlots[i].RandomDecorationSpawn();
		}
	}

	[ContextMenu("Remove decorations")]
	public void RemoveDecorations()
	{
		for (int i=0; i< decoratedSlots.Count; i++)
		{
			decoratedSlots[i].RemoveDecoration();
		}
	}
}
