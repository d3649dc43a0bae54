/*
 * Ambient-sound pattern element whose sound is a random clip from the failleFixe set.
 */
using UnityEngine;

public class FailleFixe : PatternElementWithAmbiantSound
{
    protected override AudioClip GetSound()
    {
        return SoundLibraryForMainGame.manager.failleFixe.GetRandomClip();
    }
}
