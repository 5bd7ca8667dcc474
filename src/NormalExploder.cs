/*
 * Turns an exploding item into its blast prefab on the owning client: Frag, missile and impulse
 * items choose a ground or air explosion by a short downward ray, shield items always spawn the
 * ground prefab, and the item is then destroyed over the network. Other item types spawn nothing
 * but are still destroyed.
 */
using UnityEngine;
using Photon.Pun;

public class NormalExploder : MonoBehaviour
{
    public ItemDefiner.ItemTypes itemType;
    /// <summary>
    /// Prefabs are spawned by name through PhotonNetwork.Instantiate, so their names must match
    /// resources PUN can load.
    /// </summary>
    public GameObject groundExplosionPrefabResource;
    public GameObject airExplosionPrefabResource;
    public LayerMask layerMask;
    public float groundCheckDistance = .1f;
    public float groundExplosionOffset = .09f;

    PhotonView photonView;

    private void Awake()
    {
        photonView = GetComponent<PhotonView>();
    }

    public void _Explode()
    {
        // Only the owner spawns and destroys, so each explosion is created once for all clients.
        if (photonView.IsMine)
        {
            switch (itemType)
            {
                case ItemDefiner.ItemTypes.Frag:
                    // The ray starts 0.01 above the item and reaches groundCheckDistance down (0.1
                    // by default), so only an item resting near ground on layerMask counts as
                    // grounded; the ground blast is then lowered by groundExplosionOffset.
                    if (Physics.Raycast(transform.position + Vector3.up * .01f, Vector3.down, groundCheckDistance, layerMask))
                    {
                        PhotonNetwork.Instantiate(groundExplosionPrefabResource.name, transform.position + Vector3.down * groundExplosionOffset, Quaternion.identity, 0);
                    }
                    else
                    {
                        PhotonNetwork.Instantiate(airExplosionPrefabResource.name, transform.position, Quaternion.identity, 0);
                    }
                    break;
                case ItemDefiner.ItemTypes.missile:
                    if (Physics.Raycast(transform.position + Vector3.up * .01f, Vector3.down, groundCheckDistance, layerMask))
                    {
                        PhotonNetwork.Instantiate(groundExplosionPrefabResource.name, transform.position + Vector3.down * groundExplosionOffset, Quaternion.identity, 0);
                    }
                    else
                    {
                        PhotonNetwork.Instantiate(airExplosionPrefabResource.name, transform.position, Quaternion.identity, 0);
                    }
                    break;

                case ItemDefiner.ItemTypes.impulse:
                    if (Physics.Raycast(transform.position + Vector3.up * .01f, Vector3.down, groundCheckDistance, layerMask))
                    {
                        PhotonNetwork.Instantiate(groundExplosionPrefabResource.name, transform.position + Vector3.down * groundExplosionOffset, Quaternion.identity, 0);
                    }
                    else
                    {
                        PhotonNetwork.Instantiate(airExplosionPrefabResource.name, transform.position, Quaternion.identity, 0);
                    }
                    break;

                case ItemDefiner.ItemTypes.shield:
                    PhotonNetwork.Instantiate(groundExplosionPrefabResource.name, transform.position, Quaternion.identity, 0);
                    break;
            }

            PhotonNetwork.Destroy(gameObject);
        }
    }
}
