/*
 * Keeps a per-step record of which tutorials the player has passed, saved in PlayerPrefs so it
 * survives restarts, and reports which level patterns still need a tutorial. Awake claims the
 * static manager. Start resolves each step's pattern name to an index and applies a pending reset
 * flag. The public methods then read or mark steps by id, and tutorialCompleted is recomputed
 * whenever a step is marked passed or all steps are reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class TutorialManager : MonoBehaviour
{
	[Serializable]
	public class TutorialStep
	{
		public TutorialManager.TutorialID tutorialId;
		public string patternName;
		[HideInInspector] public int patternIndex;
		
		
		public bool hasBeenPassed 
		{
            get
            {
                // The key is "Tutorial." plus the enum name, e.g. "Tutorial.JUMP", so renaming an
                // enum member loses its saved state; any stored value above zero counts as passed.
                return PlayerPrefs.GetInt("Tutorial." + tutorialId.ToString(), 0) > 0;
            }
		    set
            {
                PlayerPrefs.SetInt ("Tutorial." + tutorialId.ToString(), value ? 1 : 0);
            }
		}
	}
	
	
	public enum TutorialID
	{
		JUMP,
		CROUCH,
		SPEED_UP,
		REPRODUCTION
	}
	
	public static TutorialManager		manager								{ get; private set; }
	
	
	bool 								_tutorialCompleted;
	public bool							tutorialCompleted
	{
		get { return _tutorialCompleted; }
		private set { _tutorialCompleted = value; }
	}
	
	public List<TutorialStep>			tutorialSteps;
	
	public bool							debugShowTutorial					= false;


	#region [MONOBEHAVIOUR METHODS]
	
	void Awake ()
	{
		// A second instance removes only its component, not its GameObject, and returns so the
		// first instance stays the manager.
		if (manager != null && manager != this)
		{
			Debug.LogError("More than one TutorialManager in current scene");
			Destroy(this);
			return;
		}
		
		manager = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		Init ();
	}
	
	#endregion
	
	
	
	#region [INNER METHODS]
	
	void Init ()
	{
		// True when no step is unpassed, which also holds for an empty step list.
		tutorialCompleted = tutorialSteps.Where(tuto => !tuto.hasBeenPassed).Count() <= 0;

		
		for (int i=0; i<tutorialSteps.Count; i++)
		{
			TutorialStep step = tutorialSteps[i];
			// Needs LevelPatternManager.manager to be assigned before this Start runs.
			step.patternIndex = LevelPatternManager.manager.GetPatternIndexWithName(step.patternName);
		}
		
		// si vrai, alors on remettra a zéro la flag
		if (FlagsManager.manager != null && FlagsManager.manager.IsFlagUp("RESET_TUTORIAL"))
		{
			ResetTutorialSteps ();
			FlagsManager.manager.SetFlag("RESET_TUTORIAL", false);
		}
	}

	
	[ContextMenu("Reset Tutorial Steps")]
	public void ResetTutorialSteps ()
	{
		for (int i=0; i<tutorialSteps.Count; i++)
		{
			tutorialSteps[i].hasBeenPassed = false;
		}
		
		tutorialCompleted = false;
	}
	
	#endregion
	
	
	
	#region [PUBLIC METHODS]
	
	public int[] GetPatternsForTutorial ()
	{
		// Indices follow list order and skip passed steps; once every step is passed the array is
		// empty.
		return tutorialSteps.Where (tuto => !tuto.hasBeenPassed)
							.Select (tuto => tuto.patternIndex)
							.ToArray ();
	}
	
	
	public void ShowTutorialIfNeeded (TutorialID tutoId)
	{
		// Only the first step with this id is used; later steps with the same id are never shown
		// or marked.
		TutorialStep step = tutorialSteps.Where (tuto => tuto.tutorialId == tutoId)
										 .FirstOrDefault ();
		
		if (step != null)
		{
			if (!step.hasBeenPassed)
			{
				HUDManager.ShowTutorialScreen (step.tutorialId);
			}
		}
		else
		{
			Debug.LogWarning ("No TutorialStep found for id : " + tutoId.ToString () + " in TutorialManager");
		}
	}
	
	
	public void TutorialPassed (TutorialID tutoId)
	{
		TutorialStep step = tutorialSteps.Where (tuto => tuto.tutorialId == tutoId)
										 .FirstOrDefault ();
		
		if (step != null)
		{
			step.hasBeenPassed = true;
			tutorialCompleted = tutorialSteps.Where (tuto => !tuto.hasBeenPassed).Count() <= 0;
		}
		else
		{
			Debug.LogWarning ("No TutorialStep found for id : " + tutoId.ToString () + " in TutorialManager");
		}
	}
	
	#endregion
}
