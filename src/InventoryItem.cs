using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public ItemDefiner.ItemTypes itemType;
    public int amount;
}
