/*
 * Hooks for a boost sequence: the sting stops music before playing as an in-game effect, the music
 * restarts from zero, and ToSMHBMain switches the manager to Main when one exists.
 */
using UnityEngine;

public class SMHBSounds : MonoBehaviour
{
    public AudioClip sting;

    public void PlaySting()
    {
        SoundManager.StopMusic();
        SoundManager.PlaySFX(sting, SFX.InGame);
    }

    public void PlayMusic()
    {
        SoundManager.PlayMusic(MusicType.SMHBMusic, SoundManager.PlaybackPoint.FromStart);
    }

    public void ToSMHBMain()
    {
        if(SuperMegaHyperBoostManager.instance)
        {
            SuperMegaHyperBoostManager.instance.SetState(SuperMegaHyperBoostManager.State.Main);
        }
    }
}
