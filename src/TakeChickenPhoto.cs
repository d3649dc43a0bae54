/*
 * Renders a one-shot portrait of the chicken to a PNG under persistentDataPath, then messages the
 * customization menu and destroys its own GameObject. Start runs as a coroutine. It parents the
 * camera rig, picks the full-body or normal setup, hides accessories during the render, and reads
 * the render texture back. For the normal portrait, it blends the render over baseTexture through
 * maskTexture. Within one second of the last portrait the photo is skipped, but the messages and
 * self-destruction still happen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class TakeChickenPhoto : MonoBehaviour {
	public Camera cameraPhoto;
	public RenderTexture renderTexture, renderTextureFacebook;
	[HideInInspector]
	public List<Transform> listAccessories;
	[HideInInspector]
	public Transform cameraParent;
	public Vector3 cameraLocalPos, cameraLocalEuler, cameraLocalPosEnPied, cameraLocalEulerEnPied;
	public Texture2D baseTexture, maskTexture;
	public GameObject backgroundGO, logo, android, appstore;
	
	[HideInInspector]
	public string pictureFileName;
	
	[HideInInspector]
	public bool reinitListCustomConfig, reinitFacebookPortrait;
	[HideInInspector]
	public static float latestTimePortraitWasTaken = 0;
	
	IEnumerator Start() {
		//variable check on latestTimePortraitWasTaken pour pas le spamer
		if(Time.realtimeSinceStartup>latestTimePortraitWasTaken+1f){
			transform.parent = cameraParent;
			if(reinitFacebookPortrait){
				transform.localPosition = cameraLocalPosEnPied;
				transform.localEulerAngles = cameraLocalEulerEnPied;
				cameraPhoto.backgroundColor = new Color(0,0,1);
				cameraPhoto.targetTexture = renderTextureFacebook;
			}
			else{
				transform.localPosition = cameraLocalPos;
				transform.localEulerAngles = cameraLocalEuler;
				// Magenta background, Color32 (255, 0, 255), marks the pixels the blend loop
				// skips.
				cameraPhoto.backgroundColor = new Color(1,0,1);
				cameraPhoto.targetTexture = renderTexture;
				backgroundGO.SetActive(false);
				logo.SetActive(false);
				android.SetActive(false);
				appstore.SetActive(false);
			}
			foreach(Transform t in listAccessories)	t.gameObject.SetActive(false);
			
			yield return new WaitForEndOfFrame();
							
			cameraPhoto.Render();
				
			// Accessories come back right after the render, so they are missing only from the
			// photo.
			foreach(Transform t in listAccessories)	t.gameObject.SetActive(true);
				
			Texture2D tempTexture2D;
			if(reinitFacebookPortrait){
				tempTexture2D = new Texture2D(renderTextureFacebook.width,renderTextureFacebook.height,TextureFormat.ARGB32,false);
				// ReadPixels copies from the active render texture; it is reset to null
				// afterwards.
				RenderTexture.active = renderTextureFacebook;
				tempTexture2D.ReadPixels(new Rect(0, 0, renderTextureFacebook.width,renderTextureFacebook.height), 0, 0);
				RenderTexture.active = null;
			}
			else{
				tempTexture2D = new Texture2D(renderTexture.width,renderTexture.height,TextureFormat.ARGB32,false);
				RenderTexture.active = renderTexture;
				tempTexture2D.ReadPixels(new Rect(0, 0, renderTexture.width,renderTexture.height), 0, 0);
				RenderTexture.active = null;
				
				Color32[] color32Base = baseTexture.GetPixels32();
				Color32[] color32Mask = maskTexture.GetPixels32();
				Color32[] color32Texture = tempTexture2D.GetPixels32();
				
				// The loop assumes base, mask and render have the same pixel count. Each
				// non-magenta pixel lerps base toward the render by mask red / 255: red 0 keeps
				// base, 255 takes the render, and 128 is about half.
				for(int i=0;i<color32Mask.Length;i++)
					if(color32Texture[i].r!=255 || color32Texture[i].g!=0 || color32Texture[i].b!=255)
						color32Base[i] = Color32.Lerp(color32Base[i],color32Texture[i],color32Mask[i].r/255f);
						
				tempTexture2D.SetPixels32(color32Base);
			}
				
			byte[] pngBytes = tempTexture2D.EncodeToPNG();
			// FileMode.Create overwrites an earlier portrait with the same name.
			FileStream cache = new FileStream(Application.persistentDataPath + "/" + pictureFileName, FileMode.Create);
			cache.Write(pngBytes, 0, pngBytes.Length);
			cache.Close();
			Destroy(tempTexture2D);
			
			yield return new WaitForEndOfFrame();
			
			// The timestamp is set only after saving, so the one-second window counts from a
			// finished portrait.
			latestTimePortraitWasTaken = Time.realtimeSinceStartup;
		}
		
		if(reinitListCustomConfig){
			MenuCharacterCustomization.manager.SendMessage("InitListCustomConfigs");
		}
        
        if (reinitFacebookPortrait)
        {
            MenuCharacterCustomization.manager.SendMessage("InitFacebookPortrait");
        }
		
		Destroy(gameObject);
	}
}
