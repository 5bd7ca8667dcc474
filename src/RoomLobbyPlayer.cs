/*
 * Sets the "land" trigger on the first child's Animator each time this object enters any trigger
 * collider; the Animator is cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomLobbyPlayer : MonoBehaviour
{
    Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = transform.GetChild(0).GetComponent<Animator>();
    }

    private void OnTriggerEnter(Collider other)
    {
        animator.SetTrigger("land");
    }
}
