/*
 * Drives the chicken's legacy Animation component from a small state machine and plays sounds to
 * match. Awake registers the single static instance and starts the idle clip. ChangeState plays a
 * one-off sound for crouching or jumping, then LoadState cross-fades to the clip mapped from the
 * state. Each frame, Update scales walking or running playback to the motor's horizontal velocity.
 * InitWithAnimationComponent swaps in an Animation component, adds any clips it lacks, and
 * subscribes the step and shout handlers to a relay component that animation events call;
 * OnDestroy unsubscribes them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChickenAnimationManager : MonoBehaviour
{
    /// <summary>
    /// Static single instance, set in Awake; a second instance logs an error and removes itself.
    /// </summary>
    public static ChickenAnimationManager manager;
    public Animation _animation;

    /// <summary>
    /// groundSpeed is the velocity at which the clip plays at normal speed; Update divides the
    /// actual velocity by it.
    /// </summary>
    public ChickenAnimationClip walkingAnimationClip;
    public ChickenAnimationClip runningAnimationClip;
    public AnimationClip jumpingAnimationClip;
    /// <summary>
    /// Each clip-name field must equal its clip's own name, or CheckAnimationClipIsInAnimation logs
    /// an error and does not add the clip.
    /// </summary>
    public string jumpingAnimationClipName;
    public AnimationClip fallingAnimationClip;
    public string fallingAnimationClipName;
    public AnimationClip crouchingLoopAnimationClip;
    public string crouchingLoopAnimationClipName;
    public AnimationClip idleAnimationClip;
    public string idleAnimationClipName;

    public AudioSourceHelper aSH_Crouch;
    public AudioSourceHelper aSH_Jump;
    public AudioSourceHelper aSH_StepOnGround, aSH_StepOnMud;

    public AudioSourceHelper aSH_Shout;
    public float shout_minDurationBetweenTwoSounds = 5f;
    /// <summary>
    /// Starts at -100 so the first shout is never blocked by the gap check: at Time.time 0, -100 +
    /// 5 &lt; 0 already holds.
    /// </summary>
    private float shout_LastPlayedTime = -100;
    [Range(0, 1)]
    public float shout_chances = 0.2f;
    public float shout_minDurationBetweenTwoSounds_WhenAccelerating = 2.5f;
    [Range(0, 1)]
    public float shout_chances_WhenAccelerating = 0.4f;

    public AudioSourceHelper aSH_Chickenator_Activity;

    /// <summary>
    /// Multiplies every groundSpeed in Update's playback-speed division.
    /// </summary>
    public float speedScale = 1f;

    public float crossFadeTime = 0.3f;

    public List<EventOnAnimationClipHelper.EventOnAnimClip> eventsOnAnimation;

    [Serializable]
    public class ChickenAnimationClip
    {
        public float groundSpeed;
        public AnimationClip animClip;
        public string animClipName;
    }
    public enum ChickenAnimationState
    {
        WALKING,
        RUNNING,
        JUMPING,
        FALLING,
        FLYING,
        CROUCHING,
        IDLE
    }
    private ChickenAnimationState currentChickenAnimationState;
    private string currentAnimationClip_Name;

    /// <summary>
    /// Static, so it is true only for the first InitAnimationEvents call across all instances;
    /// later calls pass false to AddEventOnAnimation.
    /// </summary>
    private static bool shouldAddEventToAnimationClip = true;

    /// <summary>
    /// Clips are checked and added first because InitAnimationEvents looks clips up by name in the
    /// component.
    /// </summary>
    public void InitWithAnimationComponent(Animation newAnimationComponent)
    {
        _animation = newAnimationComponent;
        CheckAnimationClipsAreInAnimation();
        InitAnimationEvents(_animation);
    }

    public void CheckAnimationClipsAreInAnimation()
    {
        CheckAnimationClipIsInAnimation(walkingAnimationClip.animClip, walkingAnimationClip.animClipName);
        CheckAnimationClipIsInAnimation(runningAnimationClip.animClip, runningAnimationClip.animClipName);
        CheckAnimationClipIsInAnimation(jumpingAnimationClip, jumpingAnimationClipName);
        CheckAnimationClipIsInAnimation(fallingAnimationClip, fallingAnimationClipName);
        CheckAnimationClipIsInAnimation(crouchingLoopAnimationClip, crouchingLoopAnimationClipName);
        CheckAnimationClipIsInAnimation(idleAnimationClip, idleAnimationClipName);
    }

    private void CheckAnimationClipIsInAnimation(AnimationClip animClip, string animationClipName)
    {
        // Looked up by the clip's own name; null when the component has no state for it.
        AnimationState animState = _animation[animClip.name];
        // A name mismatch only logs, and the clip is not added, so later Play or CrossFade calls
        // by the configured name will not find it.
        if(animationClipName != animClip.name)
        {
            Debug.LogError("animationClipName " + animationClipName + " is not the same as animClip.name " + animClip.name);
        } else if( animState == null)
        {
            Debug.LogWarning("animState is null, adding animClip to Animation");
            _animation.AddClip(animClip, animClip.name);
        }
    }

    void OnDestroy()
    {
        ChickenAnimationManager_AnimationEventRelay animationRelay = _animation.gameObject.GetComponent<ChickenAnimationManager_AnimationEventRelay>();
        if(animationRelay != null)
        {
            animationRelay.onShout -= PlaySound_Shout;
            animationRelay.onStepOnGround -= PlaySound_StepOnGround;
            animationRelay.onStepOnGroundRunning -= PlaySound_StepOnGroundRunning;
        }
    }

    private void InitAnimationEvents(Animation animationComponent)
    {
        ChickenAnimationManager_AnimationEventRelay animationRelay = animationComponent.gameObject.GetComponent<ChickenAnimationManager_AnimationEventRelay>();
        if(animationRelay == null)
        {
            animationRelay = animationComponent.gameObject.AddComponent<ChickenAnimationManager_AnimationEventRelay>();
        }
        animationRelay.onShout += PlaySound_Shout;
        animationRelay.onStepOnGround += PlaySound_StepOnGround;
        animationRelay.onStepOnGroundRunning += PlaySound_StepOnGroundRunning;

        // Each configured event is attached to the clip that its clipName resolves to in this
        // Animation component.
        for(int i = 0;i<eventsOnAnimation.Count;i++)
        {
            EventOnAnimationClipHelper.EventOnAnimClip eventOnAnim = eventsOnAnimation[i];
            EventOnAnimationClipHelper.AddEventOnAnimation(animationComponent[eventOnAnim.clipName].clip, eventOnAnim, shouldAddEventToAnimationClip);
        }
        shouldAddEventToAnimationClip = false;
    }

    private void PlaySound_Shout()
    {
        // A shout has two ways through. Normally it needs more than
        // shout_minDurationBetweenTwoSounds since the last shout plus a roll under shout_chances.
        // While the controller accelerates, it needs only the shorter gap plus a roll under
        // shout_chances_WhenAccelerating. Example: last shout at 10 s, now 13 s: the normal path
        // needs more than 15 s, but while accelerating 12.5 < 13 passes, leaving a 40% chance.
        if (((shout_LastPlayedTime + shout_minDurationBetweenTwoSounds < Time.time) && (UnityEngine.Random.value < shout_chances))  ||
            GameManager.manager.chickenController.shouldAccelerate && ((shout_LastPlayedTime + shout_minDurationBetweenTwoSounds_WhenAccelerating < Time.time) && (UnityEngine.Random.value < shout_chances_WhenAccelerating)))
        {
            shout_LastPlayedTime = Time.time;
            aSH_Shout.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_shout.GetRandomClip());
        }
    }

    private void PlaySound_StepOnGround()
    {
        // Step events from a clip still fading out after a state change are ignored, because only
        // the current state may play footsteps.
        if(chickenAnimationState == ChickenAnimationState.WALKING)
        {
            // Mud or ground footsteps are chosen by whether the slow-down detector is currently
            // detecting.
            if(GameManager.manager.chickenController.slowerDownDetector.isDetecting)
            {
                aSH_StepOnMud.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_stepOnMud.GetRandomClip());
            }
            else{
                aSH_StepOnGround.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_stepOnGround.GetRandomClip());
            }
        }
    }

    private void PlaySound_StepOnGroundRunning()
    {
        if (chickenAnimationState == ChickenAnimationState.RUNNING)
        {
            if (GameManager.manager.chickenController.slowerDownDetector.isDetecting)
            {
                aSH_StepOnMud.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_stepOnMud.GetRandomClip());
            }
            else
            {
                aSH_StepOnGround.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_stepOnGround.GetRandomClip());
            }
        }
    }

    public ChickenAnimationState chickenAnimationState
    {
        get
        {
            return currentChickenAnimationState;
        }
    }

    void Awake()
    {
        if (manager == null)
        {
            manager = this;
        }
        else
        {
            Debug.LogError("More than on ChickenAnimationManager in the scene");
            // Only this component is destroyed, and return skips starting the idle clip.
            Destroy(this);
            return;
        }
        currentChickenAnimationState = ChickenAnimationState.IDLE;
        currentAnimationClip_Name = GetAnimationClipNameForState(currentChickenAnimationState);
        _animation.Play(currentAnimationClip_Name);
    }

    void Update()
    {
        float currentSpeed = GameManager.manager.chickenMotor.movement.velocity.x;
        if (currentChickenAnimationState == ChickenAnimationState.WALKING || currentChickenAnimationState == ChickenAnimationState.RUNNING)
        {
            // Playback speed = max(1, velocity.x / (speedScale * groundSpeed)). Example:
            // groundSpeed 2, speedScale 1 and velocity 5 give 2.5. A velocity of 1 gives 0.5,
            // which is clamped to 1, so the clip never plays slower than normal, even at zero or
            // negative velocity.
            _animation[currentAnimationClip_Name].speed = Mathf.Max(1,currentSpeed / (speedScale * GetAnimationGroundSpeedForState(currentChickenAnimationState)));
        }
        else
        {
            // Non-locomotion clips always play at authored speed.
            _animation[currentAnimationClip_Name].speed = 1;
        }
    }

    /// <summary>
    /// Switches state and cross-fades with no sound and no same-state check; ChangeState adds both.
    /// </summary>
    public void LoadState(ChickenAnimationState newState)
    {
        currentChickenAnimationState = newState;
        currentAnimationClip_Name = GetAnimationClipNameForState(newState);
        _animation.CrossFade(currentAnimationClip_Name, crossFadeTime);
    }

    public void ChangeState(ChickenAnimationState newState)
    {
        ChickenAnimationState oldState = currentChickenAnimationState;
        // The same-state guard makes the crouch and jump sounds play once per transition, not on
        // every call.
        if (oldState != newState)
        {
            switch(newState)
            {
                case ChickenAnimationState.CROUCHING:
                    aSH_Crouch.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_crouch.GetRandomClip());
                    break;
                case ChickenAnimationState.JUMPING:
                    // While the chickenator is active, its activity sound replaces the jump sound.
                    if (GameManager.manager.chickenController.chickenator_IsActive)
                    {
                        aSH_Chickenator_Activity.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_Chickenator_Activity.GetRandomClip());
                    }
                    else
                    {
                        aSH_Jump.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_jump.GetRandomClip());
                    }
                    break;
            }
            LoadState(newState);
        }
    }
    private string GetAnimationClipNameForState(ChickenAnimationState state)
    {
        // Falls back to the idle clip; FLYING has no case, so it logs and returns the idle name.
        string animationClipName = idleAnimationClipName;
        switch (state)
        {
            case ChickenAnimationState.WALKING:
                animationClipName = walkingAnimationClip.animClipName;
                break;
            case ChickenAnimationState.RUNNING:
                animationClipName = runningAnimationClip.animClipName;
                break;
            case ChickenAnimationState.JUMPING:
                animationClipName = jumpingAnimationClipName;
                break;
            case ChickenAnimationState.FALLING:
                animationClipName = fallingAnimationClipName;
                break;
            case ChickenAnimationState.CROUCHING:
                animationClipName = crouchingLoopAnimationClipName;
                break;
            case ChickenAnimationState.IDLE:
                animationClipName = idleAnimationClipName;
                break;
            default:
                Debug.Log("GetAnimationClipNameForState " + state.ToString() + " : Should not happen");
                break;
        }
        return animationClipName;
    }

    private float GetAnimationGroundSpeedForState(ChickenAnimationState state)
    {
        // Defaults to 1; JUMPING and FALLING keep 1. Update only asks for WALKING or RUNNING.
        float animationStateSpeed = 1;
        switch (state)
        {
            case ChickenAnimationState.WALKING:
                animationStateSpeed = walkingAnimationClip.groundSpeed;
                break;
            case ChickenAnimationState.RUNNING:
                animationStateSpeed = runningAnimationClip.groundSpeed;
                break;
            case ChickenAnimationState.JUMPING:
                break;
            case ChickenAnimationState.FALLING:
                break;
            default:
                Debug.Log("GetAnimationGroundSpeedForState  " + state.ToString() + " : Should not happen");
                break;
        }
        return animationStateSpeed;
    }

}
