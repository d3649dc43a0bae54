/*
 * Moves the menu camera between named presets: ApplySetup copies a preset's position, rotation,
 * projection, ambient light, glass tint and light set onto the scene. Update then sways the camera
 * around the applied position on each local axis with a cosine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuCamera : MonoBehaviour
{
	public static	MenuCamera manager;
	/// <summary>
	/// Presets are looked up by name; with duplicate names the first match is used.
	/// </summary>
	public List<SetupCamera> listCameraSetups = new List<SetupCamera>();
	public Material laboGlassMaterial;

	public Light[]			allLights;


	private Vector3			swingStartPosition;
	private SetupCamera		currSetup;

	[Serializable]
	public class SetupCamera
	{
		public string					name;
		
		public Color					ambientLight;
		public Color					laboGlassMainColor;
		public Vector3					cameraPos;
		public Vector3					cameraEuler;
		public bool						cameraIsOrtho;
		public float					cameraOrthoSize;
		public float					cameraFov;
		public Vector3					swingAmplitude;
		public Vector3					swingSpeed;
		public Vector3					swingPhase;
		public List<Light>				lights = new List<Light>();
	}

	private void Awake()
	{
		// Only the first instance becomes the manager.
		if (!manager)
			manager = this;
	}

	private void Start()
	{
		ApplySetup("HOME");
	}
	
	public void ApplySetup(string setupName)
	{
		// Re-applying the current preset returns early, so the sway keeps its base and the lights
		// are not touched.
		if (currSetup != null && currSetup.name.Equals(setupName))
			return;

		SetupCamera setup = listCameraSetups.Find(s => s.name==setupName);


		if (setup == null)
		{
			Debug.LogWarning("No Camera Setup defined named " + setupName);
			return;
		}
		currSetup = setup;

		transform.position = currSetup.cameraPos;
		transform.eulerAngles = currSetup.cameraEuler;

		camera.isOrthoGraphic = currSetup.cameraIsOrtho;
		camera.orthographicSize	= currSetup.cameraOrthoSize;
		camera.fieldOfView = currSetup.cameraFov;

		RenderSettings.ambientLight = currSetup.ambientLight;

		laboGlassMaterial.color = currSetup.laboGlassMainColor;

		// parcours de toutes les lumieres pour les activer ou non
		foreach (Light light in allLights)
		{
			// Each light in allLights is enabled only if the preset lists it, so lights outside
			// the preset are switched off.
			light.enabled = currSetup.lights.Contains(light);
		}

		// The sway in Update is measured from this position.
		swingStartPosition = transform.position;
	}
	

	private void Update()
	{
		if (currSetup != null)
		{
			// Each axis offset is amplitude × cos(speed × time + phase) along the camera's local
			// axis. Example: swingAmplitude.x 0.1 with speed 1 moves ±0.1 along right with a
			// period of about 6.28 seconds.
			transform.position = 
				swingStartPosition
				+ transform.right * Mathf.Cos(currSetup.swingSpeed.x * Time.time + currSetup.swingPhase.x) * currSetup.swingAmplitude.x
				+ transform.up * Mathf.Cos(currSetup.swingSpeed.y * Time.time + currSetup.swingPhase.y) * currSetup.swingAmplitude.y
				+ transform.forward * Mathf.Cos(currSetup.swingSpeed.z * Time.time + currSetup.swingPhase.z) * currSetup.swingAmplitude.z;
		}
	}
}
