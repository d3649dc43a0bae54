/*
 * Receives animation events by method name on the animated object and forwards each one to its
 * matching Action. An event with no listener attached does nothing. TRex and TRexAnnonce each add
 * this component and subscribe only to the callbacks they use.
 */
using UnityEngine;
using System;

public class TRex_AnimationEventRelay : MonoBehaviour 
{
    public Action onShoutAnnonce;
    public Action onShoutArrival;
    public Action onShoutAbandon;

    public Action onStepOnGround;
    public Action onEatChicken;

    public void ShoutAnnonce()
    {
        if (onShoutAnnonce != null)
        {
            onShoutAnnonce();
        }
    }
    public void ShoutArrival()
    {
        if (onShoutArrival != null)
        {
            onShoutArrival();
        }
    }
    public void ShoutAbandon()
    {
        if (onShoutAbandon != null)
        {
            onShoutAbandon();
        }
    }

    public void StepOnGround()
    {
        if (onStepOnGround != null)
        {
            onStepOnGround();
        }
    }
    public void EatChicken()
    {
        if (onEatChicken != null)
        {
            onEatChicken();
        }
    }
}
