/*
 * Turns child meshes whose names contain cracksBaseName into tappable screen-space circles, and
 * moves each one through sane, cracked and broken as it is tapped. Init must run first with the
 * camera used for projection; until then Update ignores input. Each ended single touch hits the
 * nearest unbroken crack under the finger and plays a crack sound. Once at least three quarters of
 * the cracks are broken, every crack is forced to broken and EggHasBeenCracked is sent to the root
 * object.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
public class EggManager : MonoBehaviour
{
	public enum CRACK_STEP
	{
		sane,
		cracked,
		broken
	}
	
	public	Material	materialNotCracked;
	public	Material	materialCracked;
	public	string		cracksBaseName;
	
	public	GameObject	taptapGO;
	
	
	
	public class Crack
	{
		static public Material	materialNotCracked;
		static public Material	materialCracked;
		public	GameObject	GO;
		public Vector2		centerScreenPos;
		public float		radius;
		public CRACK_STEP	step;
		
		public bool IsInside(Vector2 pos)
		{
			return (pos - centerScreenPos).magnitude < radius;
		}
		
		/// <summary>
		/// Moves one step per call: sane swaps in the cracked material, cracked hides the renderer,
		/// and broken stays broken. Returns the new step.
		/// </summary>
		public CRACK_STEP CrackHasBeenHit()
		{
			switch(step)
			{
			case CRACK_STEP.sane :
				step = CRACK_STEP.cracked;
				GO.GetComponent<MeshRenderer>().material = materialCracked;
				break;
			case CRACK_STEP.cracked :
				step = CRACK_STEP.broken;
				GO.renderer.enabled = false;
				break;
			case CRACK_STEP.broken :
				break;
			
			}
			
			return step;
		}
		
		public override string ToString ()
		{
			string s = string.Empty;
			s = GO.name +
				"  centerScreenPos = " +
				centerScreenPos +
				"  radius = "+
				radius+
				"   step = "+
				step;
			
			return s;
		}
	}
	
	public	List<Crack>			cracks = new List<Crack>();
	
	private	Crack GetNearestCrack(Vector2 pt)
	{
		// Only unbroken cracks whose circle contains the point qualify; among overlapping ones the
		// closest center wins, and null means the tap missed.
		List<Crack> potentialsCracks = cracks.Where(crack=>crack.step!=CRACK_STEP.broken && crack.IsInside(pt)).ToList();
		if(potentialsCracks.Count==0)
			return null;
		
		
		float nearestDist = float.PositiveInfinity;
		Crack result = null;
		foreach(Crack crack in potentialsCracks)
		{
			if((crack.centerScreenPos - pt).magnitude < nearestDist)
			{
				nearestDist = (crack.centerScreenPos - pt).magnitude;
				result = crack;
			}
		}
		
		return result;
	}
	
	private	Camera		_camera;
	
	private	bool		hasBeenCracked, hasBeenInitialized;
	
	public float timeBeforeDisplayTattapHelp = 3;
	void DisplayTapTapHelp()
	{
		if(taptapGO)
		{
			taptapGO.SetActive(true);
		}
	}
	
	public void Init(Camera ownCamera)
	{
		Crack.materialCracked = materialCracked;
		Crack.materialNotCracked = materialNotCracked;
		
		_camera = ownCamera;
		cracks.Clear();
		foreach(Transform childTr in transform)
		{
			if(childTr.name.Contains(cracksBaseName))
			{
				Crack crack = new Crack();
				crack.GO = childTr.gameObject;
				
				// The center is the world-space mean of the vertices projected to the screen, and
				// the radius is the mean screen distance of the projected vertices from it. For
				// example, four vertices on the corners of a 20-pixel square give a radius of
				// about 14 pixels.
				Vector3 [] verts = childTr.GetComponent<MeshFilter>().sharedMesh.vertices;
				Vector3 centerScreenPos = Vector3.zero;
				Vector3 worldCenterPos = Vector3.zero;
				foreach(Vector3 point in verts)
				{
					worldCenterPos+=childTr.TransformPoint(point);
				}
				
				worldCenterPos/=verts.Length;
				centerScreenPos = _camera.WorldToScreenPoint(worldCenterPos);
				crack.centerScreenPos = centerScreenPos;
				
				float avgDist = 0.0f;
				foreach(Vector3 point in verts)
				{
					avgDist += (_camera.WorldToScreenPoint(childTr.TransformPoint(point)) - centerScreenPos).magnitude;
				}
				
				avgDist/=verts.Length;
				
				crack.radius = avgDist;
				crack.step = CRACK_STEP.sane;
				cracks.Add(crack);
				childTr.renderer.enabled = true;
				childTr.GetComponent<MeshRenderer>().material = materialNotCracked;
			}
		}
		
		hasBeenInitialized = true;
		Invoke("DisplayTapTapHelp",timeBeforeDisplayTattapHelp);
	}
	
	void Update()
	{
		if(!hasBeenInitialized || hasBeenCracked)
			return;
		
		Vector3 touchPos = Vector3.zero;
		if(Input.touchCount==1 && Input.touches[0].phase == TouchPhase.Ended)
		{
			touchPos = Input.touches[0].position;
		}
		
		// A zero position stands for no ended single touch this frame.
		if(touchPos!=Vector3.zero)
		{
			Crack crack = GetNearestCrack(touchPos);
			
			if(crack!=null)
			{
				Destroy(taptapGO);
				crack.CrackHasBeenHit();
				if(SoundsManager.manager)
					SoundsManager.manager.PlaySound("EGG_CRACK"+(UnityEngine.Random.Range(0,5)+1), 0);
				
				// With eight cracks, the sixth broken one meets the 0.75 threshold; the two calls
				// per crack then take any remaining crack from sane to broken.
				if(cracks.FindAll(c=>c.step==CRACK_STEP.broken).Count >= cracks.Count * 0.75f)
				{
					foreach(Crack c in cracks)
					{
						c.CrackHasBeenHit();
						c.CrackHasBeenHit();
					}
					if(!hasBeenCracked)
						transform.root.SendMessage("EggHasBeenCracked");
					hasBeenCracked = true;

				}
			}
		}
	}
}
