using UnityEngine;


public class ComputeTransformDistance : MonoBehaviour
{
	public Transform baseTransform;
	public Transform[] transforms;
		
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		string _log=baseTransform.name +" DIST TO ";
		
		foreach(Transform t in transforms){
			_log+=t.name+" = "+(t.position-baseTransform.position).magnitude+"   ";
		}
		Debug.Log(_log);
	}
}
