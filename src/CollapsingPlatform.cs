/*
 * Runs one platform's collapse: it plays an animation clip and, while the clip plays, drops each
 * listed collider transform by a fixed height once the clip time passes that collider's
 * timeToCollapse. Init caches the original collider positions and derives timing figures from the
 * first and last collider times. Activate rewinds the clip to its first frame and restores the
 * colliders, so a reused platform looks intact. StartCollapse launches the clip and the polling
 * coroutine, which Desactivate stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollapsingPlatform : PoolableObject
{
	#region Relative to movement
	/// <summary>
	/// Activate resets this to 0. Nothing else in this class reads it.
	/// </summary>
	public float speedOffset;
	#endregion
	
	//***********************************************
	//***********************************************
	//***********************************************
	#region Relative to collapsing
	//***********************************************
	[System.Serializable]
	public class CollapsingCollider
	{
		public Transform transformToCollapse;
		/// <summary>
		/// Clip time in seconds that AnimationState.time must strictly exceed before this collider
		/// drops.
		/// </summary>
		public float timeToCollapse;
		[HideInInspector]
		public Vector3 originalLocalPosition;
		[HideInInspector]
		public bool isCollapsed;
	}

	public AnimationClip collapseAnimClip;
	private string collapseAnimClip_Name;
	private AnimationState collapseAnimState;
	public Animation _animation;
	public List<CollapsingCollider> collapsingColliders;

	public float length=1;

	/// <summary>
	/// Distance in units that a collider is moved straight down when it collapses.
	/// </summary>
	private float verticalCollapseHeight = 20;

	private float _collapseSpeedAtNormalAnimationSpeed;
	public float collapseSpeedAtNormalAnimationSpeed
	{
		get {return _collapseSpeedAtNormalAnimationSpeed;}
	}
	private float _timeBetweenColliderCollapse;
	public float timeBetweenColliderCollapse
	{
		get{ return _timeBetweenColliderCollapse;}
	}

	public float animationSpeed;
	#endregion
	//***********************************************

	#region PoolableObject functions
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		for (int i=0;i<collapsingColliders.Count;i++)
		{
			CollapsingCollider cc = collapsingColliders[i];
			cc.originalLocalPosition = cc.transformToCollapse.localPosition;
			cc.isCollapsed = false;
		}

		if (collapsingColliders.Count > 1)
		{
			// Uses only the first and last entries, so the list order matters. For example, 5
			// colliders with times 0.2 to 1.0 give (1.0-0.2)/4 = 0.2 s, and with length 1 the
			// speed is 1/(0.2*5) = 1. With fewer than two colliders, both figures stay 0.
			_timeBetweenColliderCollapse = (collapsingColliders[collapsingColliders.Count-1].timeToCollapse - collapsingColliders[0].timeToCollapse)/(collapsingColliders.Count -1);
			_collapseSpeedAtNormalAnimationSpeed = length/(timeBetweenColliderCollapse * collapsingColliders.Count);
		}
		else
		{
			Debug.LogWarning("Can't calculate collapseSpeed for CollapsingPlatform");
		}

		collapseAnimClip_Name = collapseAnimClip.name;
		// The state is looked up by clip name, so collapseAnimClip must be one of the clips held
		// by _animation.
		collapseAnimState = _animation[collapseAnimClip_Name];

	}

	public override void Activate ()
	{
		base.Activate ();
		// Enabling the state at full weight and time 0, sampling once, and then disabling it poses
		// the object at the clip's first frame without playing it.
		collapseAnimState.enabled = true;
		collapseAnimState.weight = 1;
		collapseAnimState.time = 0;
		_animation.Sample();
		collapseAnimState.enabled = false;
		
	
		for (int i=0;i<collapsingColliders.Count;i++)
		{
			CollapsingCollider cc = collapsingColliders[i];
			// Moves back the colliders that the coroutine dropped during the previous use.
			cc.transformToCollapse.localPosition = cc.originalLocalPosition;
			cc.isCollapsed = false;
		}
		
		speedOffset = 0;
	}

	public override void Desactivate ()
	{

		_animation.Stop ();
		// Unity's string-based StopCoroutine only stops coroutines started with the same string,
		// which is why StartCollapse starts this one by name.
		StopCoroutine("CollapsingUpdate_Coroutine");
		base.Desactivate ();
	}
	#endregion

	//***********************************************
	#region Collapsing functions
	//***********************************************
	public void StartCollapse()
	{
		_animation.Play(collapseAnimClip_Name);
		// Scales playback speed. timeToCollapse stays in clip seconds, so a faster speed makes
		// colliders drop sooner in real time.
		collapseAnimState.speed = animationSpeed;

		StartCoroutine ("CollapsingUpdate_Coroutine" );
	}

	IEnumerator CollapsingUpdate_Coroutine()
	{	
		// Polls once per frame while the clip plays. A collider whose time is not strictly
		// exceeded before the clip stops is never dropped.
		while (_animation.isPlaying)
		{	

			for (int i=0; i<collapsingColliders.Count; i++)
			{
				CollapsingCollider cc = collapsingColliders[i];
				if (!cc.isCollapsed && collapseAnimState.time > cc.timeToCollapse)
				{
					// For example, an original local position of (0,2,0) becomes (0,-18,0).
					cc.transformToCollapse.localPosition = cc.originalLocalPosition - Vector3.up * verticalCollapseHeight;
					cc.isCollapsed = true;
				}
			}
			
			yield return null;
		}
	}
	#endregion

	//***********************************************
	#region Static functions
	//***********************************************
	public static CollapsingPlatform GetComponentIn(GameObject go)
	{
		return go.GetComponent<CollapsingPlatform>();
	}
	#endregion
}
