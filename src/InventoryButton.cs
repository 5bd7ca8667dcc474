/*
 * One inventory slot button. It shows an item's icon and count, and when clicked it passes its
 * slot index to an ItemSelectionManager.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class InventoryButton : MonoBehaviour
{
    public ItemProperties_SO itemsData;
    public Image ItemIcon;
    public Text amount;
    public GameObject selectedImage;

    int Index;
    Button button;

    private void Awake()
    {
        button = GetComponent<Button>();
    }

    public void SetButtonImage(ItemDefiner.ItemTypes itemType)
    {
        // An item type missing from itemsData gives index -1, and the indexer on the next line
        // then throws.
        int indx = itemsData.itemPropertiesDefiner.FindIndex(x => x.itemType == itemType);
        ItemIcon.sprite = itemsData.itemPropertiesDefiner[indx].ItemIcon;
    }

    public void SetAmount(int value)
    {
        // A value of -1 means no count is shown, so the text is left blank.
        if (value != -1)
        {
            amount.text = value.ToString();
        }
        else
        {
            amount.text = string.Empty;
        }
    }

    public void SetOnClickListener(int idx, ItemSelectionManager itemSelectionManager)
    {
        // The listener reads the Index field when clicked, so a later call with a new idx also
        // changes what the existing listener sends.
        Index = idx;
        // Clearing first keeps a reused button from calling _SelectItem more than once per click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()=>
        {
            itemSelectionManager._SelectItem(Index);
        });
    }
}
