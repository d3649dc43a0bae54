/*
 * Named layer sets of the game scene: the chicks and the destructible elements. Contains tells
 * whether a collider's game object lies on one of the set's layers.
 */
using UnityEngine;

public class LayerLibraryForMainGame : MonoBehaviour
{
	public static LayerLibraryForMainGame manager;

	[System.Serializable]
	public class LayerSet
	{
		public LayerMask layers;

		public bool Contains(Collider other)
		{
			return (layers.value & (1 << other.gameObject.layer)) != 0;
		}
	}

	public LayerSet poussinsLayer = new LayerSet();
	public LayerSet destructibleLayer = new LayerSet();

	void Awake()
	{
		manager = this;
	}
}
