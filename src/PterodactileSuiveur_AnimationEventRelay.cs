/*
 * Exposes the four public methods Wings, Shout, Passage and Attack. Each invokes its matching
 * Action only when a handler is assigned. InitAnimationEvents assigns the pterodactyl's sound
 * handlers here.
 */
using UnityEngine;

public class PterodactileSuiveur_AnimationEventRelay : MonoBehaviour {

    public System.Action onWings;
    public System.Action onShout;
    public System.Action onPassage;
    public System.Action onAttack;
    //

    public void Wings()
    {
        if (onWings != null)
        {
            onWings();
        }
    }

    public void Shout()
    {
        if (onShout != null)
        {
            onShout();
        }
    }

    public void Passage()
    {
        if (onPassage != null)
        {
            onPassage();
        }
    }

    public void Attack()
    {
        if (onAttack != null)
        {
            onAttack();
        }
    }
}
