using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestEcrasementEtBlocage : PoolableObject {
	public Transform triggerTranform;
	public float speed;
	
	public GameObject gameObjectToMove;
	public Transform transformToMove;
	private Vector3 originalLocalPositionOfTransformToMove;
	
	private bool triggered;
	
	private float startTime = 0;
	
	// Use this for initialization
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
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
		StopCoroutine("Movement");
	}
	
	public override void LoadParameters (Dictionary<string, string> parameters)
	{
		base.LoadParameters (parameters);
		
		if(parameters.ContainsKey("speed"))
			speed = float.Parse(parameters["speed"]);
		else
			Debug.LogWarning("No Speed for component");
		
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
				float.Parse(parameters["triggerTransformLocalPositionX"]),
				float.Parse(parameters["triggerTransformLocalPositionY"]),
				float.Parse(parameters["triggerTransformLocalPositionZ"])
				);
			
			triggerTranform.localEulerAngles = new Vector3(
				float.Parse(parameters["triggerTransformLocalEulerAnglesX"]),
				float.Parse(parameters["triggerTransformLocalEulerAnglesY"]),
				float.Parse(parameters["triggerTransformLocalEulerAnglesZ"])
				);
			
			triggerTranform.localScale = new Vector3(
				float.Parse(parameters["triggerTransformLocalScaleX"]),
				float.Parse(parameters["triggerTransformLocalScaleY"]),
				float.Parse(parameters["triggerTransformLocalScaleZ"])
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
				float.Parse(parameters["transformToMoveLocalPositionX"]),
				float.Parse(parameters["transformToMoveLocalPositionY"]),
				float.Parse(parameters["transformToMoveLocalPositionZ"])
				);
			
			transformToMove.localEulerAngles = new Vector3(
				float.Parse(parameters["transformToMoveLocalEulerAnglesX"]),
				float.Parse(parameters["transformToMoveLocalEulerAnglesY"]),
				float.Parse(parameters["transformToMoveLocalEulerAnglesZ"])
				);
			
			transformToMove.localScale = new Vector3(
				float.Parse(parameters["transformToMoveLocalScaleX"]),
				float.Parse(parameters["transformToMoveLocalScaleY"]),
				float.Parse(parameters["transformToMoveLocalScaleZ"])
				);
			
			originalLocalPositionOfTransformToMove = transformToMove.localPosition;
		}
	}
	
	public override Dictionary<string, string> SaveParameters ()
	{
		Dictionary<string, string> componentSaveParameters = base.SaveParameters ();
		componentSaveParameters.Add("speed", speed.ToString());
		
		componentSaveParameters.Add("triggerTransformLocalPositionX", triggerTranform.localPosition.x.ToString());
		componentSaveParameters.Add("triggerTransformLocalPositionY", triggerTranform.localPosition.y.ToString());
		componentSaveParameters.Add("triggerTransformLocalPositionZ", triggerTranform.localPosition.z.ToString());
		
		componentSaveParameters.Add("triggerTransformLocalEulerAnglesX", triggerTranform.localEulerAngles.x.ToString());
		componentSaveParameters.Add("triggerTransformLocalEulerAnglesY", triggerTranform.localEulerAngles.y.ToString());
		componentSaveParameters.Add("triggerTransformLocalEulerAnglesZ", triggerTranform.localEulerAngles.z.ToString());
		
		componentSaveParameters.Add("triggerTransformLocalScaleX", triggerTranform.localScale.x.ToString());
		componentSaveParameters.Add("triggerTransformLocalScaleY", triggerTranform.localScale.y.ToString());
		componentSaveParameters.Add("triggerTransformLocalScaleZ", triggerTranform.localScale.z.ToString());
		
		componentSaveParameters.Add("transformToMoveLocalPositionX", transformToMove.localPosition.x.ToString());
		componentSaveParameters.Add("transformToMoveLocalPositionY", transformToMove.localPosition.y.ToString());
		componentSaveParameters.Add("transformToMoveLocalPositionZ", transformToMove.localPosition.z.ToString());
		
		componentSaveParameters.Add("transformToMoveLocalEulerAnglesX", transformToMove.localEulerAngles.x.ToString());
		componentSaveParameters.Add("transformToMoveLocalEulerAnglesY", transformToMove.localEulerAngles.y.ToString());
		componentSaveParameters.Add("transformToMoveLocalEulerAnglesZ", transformToMove.localEulerAngles.z.ToString());
		
		componentSaveParameters.Add("transformToMoveLocalScaleX", transformToMove.localScale.x.ToString());
		componentSaveParameters.Add("transformToMoveLocalScaleY", transformToMove.localScale.y.ToString());
		componentSaveParameters.Add("transformToMoveLocalScaleZ", transformToMove.localScale.z.ToString());
		
		return componentSaveParameters;
	}
	
	public void StartMovement(){
		startTime = Time.fixedTime;
		StartCoroutine("Movement");
	}
	
	public IEnumerator Movement(){
		while(triggered){
			transformToMove.localPosition = Vector3.Lerp(originalLocalPositionOfTransformToMove, Vector3.zero, (Time.time-startTime)*speed / originalLocalPositionOfTransformToMove.magnitude);
			yield return null;
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(triggered == false && other == GameManager.manager.chickenTriggerCollider){
			triggered = true;
			StartMovement();
			Debug.Log("Chicken enter Trigger of crusher");
		}
	}
}
