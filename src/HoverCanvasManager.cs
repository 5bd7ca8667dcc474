using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class HoverCanvasManager : MonoBehaviour
{
    //components-------------
    public PhotonView photonView;
    public CharacterNetworkManager characterNetworkManager;

    [Space]
    public GameObject Holder;
    public Text playerNameText;
    public GameObject speakerImage;

    void Start()
    {
        playerNameText.text = photonView.Owner.NickName;
    }

    void Update()
    {
        Holder.SetActive(!characterNetworkManager.isDead);
    }
}
