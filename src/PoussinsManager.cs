/*
 * The chicks (poussins) that follow the chicken and are its extra lives.
 * Init creates maxPoussins chicks from poussinPrefab (a chick with its trigger collider on the
 * poussins layer, see LayerLibraryForMainGame.poussinsLayer), inactive. AddPoussin activates one
 * (up to maxPoussins), RemovePoussin takes the last one away (a chick becomes the chicken again),
 * KillPoussin takes away the chick that a hazard touched, RemoveAllPoussin empties the line.
 * The chick n walks where the chicken was n * followingDelay seconds ago, so the line follows the
 * chicken's path behind it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoussinsManager : MonoBehaviour
{
	public static PoussinsManager manager;

	public GameObject poussinPrefab;
	public Transform poussinsParent;
	public int maxPoussins = 10;

	// seconds between the chicken and the first chick, and between two chicks
	public float followingDelay = 0.12f;
	// a chicken move longer than this in one frame is a teleport (respawn, headstart) : the line restarts there
	public float teleportDistance = 5f;

	// optional pooled particle effect (GameObjectPoolManager id) where a chick dies
	public string poussinDeath_NameOfParticleEffectInGameObjectPoolManager;

	public int numberOfPoussins
	{
		get { return activePoussins.Count; }
	}

	private List<GameObject> freePoussins = new List<GameObject>();
	private List<GameObject> activePoussins = new List<GameObject>();

	private struct PathPoint
	{
		public Vector3 position;
		public float time;
		public PathPoint(Vector3 _position, float _time)
		{
			position = _position;
			time = _time;
		}
	}
	private List<PathPoint> chickenPath = new List<PathPoint>();

	void Awake()
	{
		manager = this;
	}

	public void Init()
	{
		RemoveAllPoussin();

		for (int i = freePoussins.Count; i < maxPoussins; i++)
		{
			GameObject poussin = Instantiate(poussinPrefab) as GameObject;
			poussin.name = poussinPrefab.name + "_" + i;
			poussin.transform.parent = poussinsParent;
			poussin.SetActive(false);
			freePoussins.Add(poussin);
		}

		chickenPath.Clear();
	}

	public void AddPoussin()
	{
		if (activePoussins.Count >= maxPoussins)
			return;

		GameObject poussin = freePoussins[freePoussins.Count - 1];
		freePoussins.RemoveAt(freePoussins.Count - 1);

		poussin.transform.position = GetPathPosition((activePoussins.Count + 1) * followingDelay);
		poussin.SetActive(true);
		activePoussins.Add(poussin);

		if (StatisticsManager.manager != null)
		{
			StatisticsManager.manager.ChickHasBeenCollected();
			StatisticsManager.manager.ChicksNowInFamily(numberOfPoussins);
		}
	}

	public void RemovePoussin()
	{
		if (activePoussins.Count > 0)
		{
			FreePoussin(activePoussins.Count - 1);
		}
	}

	public void KillPoussin(GameObject poussinGameObject)
	{
		int i = activePoussins.IndexOf(poussinGameObject);
		if (i < 0)
			return;

		if (!string.IsNullOrEmpty(poussinDeath_NameOfParticleEffectInGameObjectPoolManager))
		{
			GameObjectPoolManager.manager.CreateNewInstanceOf(poussinDeath_NameOfParticleEffectInGameObjectPoolManager, poussinGameObject.transform.position);
		}
		FreePoussin(i);
	}

	public void RemoveAllPoussin()
	{
		while (activePoussins.Count > 0)
		{
			FreePoussin(activePoussins.Count - 1);
		}
	}

	private void FreePoussin(int index)
	{
		GameObject poussin = activePoussins[index];
		activePoussins.RemoveAt(index);
		poussin.SetActive(false);
		freePoussins.Add(poussin);
	}

	void LateUpdate()
	{
		if (Time.deltaTime <= 0)
			return;

		Vector3 chickenPosition = GameManager.manager.pouletTransform.position;

		if (chickenPath.Count > 0 && Vector3.Distance(chickenPath[chickenPath.Count - 1].position, chickenPosition) > teleportDistance)
		{
			chickenPath.Clear();
		}
		if (chickenPath.Count == 0 || chickenPath[chickenPath.Count - 1].position != chickenPosition)
		{
			chickenPath.Add(new PathPoint(chickenPosition, Time.time));
		}

		// keep the path just long enough for the last chick
		float oldestTimeNeeded = chickenPath[chickenPath.Count - 1].time - (maxPoussins + 1) * followingDelay;
		while (chickenPath.Count > 2 && chickenPath[1].time < oldestTimeNeeded)
		{
			chickenPath.RemoveAt(0);
		}

		for (int i = 0; i < activePoussins.Count; i++)
		{
			activePoussins[i].transform.position = GetPathPosition((i + 1) * followingDelay);
		}
	}

	// where the chicken was 'delay' seconds ago (its oldest known point if the path is shorter)
	private Vector3 GetPathPosition(float delay)
	{
		if (chickenPath.Count == 0)
			return GameManager.manager.pouletTransform.position;

		float time = chickenPath[chickenPath.Count - 1].time - delay;
		for (int i = chickenPath.Count - 1; i > 0; i--)
		{
			PathPoint after = chickenPath[i];
			PathPoint before = chickenPath[i - 1];
			if (before.time <= time)
			{
				return Vector3.Lerp(before.position, after.position, (time - before.time) / (after.time - before.time));
			}
		}
		return chickenPath[0].position;
	}
}
