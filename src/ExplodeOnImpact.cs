/*
 * On entering any trigger, fires the item's explosion events through ItemEventsTriggerer once the
 * ThrowableItem on the same object has no allowed collisions left.
 */
using UnityEngine;
using Photon.Pun;
public class ExplodeOnImpact : MonoBehaviour
{
    ThrowableItem throwableItem;

    private void Awake()
    {
        throwableItem = GetComponent<ThrowableItem>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (throwableItem.allowedCollsionCount == 0)
        {
            GetComponent<ItemEventsTriggerer>().TriggerExplosionEvents();
        }
    }
}
