/*
 * Runs a pooled portal pickup that hides the chicken while it passes from an enter portal to an
 * exit portal, then grants one of three power-ups. Four trigger callbacks wired in Init drive it:
 * entering the enter portal from the left arms the sequence, the no-jump zone removes vertical
 * control and centers the chicken, the inside trigger grants the power-up, leaving the no-jump
 * zone freezes time for the big text, and the exit triggers open and close the exit portal with
 * iTween scale tweens. Activate and Desactivate reset the flags, the shared camera claim and the
 * time scale so the pooled object can be reused.
 */
using UnityEngine;
using System.Collections;

public class PowerUpWithPortal : PoolableObject
{
    public enum PowerUpType
    {
        MOON_GRAVITY,
        MAGNETIC_CHICKEN,
        CHICKENATOR
    }

    /// <summary>
    /// Chosen per instance; selects both the effect granted in ActivatePowerUp and the HUD text in
    /// StartBigTextAnimation.
    /// </summary>
    public PowerUpWithPortal.PowerUpType powerUpType;

    public GraphicalOnlyGameObject hidingChickenGraphicalOnlyObject;
    public Transform hidingChickenTransform;

    public Transform enterPortalTransform;
    public Transform exitPortalTransform;

    public ColliderMessageDelegate noJumpTrigger;
    public ColliderMessageDelegate enterPortalTrigger;
    public ColliderMessageDelegate exitPortalTrigger;
    public ColliderMessageDelegate insidePortalTrigger;

    /// <summary>
    /// Portal tweens scale only Y and Z: scaleOpenEnterPortal 3 tweens the enter portal to (1, 3,
    /// 3) over timeOpenEnterPortal seconds, and the close values later tween it down to (1, 0.75,
    /// 0.75).
    /// </summary>
    public float timeOpenEnterPortal = 0.5F;
    public float scaleOpenEnterPortal = 3F;

    public float timeCloseEnterPortal = 0.5F;
    public float scaleCloseEnterPortal = 0.75F;

    public Transform transformForLowingTimeScale;
    public float lowTimeScale = 0.01F;
    public float distanceForLowingTimeScale = 10F;
    public float lerpToScaleDownTimeScale = 1F;

    /// <summary>
    /// Seconds of real time the game stays at time scale 0 while the power-up big text plays;
    /// scaled time would not advance at time scale 0.
    /// </summary>
    private float powerUpAnimationTime = 2.9F;

    public float timeOpenExitPortal = 0.5F;
    public float scaleOpenExitPortal = 1F;

    public float timeCloseExitPortal = 0.5F;
    public float scaleCloseExitPortal = 0.5F;

    public AudioSourceHelper ash_Portal_EnterPortal_Open;
    public AudioSourceHelper ash_Portal_ExitPortal_Close;

    /// <summary>
    /// True only while AlterateTimeScaleForBonusBigText holds the time scale at 0, so Desactivate
    /// knows it must ask for a restore.
    /// </summary>
    private bool slowDownActive = false;
    /// <summary>
    /// Latches on the first exit-portal opening so whichever of the two callers comes second does
    /// not restart the tween.
    /// </summary>
    private bool exitPortalOpened = false;

    /// <summary>
    /// Set only when the chicken enters the enter portal from the left; every other trigger
    /// callback ignores the chicken until then.
    /// </summary>
    private bool enterPortalTriggered = false;

    /// <summary>
    /// Records whether this instance has added its one claim to the shared camera-without-chicken
    /// counter, keeping claims and releases balanced.
    /// </summary>
    private bool doesItNeedEnabledCameraWithoutChicken = false;

    /// <summary>
    /// Adds at most one claim per instance; a second call while already claimed does nothing, so
    /// Activate and OnEnterPortalTriggerEnter can both call it.
    /// </summary>
    void AskEnableCameraWithoutChicken()
    {
        if (!doesItNeedEnabledCameraWithoutChicken)
        {
            doesItNeedEnabledCameraWithoutChicken = true;
            GameManager.manager.cameraWithoutChicken_numberOfClaimer += 1;
        }
    }

    /// <summary>
    /// Removes a claim only if this instance holds one, so it never takes away a claim it did not
    /// add.
    /// </summary>
    void AskDisableCameraWithoutChicken()
    {
        if (doesItNeedEnabledCameraWithoutChicken)
        {
            doesItNeedEnabledCameraWithoutChicken = false;
            GameManager.manager.cameraWithoutChicken_numberOfClaimer -= 1;
        }
    }

    /// <summary>
    /// Subscribes the trigger callbacks; a missing trigger is only logged, leaving that stage of
    /// the sequence without a handler. Only the inside trigger has no exit handler.
    /// </summary>
    public override void Init(string __gameObjectReferencedName)
    {
        base.Init(__gameObjectReferencedName);

        if(noJumpTrigger == null)
        {
            Debug.LogError("PowerUpWithPortal has no noJumpTrigger");
        }
        else
        {
            noJumpTrigger.onTriggerEnterDelegate += OnNoJumpTriggerEnter;
            noJumpTrigger.onTriggerExitDelegate += OnNoJumpTriggerExit;
        }

        if (enterPortalTrigger == null)
        {
            Debug.LogError("PowerUpWithPortal has no enterPortalTrigger");
        }
        else
        {
            enterPortalTrigger.onTriggerEnterDelegate += OnEnterPortalTriggerEnter;
            enterPortalTrigger.onTriggerExitDelegate += OnEnterPortalTriggerExit;
        }

        if (exitPortalTrigger == null)
        {
            Debug.LogError("PowerUpWithPortal has no exitPortalTrigger");
        }
        else
        {
            exitPortalTrigger.onTriggerEnterDelegate += OnExitPortalTriggerEnter;
            exitPortalTrigger.onTriggerExitDelegate += OnExitPortalTriggerExit;
        }

        if (insidePortalTrigger == null)
        {
            Debug.LogError("PowerUpWithPortal has no insidePortalTrigger");
        }
        else
        {
            insidePortalTrigger.onTriggerEnterDelegate += OnInsidePortalTriggerEnter;
        }
        // Starts with no claim so the first Activate adds exactly one.
        doesItNeedEnabledCameraWithoutChicken = false;
    }

    public override void Activate()
    {
        base.Activate();

        slowDownActive = false;
        exitPortalOpened = false;

        enterPortalTriggered = false;

        hidingChickenGraphicalOnlyObject.Show();
        AskEnableCameraWithoutChicken();

        // The enter portal starts at scale 1 and the hiding-chicken cover copies it, so both
        // tweens in OnEnterPortalTriggerEnter grow from the same size.
        enterPortalTransform.gameObject.SetActive(true);
        enterPortalTransform.localScale = Vector3.one;
        hidingChickenTransform.localScale = enterPortalTransform.localScale;

        // The exit portal starts shrunk to its closed scale, (1, 0.5, 0.5) with the default 0.5,
        // so its later open tween grows it.
        exitPortalTransform.localScale = new Vector3(1F, 1F * scaleCloseExitPortal, 1F * scaleCloseExitPortal);
        exitPortalTransform.gameObject.SetActive(true);

        LevelPatternManager.manager.NotifyPortalPowerUpSpawn();
    }

    public override void Desactivate()
    {
        LevelPatternManager.manager.NotifyPortalPowerUpDisparition();

        hidingChickenGraphicalOnlyObject.Hide();
        AskDisableCameraWithoutChicken();

        // These coroutines were started by name, and StopCoroutine(string) only stops coroutines
        // started that way, so the names must match the StartCoroutine calls.
        StopCoroutine("AlterateTimeScaleForBonusBigText");
        StopCoroutine("StartCenterChickenIntoPortal");

        // If the object is recycled during the freeze, the coroutine that would restore the time
        // scale was just stopped, so the restore is requested here instead.
        if (slowDownActive)
        {
            GameManager.manager.StartRestoreTimeScale();
        }

        slowDownActive = false;
        exitPortalOpened = false;

        enterPortalTriggered = false;

        // Cancels running scale tweens so a reused object starts from the scales Activate sets
        // rather than from a tween still finishing.
        iTween.Stop(enterPortalTransform.gameObject);
        iTween.Stop(hidingChickenTransform.gameObject);
        iTween.Stop(exitPortalTransform.gameObject);

        base.Desactivate();
    }

    /// <summary>
    /// Inside the no-jump zone the chicken loses jump, crouch and gravity and moves purely
    /// horizontally at its current speed; gravity being off is also the condition the centering
    /// coroutine loops on.
    /// </summary>
    public void OnNoJumpTriggerEnter(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
        {
            GameManager.manager.chickenMotor.jumping.enabled = false;
            GameManager.manager.chickenMotor.crouching.enabled = false;
            GameManager.manager.chickenMotor.movement.useGravity = false;
            GameManager.manager.chickenMotor.SetVelocity(new Vector3(GameManager.manager.chickenController.GetCurrentSpeedForChicken(), 0F, 0F));

            StartCoroutine("StartCenterChickenIntoPortal");
        }
    }

    /// <summary>
    /// Each frame moves the chicken's Y a fraction 10 × deltaTime of the way to the enter portal's
    /// Y: at 60 fps about 0.17, closing roughly a sixth of the gap, and Mathf.Lerp clamps the
    /// fraction to 1 for frames longer than 0.1 s. Vertical velocity is zeroed again every frame,
    /// and the loop ends once OnNoJumpTriggerExit turns gravity back on.
    /// </summary>
    IEnumerator StartCenterChickenIntoPortal()
    {
        while (!GameManager.manager.chickenMotor.movement.useGravity)
        {
            Vector3 tempPosition = GameManager.manager.pouletTransform.position;
            tempPosition.y = Mathf.Lerp(tempPosition.y, enterPortalTransform.position.y, 10F * Time.deltaTime);

            GameManager.manager.pouletTransform.position = tempPosition;

            GameManager.manager.chickenMotor.SetVelocity(new Vector3(GameManager.manager.chickenController.GetCurrentSpeedForChicken(), 0F, 0F));

            yield return null;
        }
    }

    /// <summary>
    /// Restoring gravity ends StartCenterChickenIntoPortal at its next check; the frozen big-text
    /// pause starts after that.
    /// </summary>
    public void OnNoJumpTriggerExit(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
        {
            GameManager.manager.chickenMotor.jumping.enabled = true;
            GameManager.manager.chickenMotor.crouching.enabled = true;
            GameManager.manager.chickenMotor.movement.useGravity = true;

            StartCoroutine("AlterateTimeScaleForBonusBigText");
        }
    }

    /// <summary>
    /// Arms the sequence only while the chicken is left of the trigger's X: with the trigger at x =
    /// 50, a chicken at 49 arms it and one at 51 does not.
    /// </summary>
    public void OnEnterPortalTriggerEnter(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider)
        {
            if(GameManager.manager.pouletTransform.position.x < enterPortalTrigger._transform.position.x)
            {
                ash_Portal_EnterPortal_Open.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_Portal_In.GetRandomClip());

                enterPortalTriggered = true;

                hidingChickenGraphicalOnlyObject.Show();
                AskEnableCameraWithoutChicken();

                // One hashtable drives both tweens, so the portal and the hiding-chicken cover
                // grow together linearly to (1, scaleOpenEnterPortal, scaleOpenEnterPortal).
                Hashtable itweenHash = new Hashtable();
                itweenHash.Add("scale", new Vector3(1F, 1F * scaleOpenEnterPortal, 1F * scaleOpenEnterPortal));
                itweenHash.Add("easetype", iTween.EaseType.linear);
                itweenHash.Add("time", timeOpenEnterPortal);

                iTween.ScaleTo(enterPortalTransform.gameObject, itweenHash);
                iTween.ScaleTo(hidingChickenTransform.gameObject, itweenHash);
            }
        }
    }

    /// <summary>
    /// Leaving the enter trigger shrinks the enter portal toward its closed scale and opens the
    /// exit portal, which OnExitPortalTriggerEnter may also try to do.
    /// </summary>
    public void OnEnterPortalTriggerExit(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
        {
            Hashtable itweenHash = new Hashtable();
            itweenHash.Add("scale", new Vector3(1F, 1F * scaleCloseEnterPortal, 1F * scaleCloseEnterPortal));
            itweenHash.Add("easetype", iTween.EaseType.linear);
            itweenHash.Add("time", timeCloseEnterPortal);

            iTween.ScaleTo(enterPortalTransform.gameObject, itweenHash);

            OpenExitPortalIfNotAlreadyOpening();
        }
    }

    /// <summary>
    /// The power-up is granted only for the chicken, and only after the enter portal was armed.
    /// </summary>
    public void OnInsidePortalTriggerEnter(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
        {
            ActivatePowerUp();
        }
    }

    /// <summary>
    /// Freezes the game at time scale 0, starts the HUD text, then waits powerUpAnimationTime
    /// seconds of real time before asking GameManager to restore the time scale. The nested wait
    /// enumerator is stepped here by hand and each yielded value is passed on, so stopping this
    /// coroutine by name in Desactivate also ends the wait.
    /// </summary>
    public IEnumerator AlterateTimeScaleForBonusBigText()
    {
        slowDownActive = true;

        Time.timeScale = 0F;

        StartBigTextAnimation();

        IEnumerator waitRoutine = HUDManager.WaitForRealTime(powerUpAnimationTime);
        while (waitRoutine.MoveNext())
        {
            yield return waitRoutine.Current;
        }

        GameManager.manager.StartRestoreTimeScale();
        slowDownActive = false;
    }

    public void OnExitPortalTriggerEnter(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
        {
            ash_Portal_ExitPortal_Close.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_Portal_Out.GetRandomClip());

            OpenExitPortalIfNotAlreadyOpening();
        }
    }

    /// <summary>
    /// The first caller stops any hiding-chicken tween, snaps the cover to the exit-open scale,
    /// resets the exit portal to its closed scale and tweens it open; later callers do nothing. The
    /// flag is set outside the block so both paths leave it true.
    /// </summary>
    protected void OpenExitPortalIfNotAlreadyOpening()
    {
        if (!exitPortalOpened)
        {
            iTween.Stop(hidingChickenTransform.gameObject);
            hidingChickenTransform.localScale = new Vector3(1F, 1F * scaleOpenExitPortal, 1F * scaleOpenExitPortal);

            exitPortalTransform.localScale = new Vector3(1F, 1F * scaleCloseExitPortal, 1F * scaleCloseExitPortal);
            exitPortalTransform.gameObject.SetActive(true);

            Hashtable itweenHash = new Hashtable();
            itweenHash.Add("scale", new Vector3(1F, 1F * scaleOpenExitPortal, 1F * scaleOpenExitPortal));
            itweenHash.Add("easetype", iTween.EaseType.linear);
            itweenHash.Add("time", timeOpenExitPortal);

            iTween.ScaleTo(exitPortalTransform.gameObject, itweenHash);
        }

        exitPortalOpened = true;
    }

    /// <summary>
    /// Shrinks the exit portal and the hiding-chicken cover together to the closed exit scale, (1,
    /// 0.5, 0.5) by default.
    /// </summary>
    public void OnExitPortalTriggerExit(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
        {
            Hashtable itweenHash = new Hashtable();
            itweenHash.Add("scale", new Vector3(1F, 1F * scaleCloseExitPortal, 1F * scaleCloseExitPortal));
            itweenHash.Add("easetype", iTween.EaseType.linear);
            itweenHash.Add("time", timeCloseExitPortal);

            iTween.ScaleTo(exitPortalTransform.gameObject, itweenHash);

            iTween.ScaleTo(hidingChickenTransform.gameObject, itweenHash);
        }
    }

    /// <summary>
    /// Virtual so a subclass can grant another effect; an enum value with no case only logs an
    /// error and grants nothing.
    /// </summary>
    protected virtual void ActivatePowerUp()
    {
        switch (powerUpType)
        {
            case PowerUpType.MOON_GRAVITY:
                GameManager.manager.chickenController.ActivateMoonGravity();
                break;
            case PowerUpType.MAGNETIC_CHICKEN:
                GameManager.manager.chickenController.ActivateMagneticChicken();
                break;
            case PowerUpType.CHICKENATOR:
                GameManager.manager.chickenController.ActivateChickenator();
                break;
            default:
                Debug.LogError("ActivatePowerUp : Should not be in default state");
                break;
        }
    }

    /// <summary>
    /// Uses the same switch as ActivatePowerUp so each power-up shows its matching HUD animation;
    /// it runs right after the time scale is set to 0.
    /// </summary>
    protected virtual void StartBigTextAnimation()
    {
        switch (powerUpType)
        {
            case PowerUpType.MOON_GRAVITY:
                HUDManager.StartPowerUpAnimation_MoonGravity();
                break;
            case PowerUpType.MAGNETIC_CHICKEN:
                HUDManager.StartPowerUpAnimation_MagneticChicken();
                break;
            case PowerUpType.CHICKENATOR:
                HUDManager.StartPowerUpAnimation_Chickenator();
                break;
            default:
                Debug.LogError("StartBigTextAnimation : Should not be in default state");
                break;
        }
    }
}
