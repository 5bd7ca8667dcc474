/*
 * Runs throw input for the owning client: pressing ThrowItem shows the arc and has
 * CharacterNetworkManager draw the cooking item, and releasing plays the throw animation locally
 * and over the network. ThrowItem runs 0.6 seconds after release to spawn the selected item over
 * Photon, and throwing stays locked until throwTimeInterval has passed.
 */
using UnityEngine;
using Photon.Pun;

public class ThrowItemManager : MonoBehaviour
{
    private ItemSelectionManager itemSelectionManager;
    public RenderArc renderArc;
    private CharacterAnimationManager characterAnimationManager;
    private CharacterNetworkManager characterNetworkManager;
    private CookingManager cookingManager;

    [HideInInspector]
    public bool engaged;
    public float throwTimeInterval = 4.0f;
    bool canThrow = true;
         

    void Start()
    {
        itemSelectionManager = GetComponent<ItemSelectionManager>();
        characterAnimationManager = GetComponent<CharacterAnimationManager>();
        characterNetworkManager = GetComponent<CharacterNetworkManager>();
        cookingManager = GetComponent<CookingManager>();

        if(!characterNetworkManager.isMine)
        {
            cookingManager.enabled = false;
        }
    }

    void Update()
    {
        if (characterNetworkManager.isMine)
        {
            GetInput();
        }
    } 

    void GetInput()
    {
        if (canThrow && !characterNetworkManager.isDead && CnControls.CnInputManager.GetButtonDown("ThrowItem"))
        {
            renderArc.ArcEnabled = true;
            engaged = true;
            characterNetworkManager.CallDrawGrenade((int)cookingManager.itemType);
        }

        if (canThrow && engaged && CnControls.CnInputManager.GetButtonUp("ThrowItem"))
        {
            renderArc.ArcEnabled = false;
            characterAnimationManager.AnimateThrow();
            characterNetworkManager.CallThrowAnimationRpc();

            canThrow = false;
            Invoke("ThrowItem", 0.6f);
            // With throwTimeInterval 4, the next throw opens 4 seconds after release, 3.4 seconds
            // after the spawn.
            Invoke("WaitAfterThrow", throwTimeInterval);
        }

        // Death cancels an engaged throw and hides the arc; a later release does not throw because
        // engaged is false.
        if (characterNetworkManager.isDead)
        {
            engaged = false;
            renderArc.ArcEnabled = false;
        }

        if (engaged)
        {
            characterAnimationManager.targetLookRotation = characterAnimationManager.pivot.transform.localEulerAngles.x;
        }
        else
        {
            characterAnimationManager.targetLookRotation = 0;
        }
    }

    public void ThrowItem()
    {
        if (!characterNetworkManager.isDead)
        {
            // The launch velocity matches the arc's start velocity, and the cook time goes along
            // as instantiation data.
            object[] datas = { renderArc.transform.forward * renderArc.initialVelocity, cookingManager.currentTime };
            PhotonNetwork.Instantiate(itemSelectionManager.GetSelectedItemResourceName(), renderArc.transform.position, Quaternion.identity, 0, datas);
        }
        
        engaged = false;
        // The item count is spent even when death skipped the spawn.
        itemSelectionManager.ItemUsedOrDropped();
    }

    void WaitAfterThrow()
    {
        canThrow = true;
    }

}
