/*
 * Builds clouds as children of this object: each cloud is an empty object at a random world
 * position, turned about Y to face this object, and filled with copies of the sphere prefab. One
 * sphere sits at the cloud's centre at maxSize, and two chains of spheres run out to its local
 * left and right. Each sphere in a chain is offset from the one before it, sized by the
 * sizeOverDistance curve and dropped downward. Pressing Left Control destroys the existing
 * children and regenerates them with GenerateCloud2; GenerateCloud places clouds on a flat disc
 * instead of on a half sphere.
 */
using UnityEngine;


/// <summary>
/// Shape shared by every cloud: minSpheres and maxSpheres bound the chain length per side, minDrop
/// and maxDrop scale each downward step by the sphere's size, and closeness scales the sideways
/// step.
/// </summary>
[System.Serializable]
public class CloudSettings
{
    public int minSpheres;
    public int maxSpheres;
    public float minDrop;
    public float maxDrop;
    public float forwardRadomness;
    public AnimationCurve sizeOverDistance;
    /// <summary>
    /// Kept between 0 and 1; at 0 every sphere in a chain has no sideways offset from the one
    /// before it.
    /// </summary>
    [Range(0, 1)]
    public float closeness = 1;
    public float maxSize = 1;
}


/// <summary>
/// This script generates clouds under this gameobject.
/// Each cloud is an empty gameobject placed around this gameobject and facing it,
/// filled with instantiated sphere gameobjects spreading to both sides of its center.
/// </summary>


public class CloudGenerator : MonoBehaviour
{
    public CloudSettings cloudSettings;
    public GameObject sphere;
    public int numberOfClouds = 20;
    [Range(0, 10)]
    public float heightFluc;
    public float generationHeight = 20;
    /// <summary>
    /// Clouds are placed within this radius of the world origin and are not offset by this object's
    /// position; only their facing uses this object's position.
    /// </summary>
    public float cloudSphereRadius = 20;
    /// <summary>
    /// Used by GenerateCloud2 to choose the upper half (y &gt;= 0) or the lower half (y &lt;= 0) of
    /// the sphere.
    /// </summary>
    public bool skyGen = true;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftControl)) { ClearCloud();  GenerateCloud2(); }
        
    }

    void ClearCloud()
    {
        foreach(Transform child in transform)
        {
            // Destroy takes effect at the end of the frame, so the old children still exist while
            // GenerateCloud2 adds new ones in the same Update.
            Destroy(child.gameObject);
        }
    }

    void GenerateCloud()
    {
        for (int i = 0; i < numberOfClouds; i++)
        {
            GameObject cloudCluster = new GameObject("cloud");
            cloudCluster.transform.parent = transform;
            Vector2 circle = Random.insideUnitCircle;
            circle *= cloudSphereRadius;
            cloudCluster.transform.position = new Vector3(circle.x, generationHeight + (Random.value * heightFluc), circle.y);
            Vector3 dir = transform.position - cloudCluster.transform.position;
            // With y zeroed, the cloud turns only about the vertical axis and stays upright.
            dir.y = 0;
            Quaternion rot = Quaternion.LookRotation(dir);
            cloudCluster.transform.rotation = rot;


            GameObject originalSphere = Instantiate(sphere);
            originalSphere.transform.parent = cloudCluster.transform;
            originalSphere.transform.localPosition = Vector3.zero;
            originalSphere.transform.localScale = Vector3.one * cloudSettings.maxSize;

            // Runs twice, with dirValue 1 and then -1, building one chain to each side of the
            // centre sphere along the cloud's local X.
            for (int dirValue = 1; dirValue >= -1; dirValue -= 2)
            {
                float minSize = cloudSettings.maxSize / 2;
                Vector3 lastSpherePos = Vector3.zero;

                // The integer Random.Range excludes maxSpheres, and the loop below starts at 1, so
                // each side gets sphereNumber - 1 spheres; for example, minSpheres 3 and
                // maxSpheres 6 give 2 to 4 spheres per side.
                int sphereNumber = Random.Range(cloudSettings.minSpheres, cloudSettings.maxSpheres);

                for (int j = 1; j < sphereNumber; j++)
                {
                    GameObject cloudSphere = Instantiate(sphere);
                    cloudSphere.transform.parent = cloudCluster.transform;

                    // Falls from near 1 toward 0 along the chain; with sphereNumber 4 the values
                    // are 0.75, 0.5 and 0.25, so the curve is read from its high end down.
                    float posNormalized = ((float)sphereNumber - (float)j) / sphereNumber;

                    float size = cloudSettings.sizeOverDistance.Evaluate(posNormalized) * cloudSettings.maxSize;

                    cloudSphere.transform.localScale = Vector3.one * size;

                    // The step is sideways by a value between half of maxSize and half of this
                    // sphere's size, scaled by closeness; downward by a drop factor times the
                    // size; and forward or back by up to forwardRadomness. For example, with
                    // maxSize 2 and size 1.5 the sideways step lies between 1 and 0.75.
                    cloudSphere.transform.localPosition = lastSpherePos + new Vector3(dirValue * Random.Range(minSize, size / 2) * cloudSettings.closeness,
                        -Random.Range(cloudSettings.minDrop, cloudSettings.maxDrop) * size,
                        cloudSettings.forwardRadomness * Random.value * (Random.value > 0.5f ? 1 : -1));

                    // Offsets accumulate, so each chain walks outward from the centre step by
                    // step.
                    lastSpherePos = cloudSphere.transform.localPosition;
                }
            }

        }
    }

    void GenerateCloud2()
    {
        for (int i = 0; i < numberOfClouds; i++)
        {
            GameObject cloudCluster = new GameObject("cloud");

            cloudCluster.transform.parent = transform;

            Vector3 sphere = Vector3.zero; 

            if (skyGen)
            {
                // The seed has y below zero so that the loop runs at least once.
                sphere = -Vector3.one;
                // Resamples until a point with y >= 0 turns up, giving a point on the upper half
                // of a sphere of radius cloudSphereRadius around the world origin.
                while (sphere.y < 0)
                {
                    sphere = Random.onUnitSphere;
                    sphere *= cloudSphereRadius;
                }
            }
            else
            {
                // The mirror case: the seed has y above zero, and sampling repeats until the point
                // lies on the lower half.
                sphere = Vector3.one;
                while (sphere.y > 0)
                {
                    sphere = Random.onUnitSphere;
                    sphere *= cloudSphereRadius;
                }
            }
            cloudCluster.transform.position = sphere;


            Vector3 dir = transform.position - cloudCluster.transform.position;
            dir.y = 0;
            Quaternion rot = Quaternion.LookRotation(dir);
            cloudCluster.transform.rotation = rot;


            // this.sphere names the prefab field here, because the local Vector3 called sphere
            // hides it.
            GameObject originalSphere = Instantiate(this.sphere);
            originalSphere.transform.parent = cloudCluster.transform;
            originalSphere.transform.localPosition = Vector3.zero;
            originalSphere.transform.localScale = Vector3.one * cloudSettings.maxSize;

            for (int dirValue = 1; dirValue >= -1; dirValue -= 2)
            {
                float minSize = cloudSettings.maxSize / 2;
                Vector3 lastSpherePos = Vector3.zero;

                int sphereNumber = Random.Range(cloudSettings.minSpheres, cloudSettings.maxSpheres);

                for (int j = 1; j < sphereNumber; j++)
                {
                    GameObject cloudSphere = Instantiate(this.sphere);
                    cloudSphere.transform.parent = cloudCluster.transform;

                    float posNormalized = ((float)sphereNumber - (float)j) / sphereNumber;

                    float size = cloudSettings.sizeOverDistance.Evaluate(posNormalized) * cloudSettings.maxSize;

                    cloudSphere.transform.localScale = Vector3.one * size;

                    cloudSphere.transform.localPosition = lastSpherePos + new Vector3(dirValue * Random.Range(minSize, size / 2) * cloudSettings.closeness,
                        -Random.Range(cloudSettings.minDrop, cloudSettings.maxDrop) * size,
                        cloudSettings.forwardRadomness * Random.value * (Random.value > 0.5f ? 1 : -1));

                    lastSpherePos = cloudSphere.transform.localPosition;
                }
            }

        }
    }
}
