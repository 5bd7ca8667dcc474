/*
 * Breaks a molotov into fire: the owning client spawns one lit fire sphere at the impact point and
 * six unlit ones in a ring, then removes the bottle over the network, and every client shows hit
 * particles when its copy is destroyed.
 */
using UnityEngine;
using Photon.Pun;
public class MolotoveExploder : MonoBehaviour
{
    public GameObject fireSphereResource;
    public GameObject molotovHitParticles;
    Vector3 UpOffset;

    public void _Explode()
    {
        UpOffset = Vector3.up * .5f;
        if (GetComponent<PhotonView>().IsMine)
        {
            fireMaker();
        }
    }
    void fireMaker()
    {
        int myUID = InfoContainer.MyUID;
        PhotonNetwork.Instantiate(fireSphereResource.name, transform.position + UpOffset, Quaternion.identity, 0, new object[] { true, myUID });

        for (int i = 0; i < 6; i++)
        {
            PhotonNetwork.Instantiate(fireSphereResource.name, transform.position + transform.forward * 3 + UpOffset, Quaternion.identity, 0, new object[] { false, myUID });
            // Turning the bottle 60 degrees after each spawn places the six spheres 3 units out at
            // even steps around a full circle.
            transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + 60, transform.rotation.eulerAngles.z));
        }
        PhotonNetwork.Destroy(gameObject);
    }

    private void OnDestroy()
    {
        Instantiate(molotovHitParticles, transform.position, Quaternion.identity);
    }
}
