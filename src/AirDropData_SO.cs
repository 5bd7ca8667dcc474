/*
 * Asset holding the airdrop and pickup prefabs, the drop modes and a weighted table of item types.
 * It picks an item type by weight and looks up how many of a type a drop gives.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AirdropMode
{
    public string modeName;
    public float frequency;
    public bool startWithDrop;
    public int numberOfPickups;
}

[System.Serializable]
public class ItemsInDrops
{
    public ItemDefiner.ItemTypes itemType;
    public int spawnChances;
    public int giveAmount = 3;
}

[CreateAssetMenu(fileName = "AirDropData", menuName = "AirDrop_scriptableObject", order = 1)]
public class AirDropData_SO : ScriptableObject
{
    public GameObject AirDropResource;
    public GameObject PickupItemResource;
    public List<AirdropMode> airDropModes;
    public List<ItemsInDrops> itemsInDrops;

    /// <summary>
    /// Weighted pick using each entry's spawnChances. Example: chances 50, 30 and 20 give a total
    /// of 100; a roll of 65 passes the first entry (running total 50) and stops at the second
    /// (running total 80).
    /// </summary>
    public ItemDefiner.ItemTypes GetItemByChance()
    {
        int TotalHundred = 0;
        foreach(ItemsInDrops i in itemsInDrops)
        {
            TotalHundred += i.spawnChances;
        }

        // The integer Random.Range excludes the max, so the roll lies in 0..total-1 and lands
        // inside exactly one entry's span.
        int rand = Random.Range(0, TotalHundred);
        int added = 0;
        foreach(ItemsInDrops i in itemsInDrops)
        {
            added += i.spawnChances;
            if(rand < added)
            {
                return i.itemType;
            }
        }

        // Reached only when no span matched, as when every chance is zero and Random.Range(0, 0)
        // returns 0. An empty list throws here.
        return itemsInDrops[0].itemType;
    }

    public int GetGiveAmountByType(ItemDefiner.ItemTypes itemType)
    {
        // Takes the first entry for the type; with no entry, Find returns null and reading
        // giveAmount throws.
        return itemsInDrops.Find(x => x.itemType == itemType).giveAmount;
    }
}
