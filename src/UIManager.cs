/*
 * Drives the in-match HUD: the control and UI panels, the explosion timer fill, the voice chat
 * button sprite, the door action button and the inventory button list. Panels are hidden by
 * scaling them to zero instead of deactivating them. itemSelectionManager and
 * characterNetworkManager are hidden from the inspector and must be set before inventory updates
 * and Update read them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour 
{
    public GameObject ControlsPanel;
    public GameObject UiPanel;
    public GameObject GhostControlsPanel;

    [Space]
    public Image explosionTimeFill;

    [Space]
    public Image voiceChatButtonImg;
    public Sprite[] voiceChatButtonSprites;
    public Button doorActionButton;

    [Space]
    [HideInInspector]
    public ItemSelectionManager itemSelectionManager;
    public ItemProperties_SO itemsData;
    public Transform InventoryUIList;
    public Transform SelectedImage;
    public GameObject inventoryButtonsPrefab;

    [Space]
    public GameObject fireMeterUI;
    public Image fireBarFill;

    [Space]
    public GameObject bleedMeterUI;
    public Image bleedBarFill;

    [HideInInspector]
    public CharacterNetworkManager characterNetworkManager;

    private void Awake()
    {
        // The door action button starts hidden.
        doorActionButton.gameObject.SetActive(false);
    }

    public void ShowExplosionTime(bool show)
    {
        // Toggles the fill's parent, so everything under that parent shows or hides together.
        explosionTimeFill.transform.parent.gameObject.SetActive(show);
    }

    public void SetExplosionTimeFill(float current, float max)
    {
        // The fill counts down: current 2 of max 10 gives 0.8. A max of 0 gives a non-finite fill.
        explosionTimeFill.fillAmount = (max - current) / max;
    }

    public void SetVoiceChatButtonText(int idx)
    {
        // idx indexes the sprite array directly and must be within its length.
        voiceChatButtonImg.sprite = voiceChatButtonSprites[idx];
    }

    public void UpdateInventoryUI(List<InventoryItem> items,int selectedItem)
    {
        foreach (Transform t in InventoryUIList)
        {
            // Destroy is deferred to the end of the frame, so the old buttons stay under
            // InventoryUIList next to the new ones until then.
            Destroy(t.gameObject);
        }
        int ItemIndex = 0;
        foreach (InventoryItem i in items)
        {
            GameObject go = Instantiate(inventoryButtonsPrefab);
            go.transform.SetParent(InventoryUIList, false);
            // Each new button moves to the top, so items show in reverse order, with the last item
            // first.
            go.transform.SetAsFirstSibling();

            InventoryButton button = go.GetComponent<InventoryButton>();
            button.SetButtonImage(i.itemType);
            button.SetAmount(i.amount);
            // ItemIndex matches the item's position in items, so a click reports the list index,
            // not the on-screen position.
            button.SetOnClickListener(ItemIndex, itemSelectionManager);
            // Only the button whose index equals selectedItem shows its highlight; -1 or an
            // out-of-range value highlights none.
            button.selectedImage.SetActive(selectedItem == ItemIndex);

            ItemIndex++;
        }
    }

    private void Update()
    {
        // Panels show only inside a Photon room, after the match has begun and while the local
        // character is alive. Because of the && order, InGameTimeManager and
        // characterNetworkManager are read only once a room exists.
        if (Photon.Pun.PhotonNetwork.CurrentRoom != null && InGameTimeManager.instance.matchHasBegan && !characterNetworkManager.isDead)
        {
            ControlsPanel.transform.localScale = Vector3.one;
            UiPanel.transform.localScale = Vector3.one;
        }
        else
        {
            ControlsPanel.transform.localScale = Vector3.zero;
            UiPanel.transform.localScale = Vector3.zero;
        }

        
    }
}
