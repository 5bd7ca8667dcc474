/*
 * Lets the player move and resize on-screen control buttons, and saves the result as JSON in
 * PlayerPrefs under controlsLayout. Awake loads any saved layout and applies it to named children
 * of mainHolderObject. A MapperButton that is released becomes the selected button, and each
 * selection or resize records its position and scale in the layout list by name. Done serialises
 * the whole list and returns to the settings screen, while Reset deletes the saved key and asks
 * the menu to refresh.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved entry for one button, matched to scene objects by GameObject name.
/// </summary>
[System.Serializable]
public class ButtonLayoutProperties
{
    public string name;
    public Vector2 position;
    public Vector3 scale;
}

/// <summary>
/// Wrapper object so that JsonUtility, which cannot serialise a bare list at the top level, can
/// write the list.
/// </summary>
[System.Serializable]
public class ButtonLayoutListHolder
{
    public List<ButtonLayoutProperties> buttonLayoutList;
}

public class ControlsMapper : MonoBehaviour
{
    public static ControlsMapper instance;

    /// <summary>
    /// Set by SetSelectedMapperButton; the plus and minus buttons act on it, so a button must be
    /// selected first.
    /// </summary>
    MapperButton selectedMapperButton;

    public Transform mainHolderObject;

    public ButtonLayoutListHolder buttonLayoutListHolder;

    void Awake()
    {
        instance = this;

        buttonLayoutListHolder = new ButtonLayoutListHolder();

        LoadButtonLayout();

    }

    public void _MinusButton()
    {
        // Only the x scale is checked because every change scales all axes equally; each press
        // shrinks the button by 0.1, e.g. from 1.0 to 0.9.
        if(selectedMapperButton.transform.localScale.x > 0.2f)
        {
            selectedMapperButton.transform.localScale -= 0.1f * Vector3.one;
        }

        UpdateProperties();
    }

    public void _PlusButton()
    {
        // Grows the button by 0.1 per press while its x scale is below 2.
        if(selectedMapperButton.transform.localScale.x < 2)
        {
            selectedMapperButton.transform.localScale += 0.1f * Vector3.one;
        }

        UpdateProperties();
    }

    public void _ResetButton()
    {
        PlayerPrefs.DeleteKey("controlsLayout");
        GetComponent<MainMenuEvents>().Refresh();
    }

    public void _DoneButton()
    {
        string layoutJson = JsonUtility.ToJson(buttonLayoutListHolder);

        Debug.Log("controlsLayout : " + layoutJson);

        PlayerPrefs.SetString("controlsLayout", layoutJson);

        GetComponent<ScreensHandler>().SetScreen(GetComponent<ScreensHandler>().SettingsScreen);
    }

    public void SetSelectedMapperButton(MapperButton mapperButton)
    {
        selectedMapperButton = mapperButton;
        UpdateProperties();
    }

    void LoadButtonLayout()
    {
        // The literal "null" marks that no layout is saved; in that case the list starts empty and
        // UpdateProperties fills it.
        string buttonLayout = PlayerPrefs.GetString("controlsLayout", "null");
        if (buttonLayout == "null")
        {
            buttonLayoutListHolder.buttonLayoutList = new List<ButtonLayoutProperties>();
            return;
        }

        Debug.Log(buttonLayout);

        // Replaces the holder created in Awake with the parsed one.
        buttonLayoutListHolder = JsonUtility.FromJson<ButtonLayoutListHolder>(buttonLayout);

        SetAccordingToLayout();

    }

    void SetAccordingToLayout()
    {
        foreach(var v in buttonLayoutListHolder.buttonLayoutList)
        {
            Debug.Log(v.name);
            // Searches every descendant, including the holder itself, and uses the first name
            // match.
            foreach (var item in mainHolderObject.GetComponentsInChildren<Transform>())
            {
                if(item.name == v.name)
                {
                    item.GetComponent<RectTransform>().anchoredPosition = v.position;
                    item.localScale = v.scale;
                    break;
                }
            }
        }
    }


    void UpdateProperties()
    {
        // Entries are keyed by name: the first call for a button appends an entry, and later calls
        // overwrite its position and scale.
        int bID = buttonLayoutListHolder.buttonLayoutList.FindIndex(x => x.name == selectedMapperButton.name);

        if(bID == -1)
        {
            ButtonLayoutProperties info = new ButtonLayoutProperties();

            info.name = selectedMapperButton.name;
            info.position = selectedMapperButton.GetComponent<RectTransform>().anchoredPosition;
            info.scale = selectedMapperButton.transform.localScale;

            buttonLayoutListHolder.buttonLayoutList.Add(info);

        }
        else
        {
            buttonLayoutListHolder.buttonLayoutList[bID].position = selectedMapperButton.GetComponent<RectTransform>().anchoredPosition;
            buttonLayoutListHolder.buttonLayoutList[bID].scale = selectedMapperButton.transform.localScale;
        }

    }



}
