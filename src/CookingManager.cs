using UnityEngine;
using UnityEngine.UI;

public class CookingManager : MonoBehaviour
{
    //components-----------------------
    private float cookingTime;
    private bool cookable;
    [HideInInspector]
    public ItemDefiner.ItemTypes itemType;

    public float currentTime;

    public Transform weaponModelContainerRight;
    public Transform weaponModelContainerLeft;

    //---------------------
    public RenderArc renderArc;

    //------------------------
    ThrowItemManager throwItemManager;
    ItemSelectionManager itemSelectionManager;
    UIManager uIManager;

    void Awake()
    {
        uIManager = FindObjectOfType<UIManager>();
    }
    void Start()
    {
        throwItemManager = GetComponent<ThrowItemManager>();
        itemSelectionManager = GetComponent<ItemSelectionManager>();
        currentTime = cookingTime;
    }

    public void UpdateCookingInfo()
    {
        var data = itemSelectionManager.itemsData.GetItemProperties(itemSelectionManager.InventoryList[itemSelectionManager.selectedIndex].itemType);

        cookable = data.cookable;
        cookingTime = data.cookingTime;
        itemType = data.itemType;

        renderArc.useGravity = !data.noGravity;
        if (data.noGravity)
        {
            renderArc.cameraAngleOffset = renderArc.missileAngleOffset;
        }
        else
        {
            renderArc.cameraAngleOffset = renderArc.arcAngleOffset;
        }
    }

    void Update()
    {
        if (throwItemManager.engaged)
        {
            if (!cookable)
                return;

            currentTime -= Time.deltaTime;

            ShowUI();
            UpdateUI();
            if (currentTime <= 0 && currentTime > -9999f)
            {
                ExplodeInHand();
            }
        }

        else
        {
            HideUI();
            currentTime = cookingTime;
        }
    }

    void ShowUI()
    {
        uIManager.ShowExplosionTime(true);
    }
    void UpdateUI()
    {
        uIManager.SetExplosionTimeFill(currentTime, cookingTime);
    }
    void HideUI()
    {
        uIManager.ShowExplosionTime(false);
    }

    void ExplodeInHand()
    {
        Debug.Log("exploded in hand");

        throwItemManager.ThrowItem();   // uses the item up
        currentTime = -9999f;
        throwItemManager.CancelInvoke("ThrowItem");   // released just before: no second throw
    }
}
