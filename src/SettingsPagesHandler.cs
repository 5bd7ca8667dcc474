/*
 * Switches settings pages. Every child of the pages holder is hidden and every child of the
 * buttons holder gets the passive sprite, then the chosen page is shown and its button gets the
 * active sprite.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SettingsPage
{
    public GameObject Page_GO;
    public Image ButtonImage;
}

/// <summary>
/// A serializable plain class rather than a component, so it is set up as a field of another
/// script.
/// </summary>
[System.Serializable]
public class SettingsPagesHandler
{
    public Transform settingsPagesHolder;
    public Transform PageButtonsHolder;

    [Space]
    public Sprite activeSprite;
    public Sprite passiveSprite;

    [Space]
    public SettingsPage GeneralPage;
    public SettingsPage GraphicsPage;
    public SettingsPage OthersPage;

    public void SetPage(SettingsPage Page)
    {
        // Disable all pages
        foreach(Transform t in settingsPagesHolder)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in PageButtonsHolder)
        {
            t.GetComponent<Image>().sprite = passiveSprite;
        }

        Page.Page_GO.SetActive(true);
        Page.ButtonImage.sprite = activeSprite;
    }
}
