/*
 * Scrolls a RawImage's texture by moving the position of its uvRect along x, y or both, at
 * moveSpeed UV units per second; the rect's size is kept, so only the offset changes.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(RawImage))]
public class RawImageScroller : MonoBehaviour
{
    RawImage img;

    public float moveSpeed;
    public bool x, y;
    float x_offset, y_offset;

    void Awake()
    {
        img = GetComponent<RawImage>();
    }

    // Update is called once per frame
    void Update()
    {
        if (x)
        {
            x_offset += Time.deltaTime * moveSpeed;
            // Rect is a struct, so it is copied, changed and then assigned back.
            Rect uv = img.uvRect;
            uv.position = new Vector2(x_offset, y_offset);
            img.uvRect = uv;
        } 

        if(y)
        {
            y_offset += Time.deltaTime * moveSpeed;
            Rect uv = img.uvRect;
            uv.position = new Vector2(x_offset, y_offset);
            img.uvRect = uv;
        }

    }
}
