/*
 * Keeps the local player's inventory as a list of item type and amount pairs plus a selected
 * index, and pushes each change made through its public methods to the UIManager and the
 * CookingManager via UpdateUI. Only the owning client's copy runs: Start finds the UIManager,
 * registers itself there and seeds the list with the frag entry, while other copies disable
 * themselves. Items arrive through AddItem, selection changes through _SelectItem, and consumption
 * goes through ItemUsedOrDropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSelectionManager : MonoBehaviour
{
    public ItemProperties_SO itemsData;             // Assigned Asset, Contain Data About All Items & On Hand Scriptable Objects
    public List<InventoryItem> InventoryList;       // Item type and amount, index 0 is always the grenade
    [HideInInspector]
    public int selectedIndex;                       // Index, about what item is selected
    [HideInInspector]
    public UIManager uIManager;
    private CookingManager cookingManager;
    [HideInInspector]
    public CharacterNetworkManager characterNetworkManager;

    private void Awake()
    {
        cookingManager              = GetComponent<CookingManager>();
        characterNetworkManager     = GetComponent<CharacterNetworkManager>();
    }

    void Start()
    {
        if (GetComponent<CharacterNetworkManager>().isMine)
        {
            uIManager = FindObjectOfType<UIManager>();
            uIManager.itemSelectionManager = this;

            InitializeList();
        }
        else
            this.enabled = false;
    }

    public void ItemUsedOrDropped()
    {
        // Using the frag at index 0 changes nothing, so its count stays at -1 and the UI is not
        // refreshed.
        if (selectedIndex == 0)
            return;

        InventoryList[selectedIndex].amount--;

        if (InventoryList[selectedIndex].amount == 0)
        {
            // Removing the entry shifts later items down by one, so the selection goes back to the
            // frag at 0 instead of pointing at another item or past the end.
            InventoryList.Remove(InventoryList[selectedIndex]);
            _SelectItem(0);
        }

        UpdateUI();
    }

    private void UpdateUI()
    {
        uIManager.UpdateInventoryUI(InventoryList, selectedIndex);
        cookingManager.UpdateCookingInfo();
    }

    private void InitializeList()
    {
        InventoryList = new List<InventoryItem>();
        // The frag stays at index 0 because later items are appended and ItemUsedOrDropped never
        // removes index 0.
        InventoryItem grenade = new InventoryItem { itemType = ItemDefiner.ItemTypes.Frag, amount = -1 };
        selectedIndex = 0;
        InventoryList.Add(grenade);
        UpdateUI();
    }

    public void AddItem(ItemDefiner.ItemTypes itemType, int giveAmount = 1)
    {
        int index = InventoryList.FindIndex(x => x.itemType == itemType);

        if(index==-1)
            AddNewItem(itemType, giveAmount);
        else
        {
            // Existing stacks are capped at the item's max capacity: with a cap of 3, holding 2
            // and receiving 2 leaves 3.
            InventoryList[index].amount += giveAmount;
            if (InventoryList[index].amount > itemsData.GetMaxCapacity(itemType))
                InventoryList[index].amount = itemsData.GetMaxCapacity(itemType);
        }

        UpdateUI();
    }

    private void AddNewItem(ItemDefiner.ItemTypes itemType, int giveAmount)
    {
        InventoryItem item = new InventoryItem { itemType = itemType, amount = giveAmount };
        InventoryList.Add(item);
    }

    public void _SelectItem(int index)
    {
        selectedIndex = index;
        UpdateUI();
    }

    public string GetSelectedItemResourceName()
    {
        // Finds the properties entry for the selected item's type and returns its resource name,
        // which ThrowItemManager passes to PhotonNetwork.Instantiate.
        int indx = itemsData.itemPropertiesDefiner.FindIndex(x => x.itemType == InventoryList[selectedIndex].itemType);

        return itemsData.itemPropertiesDefiner[indx].itemResource.name;
    }

    public bool CanAddMore(ItemDefiner.ItemTypes incommingItem)
    {
        // True when the type is not held yet or its stack is below max capacity; a full stack
        // refuses more.
        int indx = InventoryList.FindIndex(x => x.itemType == incommingItem);

        if (indx == -1 || InventoryList[indx].amount < itemsData.GetMaxCapacity(incommingItem))
            return true;

        return false;
    }
}
