using System.Collections.Generic;
using UnityEngine;

public class FootstepsSounds : MonoBehaviour {

    public Footsteps_SO footsteps_SO;

    public List<AudioClip> footstepsClips;
    public AudioSource footAudioSource;

    public bool setListOnStart;

    public WalkSurfaceTypeDefiner.SurfaceType currentSurface = WalkSurfaceTypeDefiner.SurfaceType.wood;

    void Start()
    {
        if (setListOnStart)
        {
            SetClipsList(footsteps_SO.GetClipsList(currentSurface));
        }
    }

    void step()
    {
        if (footstepsClips != null && footstepsClips.Count > 0)
        {
            footAudioSource.clip = footstepsClips[Random.Range(0, footstepsClips.Count)];
            footAudioSource.Play();
        }
    }

    public void SetClipsList(List<AudioClip> clips)
    {
        footstepsClips = new List<AudioClip>();
        footstepsClips = clips;
    }

}
