/*
 * Logs and invokes the inspector-set explosionEvents whenever an explosion is triggered.
 */
using UnityEngine;
using UnityEngine.Events;

public class ItemEventsTriggerer : MonoBehaviour
{
    public UnityEvent explosionEvents;
    public void TriggerExplosionEvents()
    {
        Debug.Log("triggredEvents!!!!!!!");
        explosionEvents.Invoke();
    }
}
