/*
 * A test panel that plays a particle system backward by stopping it and winding its time down from
 * initTime. It also shows a random integer on demand, and the mouse position converted through
 * several camera spaces.
 */
using UnityEngine;
using System.Collections;

public class TestParticleSystem : MonoBehaviour {

	public ParticleSystem particleSystemToTest;
	public float initTime = 5.0f;
	public float particleSystemSpeed = 1.0f;
	
	public int minRandomInt = 1;
	public int maxRandomInt = 3;
	private int randomIntGenerated;
	
	public IEnumerator ParticleReverseAnimation(){
		particleSystemToTest.Stop();
		// Setting time on a stopped system shows its state at that moment, so lowering it each
		// frame replays the effect in reverse.
		particleSystemToTest.time = initTime;
		
		// Stops once time falls to 0.1; with initTime 5 and speed 1 this takes about 4.9 seconds.
		while(particleSystemToTest.time > 0.1){
			particleSystemToTest.time -= Time.deltaTime*particleSystemSpeed;
			yield return null;
		}
		
		Debug.Log("ParticleReverseAnimation Finnished");
	}
	
	 void OnGUI () {
		GUILayout.BeginArea(new Rect(400,Screen.height - 300, 400, 300));
	    GUILayout.BeginVertical("box");
		if(GUILayout.Button("Start reverse animation")){
			// Stopping first restarts the rewind from initTime instead of running two rewinds at
			// once.
			this.StopCoroutine("ParticleReverseAnimation");
			this.StartCoroutine("ParticleReverseAnimation");
		}
		
		if(GUILayout.Button("Generate Random int")){
			// The int overload of Random.Range excludes the maximum, so 1 and 3 yield only 1 or 2.
			randomIntGenerated = Random.Range(minRandomInt,maxRandomInt);
		}
		
		GUILayout.Label("ParticleSystem Time : " + particleSystemToTest.time);
		GUILayout.Label("ParticleSystem is alive : " + particleSystemToTest.IsAlive(true));
		Vector3 mousePosition = Input.mousePosition;
		
		GUILayout.Label("mp : " + mousePosition.ToString());
		// Normalizes to viewport coordinates with depth at the near clip plane, and each stage is
		// printed.
		mousePosition = new Vector3(mousePosition.x/Screen.width,mousePosition.y/Screen.height,Camera.main.nearClipPlane);
		
		GUILayout.Label("mp : " + mousePosition.ToString());
		mousePosition = Camera.main.ViewportToWorldPoint(mousePosition);
		GUILayout.Label("mp : " + mousePosition.ToString());
		GUILayout.Label("Random int : " + randomIntGenerated.ToString());
		GUILayout.Label("Mouse Position : " + Input.mousePosition.ToString());
		GUILayout.Label("ScreenToWorldPoint Mouse Position : " + Camera.main.ScreenToWorldPoint(Input.mousePosition).ToString());
		// Passes raw pixel coordinates rather than normalized ones, so this differs from the third
		// mp label.
		GUILayout.Label("ViewportToWorldPoint Mouse Position : " + Camera.main.ViewportToWorldPoint(Input.mousePosition).ToString());
	    GUILayout.EndVertical();
	    GUILayout.EndArea();
	}
}
