/*
 * Runs the sibling Button's click listeners the instant a pointer presses this object, not on
 * release.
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
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Calls the listeners directly, skipping the Button's interactable check.
        btn.onClick.Invoke();
    }

}
