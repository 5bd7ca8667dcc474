/*
 * Plays a random clip from its list after a random wait, again and again. Stopping only mutes the
 * cycle; the timer keeps running until sounds are resumed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntervalSoundPlayer : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] audioClips;
    public float minInterval;
    public float maxInterval;

    private bool shouldPlaySound = true;

    void Start()
    {
        // Start replaces any inspector-set source with the AudioSource found on this object.
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(IntervalPlayer());
    }

    IEnumerator IntervalPlayer()
    {
        yield return new WaitForSeconds(Random.Range(minInterval, maxInterval));

        if (shouldPlaySound)
        {
            // The integer Random.Range excludes the max, so any clip index is valid; an empty
            // array throws.
            audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
            audioSource.Play();
        }

        // Each pass starts a new coroutine instead of looping, so the waits go on while playback
        // is stopped.
        StartCoroutine(IntervalPlayer());
    }

    public void StopIntervalSounds()
    {
        audioSource.Stop();
        shouldPlaySound = false;
    }

    public void ResumeIntervalSounds()
    {
        shouldPlaySound = true;
    }
}
