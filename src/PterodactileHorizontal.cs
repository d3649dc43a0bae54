/*
 * Pooled pterodactyl piece with two separate stages, each armed by its own chicken trigger: an
 * announcement that slides left at a speed scaled by the chicken's normal horizontal speed, and
 * the pterodactyl itself, which flies left at its own fixed speed. Each hides itself once it is
 * farther than its max distance from the local position saved in Init. Activate resets positions
 * and flags and reports the spawn to LevelPatternManager; Desactivate reports the disappearance,
 * stops both coroutines and hides both objects. The pterodactyl trigger's local position is also
 * saved to and loaded from string parameters.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class PterodactileHorizontal : PoolableObject 
{
    //ANNONCE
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
    private bool annonceTriggered;

    //PTERODACTILE
    public ColliderMessageDelegate pterodactileTrigger;
    private Transform _pterodactileTriggerTransform;
    /// <summary>
    /// Fetched on first use and cached; SaveParameters and LoadParameters read it, so
    /// pterodactileTrigger must be assigned before they run.
    /// </summary>
    private Transform pterodactileTriggerTransform
    {
        get
        {
            if (_pterodactileTriggerTransform == null)
            {
                _pterodactileTriggerTransform = pterodactileTrigger.transform;
            }

            return _pterodactileTriggerTransform;
        }
    }
    public Transform pterodactileTransform;
    private GameObject pterodactileGameObject;
    public float pterodactileSpeed;
    public float pterodactileMaxDistance = 30;
    private Vector3 pterodactileOriginalLocalPosition;
    /// <summary>
    /// Latches on the first chicken contact with pterodactileTrigger; only Activate clears it.
    /// </summary>
    private bool pterodactileTriggered;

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

		if (pterodactileTrigger == null) 
		{
			Debug.LogError("PterodactileHorizontal has no triggerPterodactile");
		} 
		else 
		{
			pterodactileTrigger.onTriggerEnterDelegate += OnPterodactileTriggerEnter;
        }
        
        annonceOriginalLocalPosition = annonceTransform.localPosition;
        pterodactileOriginalLocalPosition = pterodactileTransform.localPosition;
        
        annonceGameObject = annonceTransform.gameObject;
        pterodactileGameObject = pterodactileTransform.gameObject;
    }

	public override void Activate()
	{
		base.Activate();

        annonceTransform.localPosition = annonceOriginalLocalPosition;
        pterodactileTransform.localPosition = pterodactileOriginalLocalPosition;

        annonceTriggered = false;
        pterodactileTriggered = false;

        annonceGameObject.SetActive(false);
        pterodactileGameObject.SetActive(false);

        LevelPatternManager.manager.NotifyPteroSpawn();
	}

	public override void Desactivate()
	{
        LevelPatternManager.manager.NotifyPteroDisparition();

        // Both coroutines were started by name, which StopCoroutine(string) needs in order to stop
        // them.
        StopCoroutine("AnnonceMovement");
        StopCoroutine("PterodactileMovement");
        annonceGameObject.SetActive(false);
        pterodactileGameObject.SetActive(false);

		base.Desactivate();
	}

    /// <summary>
    /// Appends the trigger's local X, Y and Z to the base parameters as invariant-culture strings,
    /// so 2.5 is written as "2.5" whatever the device locale. Dictionary.Add throws if the base
    /// already holds one of these keys.
    /// </summary>
    public override System.Collections.Generic.Dictionary<string, string> SaveParameters()
    {
        System.Collections.Generic.Dictionary<string, string> returnedDictionnary = base.SaveParameters();

        returnedDictionnary.Add("pterodactileTriggerTransformLocalPositionX", pterodactileTriggerTransform.localPosition.x.ToString(CultureInfo.InvariantCulture));
        returnedDictionnary.Add("pterodactileTriggerTransformLocalPositionY", pterodactileTriggerTransform.localPosition.y.ToString(CultureInfo.InvariantCulture));
        returnedDictionnary.Add("pterodactileTriggerTransformLocalPositionZ", pterodactileTriggerTransform.localPosition.z.ToString(CultureInfo.InvariantCulture));

        return returnedDictionnary;
    }

    public override void LoadParameters(System.Collections.Generic.Dictionary<string, string> parameters)
    {
        base.LoadParameters(parameters);

        // Applies the position only when all three keys are present, otherwise the trigger keeps
        // its current position; parsing with the invariant culture matches SaveParameters.
        if (parameters.ContainsKey("pterodactileTriggerTransformLocalPositionX") && parameters.ContainsKey("pterodactileTriggerTransformLocalPositionY") && parameters.ContainsKey("pterodactileTriggerTransformLocalPositionZ"))
        {
            pterodactileTriggerTransform.localPosition = new Vector3(float.Parse(parameters["pterodactileTriggerTransformLocalPositionX"], CultureInfo.InvariantCulture), float.Parse(parameters["pterodactileTriggerTransformLocalPositionY"], CultureInfo.InvariantCulture), float.Parse(parameters["pterodactileTriggerTransformLocalPositionZ"], CultureInfo.InvariantCulture));
        }
    }

    void StartAnnonceMovement()
    {
        StartCoroutine("AnnonceMovement"); 
    }

  
    /// <summary>
    /// Slides along local negative X at annonceSpeed × horizontalNormalSpeed per second until
    /// farther than annonceMaxDistance from its saved local position, then hides.
    /// </summary>
    public IEnumerator AnnonceMovement()
    {
        while (annonceTriggered)
        {
            annonceTransform.Translate(-Vector3.right * annonceSpeed * ChickenParameters.manager.horizontalNormalSpeed * Time.deltaTime);

            if (Vector3.Distance(annonceTransform.localPosition, annonceOriginalLocalPosition) > annonceMaxDistance)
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

    void StartPterodactileMovement()
    {
        StartCoroutine("PterodactileMovement");
    }

    /// <summary>
    /// Unlike the announcement, this speed is not scaled by the chicken's speed: pterodactileSpeed
    /// 15 at 60 fps moves 0.25 units a frame, so a 30 max distance is passed after about 121
    /// frames.
    /// </summary>
    public IEnumerator PterodactileMovement()
    {
        while (pterodactileTriggered)
        {
            pterodactileTransform.Translate(-Vector3.right * pterodactileSpeed * Time.deltaTime);

            if (Vector3.Distance(pterodactileTransform.localPosition, pterodactileOriginalLocalPosition) > pterodactileMaxDistance)
            {
                break;
            }

            yield return null;
        }

        pterodactileGameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the pterodactyl and starts its flight only on the chicken's first contact after
    /// Activate.
    /// </summary>
    void OnPterodactileTriggerEnter(Collider other)
    {
        if (!pterodactileTriggered && other == GameManager.manager.chickenTriggerCollider)
        {
            pterodactileTriggered = true;
            pterodactileGameObject.SetActive(true);

            StartPterodactileMovement();
        }
    }
}
