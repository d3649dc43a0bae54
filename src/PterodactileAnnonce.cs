/*
 * Pooled piece that, on the chicken's first touch of its trigger, shows an announcement object and
 * slides it left each frame until it is farther than annonceMaxDistance from where it started,
 * then hides it. Init records the start position and the announcement object, Activate resets them
 * and asks LevelPatternManager for a pterodactyl spawn, and Desactivate stops the movement and
 * hides the announcement.
 */
using UnityEngine;
using System.Collections;

public class PterodactileAnnonce : PoolableObject 
{
    public ColliderMessageDelegate annonceTrigger;
    private Transform _annonceTriggerTransform;
    private Transform annonceTriggerTransform
    {
        get
        {
            if(_annonceTriggerTransform == null)
            {
                _annonceTriggerTransform = annonceTrigger.transform;
            }

            return _annonceTriggerTransform;
        }
    }
    public Transform annonceTransform;
    private GameObject annonceGameObject;
    public float annonceSpeed;
    public float annonceMaxDistance = 30;
    private Vector3 annonceOriginalLocalPosition;
    /// <summary>
    /// Latches on the first chicken contact so later trigger entries do not restart the movement;
    /// only Activate clears it.
    /// </summary>
    private bool annonceTriggered;

    public override void Init(string __gameObjectReferencedName)
    {
        base.Init(__gameObjectReferencedName);

        if (annonceTrigger == null) 
		{
			Debug.LogError("PterodactileHorizontal has no triggerAnnonce");
		} 
		else 
		{
			annonceTrigger.onTriggerEnterDelegate += OnAnnonceTriggerEnter;
        }

        annonceOriginalLocalPosition = annonceTransform.localPosition;
        annonceGameObject = annonceTransform.gameObject;
    }

	public override void Activate()
	{
		base.Activate();

        annonceTransform.localPosition = annonceOriginalLocalPosition;

        annonceTriggered = false;

        annonceGameObject.SetActive(false);

        LevelPatternManager.manager.DemandPteroSpawn();
	}

	public override void Desactivate()
	{
        base.Desactivate();

        StopCoroutine("AnnonceMovement");
        annonceGameObject.SetActive(false); 
	}

    void StartAnnonceMovement()
    {
        StartCoroutine("AnnonceMovement");
    }

    /// <summary>
    /// Moves along local negative X at annonceSpeed × horizontalNormalSpeed units per second: with
    /// 2 and 10 at 50 fps that is 0.4 units a frame, so a max distance of 30 from the local
    /// position saved in Init is exceeded after about 76 frames.
    /// </summary>
    public IEnumerator AnnonceMovement()
    {
        while (annonceTriggered)
        {
            annonceTransform.Translate(-Vector3.right * annonceSpeed * ChickenParameters.manager.horizontalNormalSpeed * Time.deltaTime);

            if(Vector3.Distance(annonceTransform.localPosition, annonceOriginalLocalPosition) > annonceMaxDistance)
            {
                break;
            }

            yield return null;
        }

        annonceGameObject.SetActive(false);
    }

    void OnAnnonceTriggerEnter(Collider other)
    {
        if (!annonceTriggered && other == GameManager.manager.chickenTriggerCollider)
        {
            annonceTriggered = true;
            annonceGameObject.SetActive(true);

            StartAnnonceMovement();
        }
    }
}
