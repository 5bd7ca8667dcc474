/*
 * Runs a single-player practice mode in which zombies spawn in phases. When the room holds one
 * player, GameStartedCheck starts the mode at once or asks through okWindow; starting resets the
 * counters and runs the first phase. OnZombieKilled counts kills and moves to the next phase once
 * the count reaches that phase's activation threshold, spawning the extra zombies and setting
 * every zombie's speed. A second player joining ends the mode and kills all zombies.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class ZombieModeManager : MonoBehaviourPunCallbacks
{
    public static ZombieModeManager instance;

    public GameObject zombie_M_Prefab;
    public GameObject zombie_F_Prefab;

    [Space]
    public ZombiePhase_SO zombiePhaseData;

    public OkWindow okWindow;

    [HideInInspector]
    public bool zombieModeEnabled = false;

    /// <summary>
    /// phase indexes zombiePhaseData.zombieModePhases; nextActivationCount is the kill total for
    /// the next phase, or -1 after the last, which the kill count never reaches.
    /// </summary>
    private int phase = 0;
    private int zombiesKilled = 0;
    private int nextActivationCount = 0;

    public List<GameObject> allZombies;

    /// <summary>
    /// When set, the mode starts without asking.
    /// </summary>
    public static bool ZombiePracticeMode = false;

    private void Awake()
    {
        instance = this;
    }

    public void GameStartedCheck()
    {
        if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {
            AskForZombieMode();
        }
    }

    private void AskForZombieMode()
    {
        if (ZombiePracticeMode)
        {
            StartZombieMode();
        }
        else
        {
            okWindow.ShowWindow();
            okWindow.SetText("There are no other players in the game right now. Would you like to practice with zombies till someone joins ? (Your deaths won't be counted)");
            okWindow.button_1.onClick.AddListener(() => _No_Button());
            okWindow.button_2.onClick.AddListener(() => _Yes_Button());
            okWindow.EnableOtherButtons("NO", "YES");
        }
    }

    public void _No_Button()
    {
        okWindow.gameObject.SetActive(false);
    }

    public void _Yes_Button()
    {
        okWindow.gameObject.SetActive(false);
        StartZombieMode();
    }

    private void StartZombieMode()
    {
        // Checked again at start, so the mode won't start once a second player has joined.
        if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {
            Debug.Log("Zombie mode started !");

            ResetZombieMode();

            zombieModeEnabled = true;

            PhaseEvents();
        }
    }

    private void EndZombieMode()
    {
        Debug.Log("Zombie mode Ended !");
        zombieModeEnabled = false;

        KillAllZombies();
    }

    private void ResetZombieMode()
    {
        phase = 0;
        zombiesKilled = 0;
    }

    private void KillAllZombies()
    {
        ZombieRagdoll[] allZombieScripts = FindObjectsOfType<ZombieRagdoll>();
        foreach (ZombieRagdoll z in allZombieScripts)
        {
            z.KillZombie(z.mainRigidBody.velocity);
        }

        // The list is cleared after the kills, so later speed updates reach only zombies spawned
        // afterwards.
        allZombies = new List<GameObject>();
    }

    public void OnZombieKilled()
    {
        zombiesKilled++;

        CheckForPhase();
    }

    private void CheckForPhase()
    {
        // Only an exact match advances, so a single kill moves at most one phase.
        if (zombiesKilled == nextActivationCount)
        {
            if (phase < zombiePhaseData.zombieModePhases.Count)
            {
                phase++;
                PhaseEvents();
            }
        }
    }

    private void PhaseEvents()
    {
        NotificationManager.instance.SetNotification("Zombies : Phase " + (phase + 1).ToString(), InfoContainer.color_TeamBlue, 5f);

        if(phase != (zombiePhaseData.zombieModePhases.Count - 1))
        {
            nextActivationCount = zombiePhaseData.zombieModePhases[phase + 1].activationKillCount;
        }
        else
        {
            nextActivationCount = -1;
        }

        int zombiesNeedToSpawn = zombiePhaseData.zombieModePhases[phase].count;
        // Phase counts are totals, so only the difference is spawned: 3 in phase 0 and 5 in phase
        // 1 add 2.
        int zombiesToSpawn = zombiesNeedToSpawn - (phase == 0 ? 0 : zombiePhaseData.zombieModePhases[phase - 1].count);
        for (int i = 0; i < zombiesToSpawn; i++)
        {
            // New zombies are placed at y = -4000 and put straight through KillZombie with zero
            // velocity.
            GameObject z = Instantiate((Random.value < 0.5f) ? zombie_M_Prefab : zombie_F_Prefab, new Vector3(0, -4000f, 0), Quaternion.identity);
            z.transform.GetChild(0).GetComponent<ZombieRagdoll>().KillZombie(Vector3.zero);
            allZombies.Add(z);
        }

        foreach (GameObject z in allZombies)
        {
            // Every tracked zombie, old and new, takes this phase's maxSpeed.
            z.GetComponent<ZombieController>().moveSpeed = zombiePhaseData.zombieModePhases[phase].maxSpeed;
        }
    }

    public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {
        // Any join that leaves more than one player ends the mode.
        if (PhotonNetwork.CurrentRoom.PlayerCount != 1)
        {
            EndZombieMode();
        }
    }

}
