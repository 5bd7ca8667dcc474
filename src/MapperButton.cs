/*
 * Makes a control button follow the pointer while it is held, and on release makes it the selected
 * button in ControlsMapper, which records its new position and scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapperButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool beingDragged;

    public void OnPointerDown(PointerEventData eventData)
    {
        beingDragged = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        beingDragged = false;

        ControlsMapper.instance.SetSelectedMapperButton(this);
    }

    void Update()
    {
        if(beingDragged)
        {
            transform.position = Input.mousePosition;
        }
    }
}
