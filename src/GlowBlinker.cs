/*
 * Toggles a glow object faster and faster as an item's fuse runs down, taking the fuse from
 * ItemExplosionTimer when present or from the item type's cookingTime otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlowBlinker : MonoBehaviour
{
    public ItemProperties_SO itemsData;
    public ItemDefiner.ItemTypes itemType;
    public GameObject glowPs;

    public AudioSource timerSound;
    public AudioClip timerClip;

    ItemExplosionTimer itemExplosionTimer;
    float timeLeft = 999;

    private void Start()
    {
        itemExplosionTimer = GetComponent<ItemExplosionTimer>();

        ItemPropertiesDefiner properties = itemsData.GetItemProperties(itemType);
        if(itemExplosionTimer == null)
        {
            timeLeft = properties.cookingTime;
        }
        else
        {
            timeLeft = itemExplosionTimer._timeLeft;
        }
        StartCoroutine(TimerBlink());
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
    }

    IEnumerator TimerBlink()
    {
        // Each wait is a tenth of the time left: with 5 seconds left the first toggle comes after
        // 0.5 s, the next after 0.45 s, until timeLeft drops to zero.
        yield return new WaitForSeconds(timeLeft / 10);
        glowPs.SetActive(!glowPs.activeSelf);
        if (timeLeft > 0)
        {
            StartCoroutine(TimerBlink());
        }
    }
}
