using UnityEngine;


public class TestRescaleBone : MonoBehaviour
{
	public Transform[] bones;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void LateUpdate(){
		foreach(Transform t in bones){
			t.localScale=Vector3.zero;
		}
	}
}
