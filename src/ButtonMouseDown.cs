/*
 * Runs the sibling Button's click listeners the instant a pointer presses this object, not on
 * release: the Button itself is switched off, so its own click does not run them again.
 */
using UnityEngine; 
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ButtonMouseDown : MonoBehaviour, IPointerDownHandler

{
    private Button btn; 

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.enabled = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Calls the listeners directly, skipping the Button's interactable check.
        btn.onClick.Invoke();
    }

}
