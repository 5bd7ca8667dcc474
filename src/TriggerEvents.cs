/*
 * Invokes uEvent when TriggerTheEvent is called, or when any collider enters this trigger while
 * CheckCollision is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvents : MonoBehaviour
{
    public bool CheckCollision;
    public UnityEvent uEvent;
    public void TriggerTheEvent()
    {
        uEvent.Invoke();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (CheckCollision)
        {
            uEvent.Invoke();
        }
    }
}
