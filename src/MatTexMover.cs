/*
 * Scrolls the main texture of this object's material over time along x, y or both, at moveSpeed
 * texture units per second.
 */
using UnityEngine;

public class MatTexMover : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    public Material mat;

    public float moveSpeed;
    public bool x, y;
    float x_offset, y_offset;

    // Start is called before the first frame update
    void Start()
    {
        // This overrides any renderer assigned in the Inspector; renderer.material gives this
        // renderer its own material instance, so other objects sharing that material do not
        // scroll.
        meshRenderer = GetComponent<MeshRenderer>();
        if(meshRenderer != null)
        {
            mat = meshRenderer.material;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (x)
        {
            x_offset += Time.deltaTime * moveSpeed;
            mat.SetTextureOffset("_MainTex", new Vector2(x_offset, y_offset));
        } 

        if(y)
        {
            y_offset += Time.deltaTime * moveSpeed;
            mat.SetTextureOffset("_MainTex", new Vector2(x_offset, y_offset));
        }

    }


}
