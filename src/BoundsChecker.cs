/*
 * Every checkInterval seconds, the code tests whether the main camera's position lies inside the
 * world-space bounds of the attached MeshRenderer. When it does, the listed behaviours are enabled
 * and the particle systems play; otherwise they are disabled and stopped, with OnInside or
 * OnOutside invoked first. Awake caches the renderer and the camera, then starts a coroutine that
 * reschedules itself after each check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This script enables the components and plays the particle systems while the main camera is inside the meshrenderer bounds, and disables/stops them otherwise
/// </summary>

public class BoundsChecker : MonoBehaviour
{
    [Space]
    public Behaviour[] components;
    public ParticleSystem[] particleSystems;

    public UnityEvent OnInside, OnOutside;

    public float checkInterval = 1;
    MeshRenderer meshRenderer;
    Transform camTransform;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        // Camera.main must already exist at Awake; its transform is cached once, so a later change
        // of main camera is not followed.
        camTransform = Camera.main.transform;
        StartCoroutine(CheckBounds());
    }

    /// <summary>
    /// Each run does one check and sets every component, and the event fires on every check, not
    /// only when the camera crosses the bounds.
    /// </summary>
    IEnumerator CheckBounds()
    {
        if (meshRenderer.bounds.Contains(camTransform.position))
        {
            OnInside.Invoke();
            foreach (Behaviour behaviour in components)
            {
                behaviour.enabled = true;
            }

            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.Play();
            }
        }
        else
        {
            OnOutside.Invoke();
            foreach (Behaviour behaviour in components)
            {
                behaviour.enabled = false;
            }

            foreach (ParticleSystem particleSystem in particleSystems)
            {
                particleSystem.Stop();
            }
        }


        // After the wait a fresh coroutine is started instead of looping, so each check runs as
        // its own short coroutine.
        yield return new WaitForSeconds(checkInterval);
        StartCoroutine(CheckBounds());
    }
}
