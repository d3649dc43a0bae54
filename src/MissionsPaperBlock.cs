/*
 * Fills a mission paper block from MissionsManager when it starts: a header with the set number,
 * then one row per current mission. Each row is an entry of listMissionsGO, and its parts are
 * children found by name ("descr", "progress", "check", "logoCat1" to "logoCat3"). Parts a mission
 * does not need are removed with DestroyImmediate, not hidden. If the mission list does not fit
 * the expected count, the whole block destroys itself.
 */
using UnityEngine;

public class MissionsPaperBlock : MonoBehaviour {

	public SpriteText sprTxtExperimentsSet; // top of paper displays current mission set number too
	public SpriteText sprTxtExperiments;

    public System.Collections.Generic.List<GameObject> listMissionsGO = new System.Collections.Generic.List<GameObject>();

	// Use this for initialization
	void Start () {

		if (!MissionsManager.manager) {
			Debug.LogError("MissionsPaperBlock Start: MissionManager.manager is null");
			return;
		}

		// display number of current set of missions on top of paper
		sprTxtExperiments.Text = LANG.manager.TEXT("EXPERIMENTS");
		// The set number is shown 1-based: missionSetNumber 0 with nMissionsSetBigReward 5 gives
		// the translated "SET_N" text followed by "1/5".
		sprTxtExperimentsSet.Text = LANG.manager.TEXT("SET_N") + " " + (MissionsManager.manager.missionSetNumber + 1) + "/" + MissionsManager.manager.nMissionsSetBigReward;

		System.Collections.Generic.List<MissionsManager.Mission> listCurrMissions = MissionsManager.manager.currentMissionsDescrProgress;

		Debug.Log("MissionsPaperBlock listCurrMissions " + listCurrMissions.Count);

		// case all sets of missions have been achieved: the paper block is destroyed
		if (listCurrMissions.Count == 0 || listCurrMissions.Count % MissionsManager.manager.nCurrMissions != 0) {
			Destroy(gameObject);
			return;
		}

		// Only the first nCurrMissions entries of both lists are read, so listMissionsGO and
		// listCurrMissions must each hold at least that many.
		for (int i = 0; i < MissionsManager.manager.nCurrMissions; i++) {
			GameObject goMission = listMissionsGO[i];
			MissionsManager.Mission currMission = listCurrMissions[i];

			goMission.transform.Find("descr").GetComponent<SpriteText>().Text = currMission.descr;

			// hide progress if mission is boolean or has been achieved
			goMission.transform.Find("progress").GetComponent<SpriteText>().Text = ((int)currMission.progress) + " / " + ((int)currMission.threshold);
			if (currMission.type.Equals("BOOLEAN") || currMission.achieved) {
				DestroyImmediate(goMission.transform.Find("progress").gameObject);
			}

			// The check mark is removed for unfinished missions and switched on for achieved ones.
			if (!currMission.achieved) {
				DestroyImmediate(goMission.transform.Find("check").gameObject);
			} else {
				goMission.transform.Find("check").gameObject.SetActive(true);
			}

			// One logo is kept per known category; an unknown category keeps all three logos.
			switch (currMission.category) {
			   case "SKILL" :
					DestroyImmediate(goMission.transform.Find("logoCat2").gameObject);
					DestroyImmediate(goMission.transform.Find("logoCat3").gameObject);
					break;
			   
			   case "ENGAGE" :
					DestroyImmediate(goMission.transform.Find("logoCat1").gameObject);
					DestroyImmediate(goMission.transform.Find("logoCat3").gameObject);
					break;
			   
			   case "COLLECT" :
					DestroyImmediate(goMission.transform.Find("logoCat1").gameObject);
					DestroyImmediate(goMission.transform.Find("logoCat2").gameObject);
					break;

			   default :
					break;
			}
		
		}

	}

}
