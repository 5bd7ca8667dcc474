/*
 * Runs startup setup at three scopes: once per install, guarded by a stored flag; once per
 * process, guarded by a static bool; and on every load. The install step stores a random ID and a
 * random starting look and launches the tutorial. The process step copies the ID and the theme
 * colours into InfoContainer. Start compares the stored version with the running one and shows
 * what's new after an update.
 */
using UnityEngine;

public class FirstLaunchEvents : MonoBehaviour
{
	public Color color_TeamBlue;
	public Color color_TeamRed;
	public Color color_BadRed;
	public Color color_GoodGreen;
	public Color color_NeutralWhite;

	public static bool initialEventsSet;

	private void Awake()
	{
		//one time events
		if (PlayerPrefs.GetInt("FirstLaunch", 0) == 0)
		{
			// The flag is stored before the events run, so they won't run again on later launches
			// even if they stop partway.
			PlayerPrefs.SetInt("FirstLaunch", 1);
			OneTimeEvents();
		}

		// This runs after the first-launch block, so on a fresh install the UID has already been
		// stored when it is read.
		if (!initialEventsSet)
		{
			InitialEvents();
			initialEventsSet = true;
		}

		StartingEvents();
	}

	void Start()
	{
		// pref events
		string thisVersion = PlayerPrefs.GetString("thisVersion", "null");
		// A missing key reads as the literal "null". The version is then only recorded, and
		// nothing new is shown.
		if (thisVersion == "null")
		{
			PlayerPrefs.SetString("thisVersion", Application.version);
		}
		else if (thisVersion != Application.version)
		{
			// if this is the first launch after an update
			GetComponent<VersionManager>().ShowWhatsNew();
			PlayerPrefs.SetString("thisVersion", Application.version);
		}
	}

	void OneTimeEvents()
	{
		SetUniqueId();
		SetFirstAppereance();
		
		// Launch tutorial
		GetComponent<TutorialLauncher>()._LaunchTutorial();
		GetComponent<MainMenuOverlayManager>().TutorialOverlayScreen.StartWithThisScreen();
	}

	void InitialEvents()
	{
		// Reads -1 if no UID was ever stored.
		InfoContainer.MyUID = PlayerPrefs.GetInt("UID", -1);

		InfoContainer.color_TeamBlue = color_TeamBlue;
		InfoContainer.color_TeamRed = color_TeamRed;
		InfoContainer.color_BadRed = color_BadRed;
		InfoContainer.color_GoodGreen = color_GoodGreen;
		InfoContainer.color_NeutralWhite = color_NeutralWhite;
		ZPlayerPrefs.Initialize("PLACEHOLDER_PASSWORD", "PLACEHOLDER_SALT");
	}

	void StartingEvents()
	{
	}

	void SetUniqueId()
	{
		// The integer Random.Range excludes its maximum, so IDs run from 0 to 999999998. Two
		// players can draw the same one.
		PlayerPrefs.SetInt("UID", Random.Range(0, 999999999));
	}

	void WindowsBuildEvent()
	{
		int rando = Random.Range(0, 999999999);

		PlayerPrefs.SetInt("UID", rando);
		PlayerPrefs.SetString("PlayerName", rando.ToString());
	}

	void SetFirstAppereance()
	{
		// Heads are drawn only from 0, 4 and 5, bodies from 0–4 since the maximum is excluded, and
		// colours from the listed set, which skips 4.
		int[] heads = new int[3] {0, 4, 5};
		PlayerPrefs.SetInt("head", heads[Random.Range(0, heads.Length)]);
		PlayerPrefs.SetInt("body", Random.Range(0, 5));
		int[] clothes = new int[6] {0, 1, 2, 3, 5, 6};
		PlayerPrefs.SetInt("color", clothes[Random.Range(0, clothes.Length)]);
	}
}
