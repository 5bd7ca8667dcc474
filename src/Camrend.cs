/*
 * Keeps the camera's far clip plane at 50000 every frame; pressing R renders one frame manually
 * with it set to 20.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Camrend : MonoBehaviour
{
    public Camera cam;

    // Update is called once per frame
    void Update()
    {
        cam.farClipPlane = 50000;
        if (Input.GetKeyDown(KeyCode.R))
        {
            cam.farClipPlane = 20;
            cam.Render();
        }
    }
}
