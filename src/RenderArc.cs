/*
 * Draws a predicted throw path with a LineRenderer each frame while ArcEnabled is set. The
 * object's pitch follows the main camera minus cameraAngleOffset, and the path starts at its
 * position with velocity forward times initialVelocity. Each step moves the point by velocity
 * times timeResolution and adds gravity. Every raycastSkip steps a ray checks the stretch ahead; a
 * hit ends the line at the hit point and shows one reused target marker there. When disabled, the
 * line and marker are hidden.
 */
using UnityEngine;

public class RenderArc : MonoBehaviour
{
    // -------------------------------------- PUBLIC VARIABLES --------------------------------------

    [HideInInspector]
    public bool ArcEnabled;
    public float initialVelocity = 10.0f;
    public float maxTime = 10.0f;
    [HideInInspector]
    public float cameraAngleOffset = 20.0f;
    public float arcAngleOffset = 20.0f;
    public float missileAngleOffset = 10;
    [Range(0.01f, 1.0f)]
    public float timeResolution = 0.02f;

    [Range(1,50)]
    public int raycastSkip = 1;                         // Skip Frames from shooting Ray, Should Be dependent on Time Resolution 
    public LayerMask layerMask;
    public bool useGravity = true;

    public GameObject targetPrefab;

    // -------------------------------------- PRIVATE VARIABLES -------------------------------------
    private LineRenderer lineRenderer;
    private GameObject targetObjectInstance;
    private Transform camTransform;
    private int skipIdx = 1;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        camTransform = Camera.main.transform;
        // The hidden camera offset is replaced by arcAngleOffset here.
        cameraAngleOffset = arcAngleOffset;
    }

    void Update()
    {
        if (ArcEnabled)
        {
            // Draw the Arc
            lineRenderer.enabled = true;
            this.transform.localRotation = Quaternion.Euler(camTransform.rotation.eulerAngles.x - (cameraAngleOffset), this.transform.localRotation.eulerAngles.y, this.transform.localRotation.eulerAngles.z);
            
            Vector3 vel = transform.forward * initialVelocity;
            
            // One vertex per time step: maxTime 10 and timeResolution 0.02 give 500 points.
            lineRenderer.SetVertexCount((int)(maxTime / timeResolution));
            
            int i = 0;
            Vector3 pos = transform.position;
            for (float time = 0.0f; time < maxTime; time += timeResolution)
            {
                // Summing float time steps can allow one more loop than the integer vertex count;
                // this stops Update before writing past the last vertex.
                if (i >= lineRenderer.positionCount) return;

                lineRenderer.SetPosition(i, pos);

                // skipIdx is a field, so the skip count carries over between frames.
                if (skipIdx == raycastSkip)
                {
                    skipIdx = 1;

                    // RayCast To Detect Collision while Drawing
                    RaycastHit hit;
                    // The ray spans the distance of all skipped steps: speed 10, resolution 0.02
                    // and skip 1 give 0.2 units.
                    float magnitude = vel.magnitude * timeResolution * raycastSkip;
                    if (Physics.Raycast(pos, vel, out hit, magnitude, layerMask))
                    {
                        // Keeps points 0 to i and adds the hit point as the last vertex.
                        lineRenderer.SetVertexCount(i + 2);
                        lineRenderer.SetPosition(i + 1, hit.point);

                        // Draw Target where coliison occured
                        if (targetPrefab != null)
                        {
                            if (targetObjectInstance != null)
                            {
                                targetObjectInstance.SetActive(true);
                                targetObjectInstance.transform.position = hit.point;
                            }
                            else
                            {
                                // The marker is created only once, then moved and toggled on later
                                // frames.
                                targetObjectInstance = Instantiate(targetPrefab, hit.point, Quaternion.identity);
                            }
                        }

                        // Break
                        break;
                    }
                    else
                    {
                        if (targetObjectInstance != null)
                        {
                            targetObjectInstance.SetActive(false);
                        }
                    }
                }
                else { 
                    skipIdx++;
                }

                pos += vel * timeResolution;

                if (useGravity)
                {
                    vel += Physics.gravity * timeResolution;
                }

                i++;
            }
        }
        else
        {
            // Hide every thing
            lineRenderer.enabled = false;
            if (targetObjectInstance != null)
            {
                targetObjectInstance.SetActive(false);
            }
        }

    }
}
