/*
 * Places markers for friends' scores and the player's own best along the run's distance line and
 * animates them as the player nears and passes them. Init builds the markers from the top Facebook
 * scores plus the player's high score, resets their beaten flags and hooks ManualUpdate into
 * GameManager's per-frame event. Each update hides markers outside a window around the current
 * distance; those ahead slide toward the center with a label of the distance left, and those
 * passed slide off left and emit particles the first time.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsScoresOnDistanceLineManager : MonoBehaviour
{
	/// <summary>
	/// Links a pooled marker to the distance it stands for and whether the run has passed it;
	/// active shows or hides its GameObject.
	/// </summary>
	public class MarkerOnLine
	{
		public FriendScoreOnDistanceLine friendScoreOnDistanceLine;
		
		public float valueOnLine { get; set; }
		
		public bool hasBeenBeaten;
		
		public MarkerOnLine(float _valueOnLine, FriendScoreOnDistanceLine _friendScoreOnDistanceLine)
		{
			this.hasBeenBeaten = false;
			this.valueOnLine = _valueOnLine;
			this.friendScoreOnDistanceLine = _friendScoreOnDistanceLine;
		}
		
		public GameObject markerGameObject
		{
			get{ return friendScoreOnDistanceLine._gameObject;}
		}
		
		public Transform markerTransform
		{
			get{ return friendScoreOnDistanceLine._transform;}
		}
		
		public bool active
		{
			get{ return this.markerGameObject.activeSelf;}
			set{ this.markerGameObject.SetActive(value);}
		}
	}
	
	public static FriendsScoresOnDistanceLineManager manager{ get; private set; }
		
	public string prefabCode;
	public string particlesPrefabCode;
	public Transform elementsParent;
	public Texture defaultPicture;

	[Range(0, 100)]
	public int lengthOfFriendScoreTop = 3;
	[Range(0, 100)]
	public float zOffsetBetweenMarkers = 0.3f;
	[Range(0, 100)]
	public int minDistanceForShowingMarker = 10;
	[Range(0f, 1f)]
	public float appearanceMarkerSize = 0.5f;
	
	public float distanceWorld_Left_LimitToShowOthers;
	public float distanceWorld_Right_LimitToShowOthers;
	public Camera cameraGUI;
	
	private float distanceGuiLimitToShowOthers = 30f;
	public float distanceGuiLimitToShowOthersMargin = 2f;
	
	private float myPosition;
	
	MarkerOnLine markerOfThePlayer;
	List<MarkerOnLine> markers;
	
	/// <summary>
	/// The first instance becomes manager; any later one removes only this component.
	/// </summary>
	void Awake()
	{
		if (manager == null)
		{
			manager = this;
		}
		else
		{
			Destroy(this);
		}
	}
	
	public void Init()
	{
		if (!cameraGUI)
		{
			cameraGUI = GameObject.Find("CameraGUI").camera;
		}
		// orthographicSize * aspect is half the GUI camera's width, so size 5 and aspect 1.6 give
		// 8, plus margin 2 is 10: the x where a marker at the right window edge sits.
		distanceGuiLimitToShowOthers = cameraGUI.orthographicSize * cameraGUI.aspect + distanceGuiLimitToShowOthersMargin;
		
		markers = new List<MarkerOnLine>();
		bool hasFoundTheHighScoresOfHimself = false;
		// While scores are refreshing no friend markers are made; the player's marker is still
		// made below.
		if (FacebookCustomManager.manager != null && !FacebookCustomManager.manager.isScoreRefreshing)
		{
			int counter = 0;
			// Friend markers stack along z at 0.3, 0.6, 0.9 with the default spacing; the player's
			// marker is moved back to 0.
			float zOffset = zOffsetBetweenMarkers;
			// counter counts only friend markers, so with a top of 3 and the player among the
			// scores, up to four markers are made.
			for (int i=0;i<FacebookCustomManager.manager.scores.Count && counter < lengthOfFriendScoreTop;i++)
			{
				FacebookCustomManager.FriendWithScoreAndPicture friendScore = FacebookCustomManager.manager.scores[i];
				
				// Scores at or below minDistanceForShowingMarker get no marker and do not advance
				// counter.
				if (friendScore.score > minDistanceForShowingMarker)
				{
					MarkerOnLine markerOnLine = null;
					GameObject createdMarkerOnLine = GameObjectPoolManager.manager.CreateNewInstanceOf(
					prefabCode,
					Vector3.forward * zOffset,
					Vector3.zero,
					Vector3.one,
					elementsParent
					);
				
					zOffset += zOffsetBetweenMarkers;
					
					FriendScoreOnDistanceLine friendScoreOnDistanceLine = createdMarkerOnLine.GetComponent<FriendScoreOnDistanceLine>();
					if (friendScoreOnDistanceLine != null)
					{
						if (friendScore.picture != null)
						{
							friendScoreOnDistanceLine.SetPicture(friendScore.picture);
						}
						else
						{
							friendScoreOnDistanceLine.SetPicture(defaultPicture);
						}
						
						markerOnLine = new MarkerOnLine(friendScore.score, friendScoreOnDistanceLine);
					
						// Only the first entry with the player's id is treated as the player's
						// marker.
						if (!hasFoundTheHighScoresOfHimself && friendScore.id == FacebookCustomManager.manager.userId)
						{
							hasFoundTheHighScoresOfHimself = true;
							friendScoreOnDistanceLine._transform.localPosition = Vector3.zero;
				
							this.markerOfThePlayer = markerOnLine;
						}
						else
						{
							counter++;
						}
						
						if (markerOnLine != null)
						{
							this.markers.Add(markerOnLine);
						}
					}
					else
					{
						Destroy(createdMarkerOnLine);
					}
				}
			}
		}
		
		// When the player is not among the shown scores, a marker is made from CreditsManager's
		// high score, or at -100000 so it stays far outside the visible window.
		if (!hasFoundTheHighScoresOfHimself)
		{
			GameObject createdMarkerOnLine = GameObjectPoolManager.manager.CreateNewInstanceOf(
				prefabCode,
				Vector3.zero,
				Vector3.zero,
				Vector3.one,
				elementsParent
			);
			
			FriendScoreOnDistanceLine friendScoreOnDistanceLine = createdMarkerOnLine.GetComponent<FriendScoreOnDistanceLine>();
			if (friendScoreOnDistanceLine != null)
			{
				friendScoreOnDistanceLine.SetPicture(defaultPicture);
				
				MarkerOnLine markerOnLine = null;
				
				if (CreditsManager.manager != null && CreditsManager.manager.highscoreDistance > minDistanceForShowingMarker)
				{
					markerOnLine = new MarkerOnLine(CreditsManager.manager.highscoreDistance, friendScoreOnDistanceLine);
				}
				else
				{
					// shouldn't display but we don't know highscore yet
					// it should disappear to not mess with the list and the displays
					markerOnLine = new MarkerOnLine(-100000f, friendScoreOnDistanceLine);
				}
			
				if (markerOnLine != null)
				{
					hasFoundTheHighScoresOfHimself = true;
					this.markerOfThePlayer = markerOnLine;
					
					this.markers.Add(markerOnLine);
				}
			}
			else
			{
				Destroy(createdMarkerOnLine);
			}
		}
		
		ResetMarkers();
		GameManager.manager.onUpdate += this.ManualUpdate;
	}
	
	/// <summary>
	/// Refreshes the player's marker from the current high score and marks as already beaten every
	/// marker at least 10 below it: with a high score of 500, a marker at 495 is not beaten but one
	/// at 490 is, so its particles do not play again.
	/// </summary>
	public void ResetMarkers()
	{
		if (markerOfThePlayer != null && CreditsManager.manager != null)
		{
			if (CreditsManager.manager.highscoreDistance > minDistanceForShowingMarker)
			{
				markerOfThePlayer.valueOnLine = CreditsManager.manager.highscoreDistance;
			}
			else
			{
				// shouldn't display but we don't know highscore yet
				// it should disappear to not mess with the list and the displays
				markerOfThePlayer.valueOnLine = -100000f;
			}
		}
		
		for (int i=0;i<markers.Count;i++)
		{
			MarkerOnLine marker = markers[i];
			
			if (CreditsManager.manager != null)
			{
				if (marker.valueOnLine > CreditsManager.manager.highscoreDistance - 10f)
				{
					marker.hasBeenBeaten = false;
				}
				else
				{
					marker.hasBeenBeaten = true;
				}
			}
			else
			{
				marker.hasBeenBeaten = false;
			}
		}
	}
	
	/// <summary>
	/// Called each frame through GameManager.onUpdate with the current distance.
	/// </summary>
	public void ManualUpdate()
	{
		UpdateMarkers(GameManager.manager.distanceReached);
	}
	
	void UpdateMarkers(float newDistance)
	{
		for (int i=0;i<markers.Count;i++)
		{
			MarkerOnLine marker = markers[i];
			
			// check should activate or not
			if (marker.valueOnLine < newDistance - distanceWorld_Left_LimitToShowOthers
				|| marker.valueOnLine > newDistance + distanceWorld_Right_LimitToShowOthers)
			{
				if (marker.active)
				{
					marker.active = false;
				}
				
				continue;
			}
			else
			{
				if (!marker.active)
				{
					marker.active = true;
				}
			}
			
			Vector3 markerLocalPosition = marker.markerTransform.localPosition;
			float deltaDistanceReachedWithMarker = marker.valueOnLine - newDistance;
			
			if (deltaDistanceReachedWithMarker > 0f)
			{
				marker.friendScoreOnDistanceLine.SetLabelText((marker.valueOnLine - GameManager.manager.distanceReached).ToString("### ### ##0 m"));
				
				// labels slides in
				markerLocalPosition.x = Easing.Exponential.easeOut(deltaDistanceReachedWithMarker/distanceWorld_Right_LimitToShowOthers)*distanceGuiLimitToShowOthers;
				
				// With appearanceMarkerSize 0.5, an eased value of 1 gives scale 0.5 and 0 gives
				// full size 1.
				marker.markerTransform.localScale = Vector3.one * (1f -(1f-appearanceMarkerSize) * Easing.Exponential.easeOut(deltaDistanceReachedWithMarker/distanceWorld_Right_LimitToShowOthers));
				
				marker.markerTransform.localPosition = markerLocalPosition;
			}
			else
			{
				marker.friendScoreOnDistanceLine.SetLabelText(string.Empty);
				
				// Particles play once per marker until ResetMarkers clears the flag.
				if (!marker.hasBeenBeaten)
				{
					marker.hasBeenBeaten = true;
					
					GameObjectPoolManager.manager.CreateNewInstanceOf(
						particlesPrefabCode,
						marker.markerTransform.localPosition,
						Vector3.zero,
						Vector3.one,
						elementsParent
					);
				}
				
				// flag slides out
				markerLocalPosition.x = -Easing.Exponential.easeIn(-deltaDistanceReachedWithMarker/distanceWorld_Left_LimitToShowOthers)*distanceGuiLimitToShowOthers;
				marker.markerTransform.localScale = Vector3.one;
				
				// -delta/left grows from 0 as the marker falls behind; negating the eased value
				// moves the marker left of center.
				marker.markerTransform.localPosition = markerLocalPosition;
			}
		}
	}
}
