/*
 * Scrolls the background material's texture offset as the tracked camera moves and swaps the
 * background material when the environment changes. Start records the camera's first position and
 * yaw and takes the first MeshRenderer under bckgGO. Update adds each frame's camera displacement,
 * either positional or yaw, scaled per axis, to the offset, optionally easing toward it.
 * AdaptBackgroundToCurrentLevel switches material and horizontal speed only when the environment
 * name differs from the last one applied.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour 
{
	private static BackgroundManager _manager;
	public static BackgroundManager manager 
	{
		get { return _manager ; }
		private set {_manager = value ; }
	}

	// Change the texture offset of the material in order to mimick a parallax wall
	//---------------------------------------------------------------------------
	public	GameObject 	bckgGO ;
	public 	bool 	cycleMaterial 			= false ;
	public	CYCLEDIR	cycleDirection 			= CYCLEDIR.X ;
	public	Transform	movingCameraTransform ;

	public	bool		angularCameraMvtY 	= false ;
	private	Material	bckgMaterialToCycle		=	null ;
	private MeshRenderer bckgMeshRenderer ;
	public	Vector2		bckgCycleSpeed 		=	new Vector2(0, 0);
	public	Vector2		bckgCycleAngularSpeed 		=	new Vector2(0, 0);
	
	private		Vector3		previousCameraPos ;
	private		float		previousAngleY ;
	
	public enum CYCLEDIR
	{
		X, Y, XY
	}
	//---------------------------------------------------------------------------

	public bool shouldLerp = true;
	public float lerpValue = 4.0f;

	private	EnvironmentManager.EnvironmentConfig currentEnvironmentConfigForBackground ;
	
	void Awake () 
	{
		// A second instance logs an error and removes only this component, not its GameObject.
		if(manager != null && manager != this)
		{
			Debug.LogError("More than one BackgroundManager in current scene");
			Destroy(this);
			return;
		}
		manager = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		if(movingCameraTransform != null)
		{
			previousCameraPos = movingCameraTransform.position ;
			previousAngleY = movingCameraTransform.eulerAngles.y;
		}
		else
		{
			Debug.LogWarning("No Moving Camera found");
		}

		
		if(bckgGO != null && bckgGO.GetComponentInChildren<MeshRenderer>())
		{
			bckgMeshRenderer = bckgGO.GetComponentInChildren<MeshRenderer>();
			// The shared material is edited, so offset changes reach every renderer using that
			// material.
			bckgMaterialToCycle = bckgMeshRenderer.sharedMaterial;
		}
		else
		{
			Debug.LogWarning("No Background GameObject found OR No MeshRenderer found in Background GameObject and children");
		}
	}

	public	void	AdaptBackgroundToCurrentLevel()
	{
		if(bckgMeshRenderer == null)
		{
			Debug.LogWarning("Background Mesh Renderer is null");
			return ;
		}

		// Compares by name, so re-applying the same environment leaves the material and speed
		// untouched.
		if(currentEnvironmentConfigForBackground == null || currentEnvironmentConfigForBackground.name != EnvironmentManager.manager.currentEnvironmentConfig.name)
		{
			currentEnvironmentConfigForBackground = EnvironmentManager.manager.currentEnvironmentConfig ;

			bckgMeshRenderer.sharedMaterial = currentEnvironmentConfigForBackground.backgroundMaterial ;

			bckgMaterialToCycle = bckgMeshRenderer.sharedMaterial ;

			// Only the positional X speed comes from the environment; positional Y becomes 0 and
			// the angular speeds are left as they were.
			bckgCycleSpeed = new Vector2(currentEnvironmentConfigForBackground.backgroundCycleSpeed, 0) ;

		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(cycleMaterial && movingCameraTransform && bckgMaterialToCycle)
		{
			Vector3 camDisplacement = Vector3.zero;
			float camDisplacementAngleY = 0 ;
			if(!angularCameraMvtY)
			{
				camDisplacement = movingCameraTransform.position - previousCameraPos;
			}
			else
			{
				// Gives previous minus current yaw wrapped to the range -180 to 180; e.g. turning
				// from 10 degrees to 350 gives +20.
				camDisplacementAngleY = Mathf.DeltaAngle(movingCameraTransform.eulerAngles.y, previousAngleY);
			}

			// Both values are stored every frame, so toggling angularCameraMvtY does not add a
			// jump from a stale reading.
			previousCameraPos = movingCameraTransform.position;
			previousAngleY = movingCameraTransform.eulerAngles.y;
			
			Vector2 d = bckgMaterialToCycle.mainTextureOffset;
			switch(cycleDirection)
			{
			case CYCLEDIR.X:
				if(angularCameraMvtY == false)
				{
					d.x += camDisplacement.x * bckgCycleSpeed.x;
				}
				else
				{
					d.x += camDisplacementAngleY * bckgCycleAngularSpeed.x;
				}
				break;
			case CYCLEDIR.Y:
				if(angularCameraMvtY == false)
				{
					d.y += camDisplacement.y * bckgCycleSpeed.y;
				}
				else
				{
					d.y += camDisplacementAngleY * bckgCycleAngularSpeed.y;
				}
				break;
			case CYCLEDIR.XY:
				if(angularCameraMvtY == false)
				{
					d.x += camDisplacement.x * bckgCycleSpeed.x;
					d.y += camDisplacement.y * bckgCycleSpeed.y;
				}
				else
				{
					d.x += camDisplacementAngleY * bckgCycleAngularSpeed.x;
					d.y += camDisplacementAngleY * bckgCycleAngularSpeed.y;
				}
				break;
			}

			// Since d is built from the current offset, lerping moves the offset only by the
			// fraction Time.deltaTime * lerpValue of this frame's displacement, e.g. about 0.067
			// at 60 fps with lerpValue 4.
			if(shouldLerp)
			{
				bckgMaterialToCycle.mainTextureOffset = Vector2.Lerp(
					bckgMaterialToCycle.mainTextureOffset,
					d,
					Time.deltaTime * lerpValue
				);
			}
			else
			{
				bckgMaterialToCycle.mainTextureOffset = d;
			}

		}
	}
}
