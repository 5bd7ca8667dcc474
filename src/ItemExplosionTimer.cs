/*
 * Records an item's fuse length for readers such as GlowBlinker and, on the owning client only,
 * fires the explosion events once that time has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemExplosionTimer : MonoBehaviour
{
    [HideInInspector] public float _timeLeft;
    [HideInInspector] public bool isMine;
    public IEnumerator ExplosionTimeCounter(float timeLeft)
    {
        _timeLeft = timeLeft;
        if (isMine)
        {
            yield return new WaitForSeconds(timeLeft);
            GetComponent<ItemEventsTriggerer>().TriggerExplosionEvents();
        }
    }
}
