/*
 * On Awake the code quits unless the app identifier matches one of two expected values, then
 * downloads a text file and reads version data from it line by line. Once Photon is connected and
 * ready, it compares the latest version with Application.version. If the latest version is newer,
 * it shows an update prompt that blocks play after the expiry date or counts down the remaining
 * days. It also stores an ads flag for SettingsManager and warns once when the online player count
 * goes above 80 percent of maxCCU.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System;
using Photon.Pun;


public class VersionManager : MonoBehaviour
{
    [TextArea] public string whatsNewInfo;

    private const string url = "https://onedrive.live.com/download?cid=YOUR_CID&resid=YOUR_RESID&authkey=YOUR_AUTHKEY";

    private string updateURL;
    private string latestAppVersion;
    private string expirationDate;

    public static VersionManager instance;

    public OkWindow okWindow;
    public WhatsNewWindow whatsNewWindow;

    public static bool ShowedServerProblems;
    /// <summary>
    /// A capacity read from the file; the warning threshold is 80 percent of it.
    /// </summary>
    public static int maxCCU;

    void Awake()
    {
        instance = this;
        CheckForReUpload();
        CheckGameVersion();
        
    }

    void CheckForReUpload()
    {
        Debug.Log(Application.identifier);
        if (Application.identifier == "com.ALTAFEN.noguns" || Application.identifier == "com.VALLETEC.NO_GUNS")
        {
            
        }
        else Application.Quit();
    }

    public void CheckGameVersion()
    {
        StartCoroutine(GetTextFromWWW());
    }

    IEnumerator GetTextFromWWW()
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            FailedToGetFile();
        }
        else if (www.text == string.Empty || www.text[0] != 'v')
        {
            FailedToGetFile();
        }
        else
        {
            string[] str = DivideStringToLines(www.text);
            latestAppVersion = str[1];
            expirationDate = str[2];
            updateURL = str[3];
            maxCCU = int.Parse(str[4]);
            PlayerPrefs.SetInt("adsSetting", int.Parse(str[5]));
            if (FindObjectOfType<SettingsManager>() != null) FindObjectOfType<SettingsManager>().UpdateAdsSettingVisibility();

            while (!PhotonNetwork.IsConnectedAndReady) yield return new WaitForSeconds(0.1f); 

            GotFileSucessfully();
        }
     
    }

    void FailedToGetFile()
    {
        okWindow.ShowWindow();
        okWindow.SetText("Failed to verify the game version, please check your internet connection !");
        okWindow.okButton.onClick.AddListener(()=> { FindObjectOfType<MainMenuEvents>().Refresh(); });
    }

    void GotFileSucessfully()
    {
        Debug.Log("Got File !");
        // System.Version needs two to four dot-separated numbers, such as 1.2.3; a compare value
        // above 0 means the downloaded version is newer.
        Version clientVersion = new Version(Application.version);
        Version latestVersion = new Version(latestAppVersion);
        int compare = latestVersion.CompareTo(clientVersion);

        if (compare > 0)
        {
            if (IsVersionExpired())
            {
                okWindow.ShowWindow();
                okWindow.SetText("Sorry, but this is an old version of this game. Please update your game to play !");
                okWindow.EnableOtherButtons("Exit", "Update");
                // Button 1 both quits and refreshes the menu; where Quit has no effect, as in the
                // editor, the refresh still runs.
                okWindow.button_1.onClick.AddListener(()=> { Application.Quit(); });
                okWindow.button_1.onClick.AddListener(() => { FindObjectOfType<MainMenuEvents>().Refresh(); });
                okWindow.button_2.onClick.AddListener(() => { GoToUpdateURL(); });
                okWindow.button_2.onClick.AddListener(() => { FindObjectOfType<MainMenuEvents>().Refresh(); });
            }
            else
            {
                DateTime time = Convert.ToDateTime(expirationDate);
                // TimeSpan.Days counts whole days and truncates, so 2.9 days left shows as 2.
                float remainingTime = (time - DateTime.Now).Days;
                okWindow.ShowWindow();
                okWindow.SetText("A new version of this game is available on Google Play. If you don't update the game you will see fewer players online those who are using the same version. This version will expire in " + remainingTime + " days !");
                okWindow.EnableOtherButtons("Cancel", "Update");
                okWindow.button_2.onClick.AddListener(() => { GoToUpdateURL(); });
                okWindow.button_2.onClick.AddListener(() => { FindObjectOfType<MainMenuEvents>().Refresh(); });
            }
        }

        if (!ShowedServerProblems && PhotonNetwork.CountOfPlayers > maxCCU * 0.8f)
        {
            ShowedServerProblems = true;
            FindObjectOfType<MainMenuEvents>().ShowServerProblems();
        }
    }

    void GoToUpdateURL()
    {
        Application.OpenURL(updateURL);
    }

    bool IsVersionExpired()
    {
        // Convert.ToDateTime parses with the current culture's date format.
        DateTime time = Convert.ToDateTime(expirationDate);

        if (DateTime.Now > time)
        {
            return true;
        }
        else return false;
    }

    string[] DivideStringToLines(string str)
    {
        // Splitting on every line-ending style makes files with Windows, old Mac or Unix endings
        // give the same lines.
        string[] lines = str.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

        return lines;
    }

    public void ShowWhatsNew()
    {
        // Calls the window's ShowWindow by name after two seconds.
        whatsNewWindow.Invoke("ShowWindow", 2f);
    }

}
