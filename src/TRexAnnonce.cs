/*
 * Plays a one-shot warning animation for an upcoming T-Rex. On activation it asks the level
 * pattern manager to spawn a T-Rex. The first time the chicken enters its trigger during an
 * activation, it queues a mixed clip limited to transformsForMixing, whose speed scales with the
 * chicken's normal speed. Its shout sound comes from animation events routed through a relay
 * component.
 */
using UnityEngine;
using System.Collections.Generic;

public class TRexAnnonce : PoolableObject
{
    public Animation animationToPlay;
    public AnimationClip animationClipToMix;
    public string newClipName = "NewAnimationClip";
    public List<Transform> transformsForMixing;
    public float animationSpeedRelativeToNormalChickenSpeed = 1.0f;
    public ColliderMessageDelegate annonceTrigger;
    public float crossFadeTime = 0.3f;

    /// <summary>
    /// Reset in Activate, so the announcement plays at most once per activation.
    /// </summary>
    private bool annonceTriggered;

    //sound
    public AudioSourceHelper aSH_Shout;

    public List<EventOnAnimationClipHelper.EventOnAnimClip> eventsOnAnimation;
    /////

    // Use this for initialization
    public override void Init(string __gameObjectReferencedName)
    {
        base.Init(__gameObjectReferencedName);

        if (annonceTrigger == null)
        {
            Debug.LogError("TRexAnnonce has no annonceTrigger");
        }
        else
        {
            annonceTrigger.onTriggerEnterDelegate += OnAnnonceTriggerEnter;
        }

        // Builds the mixed clip once at Init; any clip with the same name is removed first.
        GenerateMixingAnimation();

        InitAnimationEvents(animationToPlay);
    }

    public override void Activate()
    {
        base.Activate();
        annonceTriggered = false;

        LevelPatternManager.manager.DemandTRexSpawn();
    }

    public override void Desactivate()
    {
        base.Desactivate();
    }

    private void InitAnimationEvents(Animation animationComponent)
    {
        TRex_AnimationEventRelay eventRelay = animationComponent.gameObject.AddComponent<TRex_AnimationEventRelay>();
        eventRelay.onShoutAnnonce += PlaySound_Shout_Annonce;

        for (int i = 0; i < eventsOnAnimation.Count; i++)
        {
            EventOnAnimationClipHelper.EventOnAnimClip ev = eventsOnAnimation[i];
            // Unlike TRex, this always adds the events to the clips.
            EventOnAnimationClipHelper.AddEventOnAnimation(animationComponent[ev.clipName].clip, ev, true);
        }
    }

    private void PlaySound_Shout_Annonce()
    {
        aSH_Shout.PlayAudioClip(SoundLibraryForMainGame.manager.tRex_Shout_Annonce.GetRandomClip());
    }

    private void GenerateMixingAnimation()
    {
        if (animationToPlay[newClipName] != null)
        {
            animationToPlay.RemoveClip(newClipName);
        }
        animationToPlay.AddClip(animationClipToMix, newClipName);
        foreach (Transform tr in transformsForMixing)
        {
            animationToPlay[newClipName].AddMixingTransform(tr);
        }
        animationToPlay[newClipName].wrapMode = WrapMode.Once;
        // Raises the clip's layer by one so it plays above the default layer on the mixing
        // transforms.
        animationToPlay[newClipName].layer++;
    }

    public void OnAnnonceTriggerEnter(Collider other)
    {
        if (!annonceTriggered)
        {
            if (other == GameManager.manager.chickenTriggerCollider)
            {
                annonceTriggered = true;
                // CompleteOthers waits for the other playing animations to finish before this clip
                // starts.
                AnimationState anim = animationToPlay.CrossFadeQueued(newClipName, crossFadeTime, QueueMode.CompleteOthers);
                // The clip's rate is the relative factor times the chicken's normal speed; for
                // example, 0.1 × 10 gives speed 1.
                anim.speed = animationSpeedRelativeToNormalChickenSpeed * ChickenParameters.manager.horizontalNormalSpeed;
                // Stinking mud does not stop the warning animation; it only records a statistic.
                if (GameManager.manager.chickenController.stinkingMud_IsActive && StatisticsManager.manager != null)
                {
                    StatisticsManager.manager.ChickenRepulseWithStink();
                }
            }
        }
    }
}
