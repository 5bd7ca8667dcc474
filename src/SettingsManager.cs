/*
 * Holds the player's settings in a static GameSettings object, loads it from PlayerPrefs as JSON
 * on Start, mirrors it into the UI controls and applies the part that acts at once. UI callbacks
 * each write one field into currentSettings, and nothing is stored until _SaveCurrentSettings
 * serialises the whole object back and applies it again. Start also opens the general page and
 * shows or hides the ads toggle from a flag held in PlayerPrefs, which VersionManager writes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Photon.Pun;

public class SettingsManager : MonoBehaviour
{
    public Slider sensitivitySlider;
    public Slider musicSlider;
    public Slider sfxSlider;
    public Dropdown fpsDropdown;
    public Toggle toggle_DynamicShadows;
    public Toggle toggle_DynamicLights;
    public Toggle toggle_ObjectsReflections;
    public Toggle toggle_EnvironmentReflections;
    public Toggle toggle_ObjectBlobShadows;
    public Toggle toggle_ShowFPS;
    public Toggle toggle_OnlinePlayerCount;
    public Toggle toggle_ShowAds;

    /// <summary>
    /// Static so that other scripts can read it; Start replaces it with fresh defaults before
    /// loading, so only saved values survive into a new instance.
    /// </summary>
    public static GameSettings currentSettings;

    [Space(25)]
    public SettingsPagesHandler settingsPagesHandler;
    [Space(25)]
    public OkWindow okWindow;


    private void Start()
    {
        // Defaults come first so that a missing save still leaves a usable object; loading and
        // applying then happen before the UI is filled from it.
        currentSettings = new GameSettings();
        LoadCurrentSettings();
        SetUIBySettings();
        settingsPagesHandler.SetPage(settingsPagesHandler.GeneralPage);
        UpdateAdsSettingVisibility();
    }

    public void UpdateAdsSettingVisibility()
    {
        // With a default of 1 the toggle stays visible until a stored 0 says otherwise; the
        // toggle's parent is hidden so the whole row disappears.
        if (PlayerPrefs.GetInt("adsSetting", 1) == 0)
        {
            toggle_ShowAds.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            toggle_ShowAds.transform.parent.gameObject.SetActive(true);
        }
    }

    void LoadCurrentSettings()
    {
        string readStr = PlayerPrefs.GetString("settingsStr", "none");
        Debug.Log(readStr);

        // "none" marks an absent save, in which case the defaults from Start stay in place.
        if (readStr != "none")
        {
            // Replaces the whole settings object with the one read from the stored JSON.
            currentSettings = JsonUtility.FromJson<GameSettings>(readStr);
        }

        ApplyApplicableSettings();
    }


    public void _SaveCurrentSettings()
    {
        string writeStr = JsonUtility.ToJson(currentSettings);
        Debug.Log(writeStr);
        PlayerPrefs.SetString("settingsStr", writeStr);

        ApplyApplicableSettings();
    }

    /// <summary>
    /// Only frame rate, camera sensitivity, music volume, player-count visibility and FPS display
    /// are applied here; sfx and the graphics toggles are not. A BgMusicManager and a
    /// MainMenuEvents must be in the scene, and FPSDisplay.instance must be set.
    /// </summary>
    void ApplyApplicableSettings()
    {
        Application.targetFrameRate = currentSettings.TargetFps;
        CameraController.senstivity = currentSettings.sensitivity;
        FindObjectOfType<BgMusicManager>().GetComponent<AudioSource>().volume = currentSettings.music;
        FindObjectOfType<MainMenuEvents>().onlinePlayerCount.gameObject.SetActive(currentSettings.OnlinePlayerCount);
        FPSDisplay.instance.ShowFps(currentSettings.ShowFPS);
    }

    void SetUIBySettings()
    {
        sensitivitySlider.value = currentSettings.sensitivity;
        musicSlider.value = currentSettings.music;
        sfxSlider.value = currentSettings.sfx;
        fpsDropdown.value = currentSettings.fpsIndex;

        toggle_DynamicShadows.isOn = currentSettings.DynamicShadows;
        toggle_DynamicLights.isOn = currentSettings.DynamicLights;
        toggle_ObjectsReflections.isOn = currentSettings.ObjectsReflections;
        toggle_EnvironmentReflections.isOn = currentSettings.EnvironmentReflections;
        toggle_ObjectBlobShadows.isOn = currentSettings.ObjectBlobShadows;
        toggle_ShowFPS.isOn = currentSettings.ShowFPS;
        toggle_OnlinePlayerCount.isOn = currentSettings.OnlinePlayerCount;
        toggle_ShowAds.isOn = currentSettings.ShowAds;
    }

    /// <summary>
    /// Maps the dropdown index to a frame rate: 0 gives 45, 1 gives 48, 2 gives 54 and 3 gives 60;
    /// any other index falls back to index 3 and 60.
    /// </summary>
    public void _OnChange_FpsSetting(int val)
    {
        
        switch (val)
        {
            case 0: currentSettings.fpsIndex = 0; currentSettings.TargetFps = 45; break;
            case 1: currentSettings.fpsIndex = 1; currentSettings.TargetFps = 48; break;
            case 2: currentSettings.fpsIndex = 2; currentSettings.TargetFps = 54; break;
            case 3: currentSettings.fpsIndex = 3; currentSettings.TargetFps = 60; break;
            default: currentSettings.fpsIndex = 3; currentSettings.TargetFps = 60; break;
        }
    }

    public void _OnChange_SensitivitySetting(float val)
    {
        currentSettings.sensitivity = val;
    }

    public void _OnChange_MusicSetting(float val)
    {
        currentSettings.music = val;
    }

    public void _OnChange_SfxSetting(float val)
    {
        currentSettings.sfx = val;
    }

    public void _OnChange_DynamicShadows(bool val)
    {
        currentSettings.DynamicShadows = val;
    }
  

    public void _OnChange_DynamicLights(bool val)
    {
        currentSettings.DynamicLights = val;
    }

    public void _OnChange_ObjectsReflections(bool val)
    {
        currentSettings.ObjectsReflections = val;
    }


    public void _OnChange_EnvironmentReflections(bool val)
    {
        currentSettings.EnvironmentReflections = val;
    }
    

    public void _OnChange_ObjectBlobShadows(bool val)
    {
        currentSettings.ObjectBlobShadows = val;
    }

    public void _OnChange_ShowFPS(bool val)
    {
        currentSettings.ShowFPS = val;
    }

    public void _OnChange_OnlinePlayerCount(bool val)
    {
        currentSettings.OnlinePlayerCount = val;
    }

    /// <summary>
    /// Turning ads off while the Others page is shown opens a confirmation window instead of
    /// storing false. Button 1 hides the window and stores false; button 2 hides it and turns the
    /// toggle back on.
    /// </summary>
    public void _OnChange_ShowAds(bool val)
    {
        Debug.Log(val);
        if (!val && settingsPagesHandler.OthersPage.Page_GO.activeInHierarchy)
        {
            okWindow.ShowWindow();
            okWindow.SetText("Online servers aren't free !\nThe developer has to pay for them. Please support the developer by keeping the ads turned on.");
            okWindow.EnableOtherButtons("No, turn\nthem off :'(", "Sure, I am a cool guy :)");
            okWindow.button_1.onClick.AddListener(() => { okWindow.HideWindow(); });
            okWindow.button_2.onClick.AddListener(() => {okWindow.HideWindow(); });

            okWindow.button_1.onClick.AddListener(() => { TurnOffAds(); });
            okWindow.button_2.onClick.AddListener(() => { KeepAdsSettingOn(); });
            return;
        }
        // Reached when the value is true or the Others page is not active; the value is then
        // stored without a prompt.
        currentSettings.ShowAds = val;
    }

    void TurnOffAds()
    {
        currentSettings.ShowAds = false;
    }

    void KeepAdsSettingOn()
    {
        // Only the toggle is reset, since on this path currentSettings.ShowAds was never set to
        // false.
        toggle_ShowAds.isOn = true; 
    }

    // on main settings buttons (general, graphics, etc)

    public void _OnClick_GeneralPageButton()
    {
        // Each page button passes the matching page to SettingsPagesHandler.SetPage.
        settingsPagesHandler.SetPage(settingsPagesHandler.GeneralPage);
    }

    public void _OnClick_GraphicsPageButton()
    {
        settingsPagesHandler.SetPage(settingsPagesHandler.GraphicsPage);
    }

    public void _OnClick_OthersPageButton()
    {
        settingsPagesHandler.SetPage(settingsPagesHandler.OthersPage);
    }
}
