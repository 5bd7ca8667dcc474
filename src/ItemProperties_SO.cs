/*
 * Asset table of per-item-type settings (icon, texture, prefabs, cooking, gravity, capacity), with
 * lookups by item type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemPropertiesDefiner
{
    public ItemDefiner.ItemTypes itemType;
    public Sprite ItemIcon;
    public Texture itemTexture;
    public GameObject itemResource;
    public bool cookable;
    public bool noGravity;
    public float cookingTime;
    public GameObject itemModel;
    public int maxCapacity;
}

[CreateAssetMenuAttribute(fileName = "ItemsData", menuName = "ItemsData_scriptableObject", order = 1)]
public class ItemProperties_SO : ScriptableObject
{
    public List<ItemPropertiesDefiner> itemPropertiesDefiner;

    /// <summary>
    /// Both lookups use FindIndex. An unlisted type yields -1 and the list indexer throws
    /// ArgumentOutOfRangeException instead of returning null. When a type is listed twice, the
    /// first entry wins.
    /// </summary>
    public ItemPropertiesDefiner GetItemProperties(ItemDefiner.ItemTypes itemType)
    {
        return itemPropertiesDefiner[itemPropertiesDefiner.FindIndex(x => x.itemType == itemType)];
    }

    public int GetMaxCapacity(ItemDefiner.ItemTypes itemType)
    {
        return itemPropertiesDefiner[itemPropertiesDefiner.FindIndex(x => x.itemType == itemType)].maxCapacity;
    }
}
