/*
 * Plays a random attack clip on the shared interval sound player, pausing its scheduled sounds
 * while the clip is started.
 */
using UnityEngine;

public class ZombieSoundsManager : MonoBehaviour
{
    
    public AudioClip[] attackAudioClips;
    
    public IntervalSoundPlayer intervalSoundPlayer;

    private void attack()
    {
        intervalSoundPlayer.StopIntervalSounds();
        // Random.Range with ints excludes the upper bound, so any index it returns is valid; an
        // empty array makes the lookup throw.
        intervalSoundPlayer.audioSource.clip = attackAudioClips[Random.Range(0, attackAudioClips.Length)];
        intervalSoundPlayer.audioSource.Play();
        intervalSoundPlayer.ResumeIntervalSounds();
    }
}
