/*
 * Shows the player's friends and their scores in a scrolling list. Start subscribes to the
 * Facebook manager's score events, then either refreshes scores or asks for permissions. On
 * success it replaces the waiting spinner with one prefab item per score, keyed by friend id, so
 * pictures that arrive later can fill in the matching icon. On failure it shows any scores already
 * held, or else shows a message and returns home two seconds later. Every picture material it
 * creates is kept in a list so OnDestroy can free them along with the event subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookScoresWindow : MonoBehaviour
{
	public static FacebookScoresWindow manager;

	public UIScrollList list;
	private Dictionary<string,GameObject> dicoListItems = new Dictionary<string,GameObject>();
	private List<Material> pictureMaterials = new List<Material>();
	public GameObject spiralWaitingGO;
	
	public SpriteText sprTxtTitle;
	
	/// <summary>
	/// Works on a copy of the shared material so that setting the texture changes only this icon;
	/// the copy is recorded so OnDestroy can destroy it.
	/// </summary>
	private void SetIconePicture(Transform icone, Texture2D picture)
	{
		MeshRenderer meshRendererPicture = icone.GetComponent<MeshRenderer>();
		PackedSprite packedSpritePicture = icone.GetComponent<PackedSprite>();
		
		Material materialPicture = new Material(meshRendererPicture.sharedMaterial);
		materialPicture.mainTexture = picture;
		pictureMaterials.Add(materialPicture);
		meshRendererPicture.material = materialPicture;
		
		packedSpritePicture.SetMaterial(materialPicture);
		// recalage des UV du sprite pour que la texture s'affiche normalement
		packedSpritePicture.SetUVs(new Rect(0, 0, 1, 1) );
	}
	
	private void ScoresLoadSucceeded()
	{
		Destroy(spiralWaitingGO);
		
		// Subscribed only once items exist, since FriendPictureHasBeenLoaded finds its item
		// through dicoListItems.
		FacebookCustomManager.manager.onFriendPictureHasBeenLoaded += FriendPictureHasBeenLoaded;
		
		// Clearing both the map and the list lets a second call rebuild the items instead of
		// adding to them.
		dicoListItems.Clear();
		list.ClearList(true);
		foreach(FacebookCustomManager.FriendWithScoreAndPicture score in FacebookCustomManager.manager.scores)
		{
			GameObject item = Instantiate(PrefabsManager.manager.GetPrefab("FACEBOOK_SCORE_LIST_ITEM")) as GameObject;
			Transform icone = item.transform.Find("icone");
			if (score.picture && icone)
			{
				SetIconePicture(icone, score.picture);
			}
			item.transform.Find("name").GetComponent<SpriteText>().Text = score.name;
			// Formatted with the language's culture, so 1234567 becomes "1,234,567" under an
			// English culture and uses other separators under others.
			item.transform.Find("score").GetComponent<SpriteText>().Text = score.score.ToString("N0", LANG.manager.cultureInfo);
			
			list.AddItem(item);
			dicoListItems.Add(score.id, item);
		}
		
		// Unsubscribing means a later success event does not rebuild the list.
		FacebookCustomManager.manager.onScoresLoadSucceeded -= ScoresLoadSucceeded;
	}
	
	private void FriendPictureHasBeenLoaded(FacebookCustomManager.FriendWithScoreAndPicture score)
	{
		// Pictures for ids with no list item are ignored.
		if (dicoListItems.ContainsKey(score.id))
		{
			GameObject item = dicoListItems[score.id];
			Transform icone = item.transform.Find("icone");
			if (score.picture && icone)
			{
				SetIconePicture(icone, score.picture);
			}
		}
	}
	
	private void ScoresLoadFailed()
	{
		// A failed refresh still shows scores held from an earlier load.
		if (FacebookCustomManager.manager.scores.Count > 0)
		{
			ScoresLoadSucceeded();
		}
		else
		{	
			Destroy(spiralWaitingGO);
			
			sprTxtTitle.Text = LANG.manager.TEXT("FACEBOOK_SCORES_FAILED")+"\n"+LANG.manager.TEXT("PLEASE_TRY_LATER");
			
			// Calls DestroyPopup by name after 2 seconds, leaving the message readable first.
			Invoke("DestroyPopup",2);
		}
	}
	
	private void DestroyPopup()
	{
		if(Menu.manager)
		{
			Menu.manager.SendMessage("HomeButtonHasBeenHit");
		}
	}

	private void Awake()
	{
		manager = this;
	}
	
	private void Start()
	{
		FacebookCustomManager.manager.onScoresLoadSucceeded += ScoresLoadSucceeded;
		FacebookCustomManager.manager.onScoresLoadFailed += ScoresLoadFailed;
		
		if (FacebookCustomManager.manager.isLoggedIn)
		{
			FacebookCustomManager.manager.RefreshScores();
		}
		else
		{
			FacebookCustomManager.manager.GetAllPermissions();
		}
	}
	
	/// <summary>
	/// Unsubscribes all three handlers so the manager's events do not call into a destroyed window.
	/// </summary>
	private void OnDestroy()
	{
		FacebookCustomManager.manager.onScoresLoadSucceeded -= ScoresLoadSucceeded;
		FacebookCustomManager.manager.onScoresLoadFailed -= ScoresLoadFailed;
		FacebookCustomManager.manager.onFriendPictureHasBeenLoaded -= FriendPictureHasBeenLoaded;
		foreach (Material materialPicture in pictureMaterials)
			Destroy(materialPicture);
	}
	
	private void HomeButtonHasBeenHit()
	{
		if(Menu.manager)
		{
			Menu.manager.SendMessage("HomeButtonHasBeenHit");
		}
	}
}
