using UnityEngine;

public class ScreenPlane : MonoBehaviour
{
    Camera cam;
    public float distFromCam = 10;
    public float offsetScale = 1;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        float dist = cam.nearClipPlane + distFromCam;

        transform.position = cam.transform.position + cam.transform.forward * dist;
        transform.LookAt(cam.transform);
        transform.Rotate(90, 0, 0);

        float h = Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f) * dist * 2;
        transform.localScale = new Vector3(h * cam.aspect / 10, 1, h / 10) * offsetScale;

    }
}
