/*
 * A pooled crusher. When the collider registered as GameManager.manager.chickenTriggerCollider
 * enters this object's trigger, a coroutine slides transformToMove from its stored local position
 * toward its parent's origin at roughly speed units per second. Init captures that start position,
 * Activate restores it and rearms the trigger, and Desactivate stops the coroutine, so pooled
 * reuse starts from a reset state. LoadParameters and SaveParameters round-trip speed plus the
 * local position, Euler angles and scale of both transforms through string dictionaries, writing
 * numbers with the invariant culture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class TestEcrasementEtBlocage : PoolableObject {
	public Transform triggerTranform;
	public float speed;
	
	public GameObject gameObjectToMove;
	public Transform transformToMove;
	/// <summary>
	/// Start point of the slide. It is set in Init and overwritten whenever LoadParameters applies
	/// a full transformToMove group.
	/// </summary>
	private Vector3 originalLocalPositionOfTransformToMove;
	
	/// <summary>
	/// Blocks re-triggering and keeps Movement looping; only Activate clears it.
	/// </summary>
	private bool triggered;
	
	/// <summary>
	/// Reference time for the lerp, set when movement starts.
	/// </summary>
	private float startTime = 0;
	
	// Use this for initialization
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		// Captured here so Activate can put the moved part back after a previous run left it
		// part-way along the slide.
		originalLocalPositionOfTransformToMove = transformToMove.localPosition;
	}
	
	public override void Activate ()
	{
		base.Activate ();
		transformToMove.localPosition = originalLocalPositionOfTransformToMove;
		triggered = false;
	}
	
	public override void Desactivate ()
	{
		base.Desactivate ();
		// Stopped by its string name, which matches how StartMovement starts it.
		StopCoroutine("Movement");
	}
	
	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);
		
		// A missing speed keeps whatever value was already set; a malformed one makes float.Parse
		// throw.
		if(parameters.ContainsKey("speed"))
			speed = float.Parse(parameters["speed"], CultureInfo.InvariantCulture);
		else
			Debug.LogWarning("No Speed for component");
		
		// All nine keys must be present, or the trigger transform is left untouched; a partial set
		// is ignored without a warning.
		if(parameters.ContainsKey("triggerTransformLocalPositionX")
		&& parameters.ContainsKey("triggerTransformLocalPositionY")
		&& parameters.ContainsKey("triggerTransformLocalPositionZ")
		&& parameters.ContainsKey("triggerTransformLocalEulerAnglesX")
		&& parameters.ContainsKey("triggerTransformLocalEulerAnglesY")
		&& parameters.ContainsKey("triggerTransformLocalEulerAnglesZ")
		&& parameters.ContainsKey("triggerTransformLocalScaleX")
		&& parameters.ContainsKey("triggerTransformLocalScaleY")
		&& parameters.ContainsKey("triggerTransformLocalScaleZ")
		)
		{
			triggerTranform.localPosition = new Vector3(
				float.Parse(parameters["triggerTransformLocalPositionX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalPositionY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalPositionZ"], CultureInfo.InvariantCulture)
				);
			
			triggerTranform.localEulerAngles = new Vector3(
				float.Parse(parameters["triggerTransformLocalEulerAnglesX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalEulerAnglesY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalEulerAnglesZ"], CultureInfo.InvariantCulture)
				);
			
			triggerTranform.localScale = new Vector3(
				float.Parse(parameters["triggerTransformLocalScaleX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalScaleY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["triggerTransformLocalScaleZ"], CultureInfo.InvariantCulture)
				);
		}
		
		
		
		if(parameters.ContainsKey("transformToMoveLocalPositionX")
		&& parameters.ContainsKey("transformToMoveLocalPositionY")
		&& parameters.ContainsKey("transformToMoveLocalPositionZ")
		&& parameters.ContainsKey("transformToMoveLocalEulerAnglesX")
		&& parameters.ContainsKey("transformToMoveLocalEulerAnglesY")
		&& parameters.ContainsKey("transformToMoveLocalEulerAnglesZ")
		&& parameters.ContainsKey("transformToMoveLocalScaleX")
		&& parameters.ContainsKey("transformToMoveLocalScaleY")
		&& parameters.ContainsKey("transformToMoveLocalScaleZ")
		)
		{
			transformToMove.localPosition = new Vector3(
				float.Parse(parameters["transformToMoveLocalPositionX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["transformToMoveLocalPositionY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["transformToMoveLocalPositionZ"], CultureInfo.InvariantCulture)
				);
			
			transformToMove.localEulerAngles = new Vector3(
				float.Parse(parameters["transformToMoveLocalEulerAnglesX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["transformToMoveLocalEulerAnglesY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["transformToMoveLocalEulerAnglesZ"], CultureInfo.InvariantCulture)
				);
			
			transformToMove.localScale = new Vector3(
				float.Parse(parameters["transformToMoveLocalScaleX"], CultureInfo.InvariantCulture),
				float.Parse(parameters["transformToMoveLocalScaleY"], CultureInfo.InvariantCulture),
				float.Parse(parameters["transformToMoveLocalScaleZ"], CultureInfo.InvariantCulture)
				);
			
			// Re-bases the slide start, so later Activate calls restore the loaded position rather
			// than the one captured in Init.
			originalLocalPositionOfTransformToMove = transformToMove.localPosition;
		}
	}
	
	public override Dictionary<string, string> SaveParameters ()
	{
		// Keys are added with Dictionary.Add, which throws if the base dictionary already holds
		// any of the same names.
		Dictionary<string, string> componentSaveParameters = base.SaveParameters ();
		componentSaveParameters.Add("speed", speed.ToString(CultureInfo.InvariantCulture));
		
		componentSaveParameters.Add("triggerTransformLocalPositionX", triggerTranform.localPosition.x.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("triggerTransformLocalPositionY", triggerTranform.localPosition.y.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("triggerTransformLocalPositionZ", triggerTranform.localPosition.z.ToString(CultureInfo.InvariantCulture));
		
		// localEulerAngles is returned by Unity in normalized degrees, so a saved angle may differ
		// numerically from the one loaded while giving the same rotation.
		componentSaveParameters.Add("triggerTransformLocalEulerAnglesX", triggerTranform.localEulerAngles.x.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("triggerTransformLocalEulerAnglesY", triggerTranform.localEulerAngles.y.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("triggerTransformLocalEulerAnglesZ", triggerTranform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture));
		
		componentSaveParameters.Add("triggerTransformLocalScaleX", triggerTranform.localScale.x.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("triggerTransformLocalScaleY", triggerTranform.localScale.y.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("triggerTransformLocalScaleZ", triggerTranform.localScale.z.ToString(CultureInfo.InvariantCulture));
		
		componentSaveParameters.Add("transformToMoveLocalPositionX", transformToMove.localPosition.x.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("transformToMoveLocalPositionY", transformToMove.localPosition.y.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("transformToMoveLocalPositionZ", transformToMove.localPosition.z.ToString(CultureInfo.InvariantCulture));
		
		componentSaveParameters.Add("transformToMoveLocalEulerAnglesX", transformToMove.localEulerAngles.x.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("transformToMoveLocalEulerAnglesY", transformToMove.localEulerAngles.y.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("transformToMoveLocalEulerAnglesZ", transformToMove.localEulerAngles.z.ToString(CultureInfo.InvariantCulture));
		
		componentSaveParameters.Add("transformToMoveLocalScaleX", transformToMove.localScale.x.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("transformToMoveLocalScaleY", transformToMove.localScale.y.ToString(CultureInfo.InvariantCulture));
		componentSaveParameters.Add("transformToMoveLocalScaleZ", transformToMove.localScale.z.ToString(CultureInfo.InvariantCulture));
		
		return componentSaveParameters;
	}
	
	public void StartMovement(){
		startTime = Time.fixedTime;
		StartCoroutine("Movement");
	}
	
	public IEnumerator Movement(){
		while(triggered){
			// The lerp factor grows with elapsed time times speed, divided by the start distance,
			// so the slide takes about distance/speed seconds. For example, a start 5 units from
			// the origin with speed 2.5 reaches t = 1 after about 2 s. Vector3.Lerp clamps t, so
			// the part then stays at the origin while the loop keeps running.
			transformToMove.localPosition = Vector3.Lerp(originalLocalPositionOfTransformToMove, Vector3.zero, (Time.time-startTime)*speed / originalLocalPositionOfTransformToMove.magnitude);
			yield return null;
		}
	}
	
	void OnTriggerEnter(Collider other){
		// Fires only on the first entry since activation, and only for the registered chicken
		// collider; other colliders are ignored.
		if(triggered == false && other == GameManager.manager.chickenTriggerCollider){
			triggered = true;
			StartMovement();
			Debug.Log("Chicken enter Trigger of crusher");
		}
	}
}
