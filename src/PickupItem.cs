using UnityEngine;
using Photon.Pun;

public class PickupItem : MonoBehaviour
{
    public AirDropData_SO airDropData;

    bool pickedUp;

    void OnTriggerEnter(Collider other)
    {
        ItemSelectionManager itemSelectionManager = other.GetComponent<ItemSelectionManager>();

        if (!pickedUp && itemSelectionManager != null && itemSelectionManager.characterNetworkManager.isMine)
        {
            ItemDefiner.ItemTypes itemType = airDropData.GetItemByChance();
            if (itemSelectionManager.CanAddMore(itemType))
            {
                pickedUp = true;
                itemSelectionManager.AddItem(itemType, airDropData.GetGiveAmountByType(itemType));
                GetComponent<PhotonView>().RPC("DestroyMe", RpcTarget.MasterClient);
            }
        }
    }
}
