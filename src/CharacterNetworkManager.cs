#pragma warning disable 649
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Pun.UtilityScripts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CharacterNetworkManager : MonoBehaviourPunCallbacks, IPunObservable
{
    //components--------------------------------
    public PhotonView photonView;
    public Transform LookAt;
    public bool isMine;

    public bool isDead;
    [HideInInspector]
    public Rigidbody rb;

    [HideInInspector]
    public CharacterMovement characterMovement;

    CharacterAnimationManager characterAnimationManager;
    CharacterAttributesManager characterAttributesManager;
    HazardManager hazardManager;
    CookingManager cookingManager;
    CharacterActions characterActions;
    SpawnPointsManager spawnPointsManager;

    [HideInInspector]
    public UIManager uIManager;

    public RagDollManager ragDollManager;
    public TargetBillboard hoverCanvas;
    public ItemProperties_SO itemsData;
    public GameObject ghostPrefab;
    public GameObject connectionLostIcon;

    public GameObject teammateRing;

    public float positionSyncInterval = 1;

    //--------------------

    [HideInInspector]
    public int UID = -1;
    public int Team = -1;
    [HideInInspector]
    public int lastTouched_UID = -1;



    //methods-----------------------------------
    private void OnEnable()
    {
        base.OnEnable();

        SetPropertiesByInstData();
    }

    void SetPropertiesByInstData()
    {
        PlayerInstantiationData instData = PlayerInstantiationData.PrepareDataObject(photonView.InstantiationData);

        characterAttributesManager.SetHeadType(instData.headType);
        characterAttributesManager.SetBodyType(instData.bodyType);

        if (instData.teamsEnabled)
        {
            characterAttributesManager.SetCharacterTeam(instData.team);
            Team = instData.team;
        }
        else
        {
            characterAttributesManager.SetCharacterColor(instData.color);
            Team = -1;
        }
        TeamManager.teamsEnabled = instData.teamsEnabled;

        UID = instData.uid;

        //---------
        teammateRing.SetActive(false);
        if (isMine)
        {
            InfoContainer.MyTeam = Team;
            Debug.Log("My Team : " + Team);
        }
        else
            Debug.Log("Team : " + Team);
    }

    void Awake()
    {
        GetReferences();

        ragDollManager.characterNetworkManager = this; //sets references

        isMine = photonView.IsMine;
        if (photonView.IsMine)
        {
            //CAMERA-------------------
            CameraController CC = Camera.main.GetComponent<CameraController>();
            CC.target = LookAt;
            CC.playerTransform = transform;
            StartCoroutine(PositionSync());

            //HOVER CANVAS-------------
            hoverCanvas.gameObject.SetActive(false);

            //UI MANAGER---------------
            FindObjectOfType<UIManager>().characterNetworkManager = this;
        }
        else
            hoverCanvas.target = Camera.main.transform;


        ZombieController.mainTarget = transform;
        photonView.destroyIfNoOwner = true;
    }

    void GetReferences()
    {
        photonView = GetComponent<PhotonView>();
        characterMovement = GetComponent<CharacterMovement>();
        characterAnimationManager = GetComponent<CharacterAnimationManager>();
        characterAttributesManager = GetComponent<CharacterAttributesManager>();
        hazardManager = GetComponent<HazardManager>();
        cookingManager = GetComponent<CookingManager>();
        characterActions = GetComponent<CharacterActions>();
        uIManager = FindObjectOfType<UIManager>();
        rb = GetComponent<Rigidbody>();
        spawnPointsManager = FindObjectOfType<SpawnPointsManager>();
    }

    void Start() //call this after instantiation data
    {

        //TEAMS ENABLED-------------
        if (TeamManager.teamsEnabled)
        {
            if (isMine)
            {
                foreach (var item in FindObjectsOfType<CharacterNetworkManager>())
                {
                    item.DoTeamActionOnPlayers();
                }
            }
            else
                DoTeamActionOnPlayers();
        }
    }

    public void DoTeamActionOnPlayers()
    {
        if (!isMine)
        {
            if (Team == InfoContainer.MyTeam)
            {
                teammateRing.SetActive(true);
            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (photonView.IsMine)
        {
            stream.SendNext(characterMovement.rawInput);
            stream.SendNext(transform.rotation.eulerAngles.y);
            stream.SendNext(characterAnimationManager.targetLookRotation);
        }
        else
        {
            characterMovement.rawInput = (Vector2)stream.ReceiveNext();
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, (float)stream.ReceiveNext(), transform.rotation.eulerAngles.z);
            characterAnimationManager.targetLookRotation = (float)stream.ReceiveNext();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isMine)
        {
            if (other.tag == "KillCollider")
            {
                StartCoroutine(CallSimpleDiedCorot(transform.position, rb.velocity));
            }
            if (other.tag == "door")
            {
                DoorSyncManager doorSyncManager = other.transform.parent.parent.GetComponent<DoorSyncManager>();
                if (doorSyncManager != null)
                {
                    if (rb.velocity.magnitude > 5){
                        doorSyncManager.AutoOpen(transform.position);
                    }

                    uIManager.doorActionButton.gameObject.SetActive(true);
                    uIManager.doorActionButton.onClick.AddListener(() => {
                        doorSyncManager._RequestOpenDoor(this.transform.position);
                    });
                }
            }

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (isMine)
        {
            if (other.tag == "door")
            {
                DoorSyncManager doorSyncManager = other.transform.parent.parent.GetComponent<DoorSyncManager>();
                if (doorSyncManager != null)
                {
                    uIManager.doorActionButton.onClick.RemoveAllListeners();
                    uIManager.doorActionButton.gameObject.SetActive(false);
                }
            }

        }
    }



    IEnumerator PositionSync()
    {
        if (characterMovement.onGround)
        {
            photonView.RPC("SyncPosition", RpcTarget.Others, transform.position);

        }
        yield return new WaitForSeconds(positionSyncInterval);
        StartCoroutine(PositionSync());
    }

    [PunRPC]
    void SyncPosition(Vector3 position)
    {
        if (!isMine)
        {
            transform.position = position;
        }
    }


    [PunRPC]
    void SyncPositionAndVelocity(Vector3 position, Vector3 velocity)
    {
        if (!isMine)
        {
            transform.position = position;
            rb.velocity = velocity;
        }
    }

    public void CallSyncInAirState(bool canMove, Vector3 position, Vector3 velocity, int animationState)
    {
        photonView.RPC("SyncInAirState", RpcTarget.Others, canMove, position, velocity, animationState);
        PhotonNetwork.SendAllOutgoingCommands();
    }

    [PunRPC]
    void SyncInAirState(bool canMove, Vector3 position, Vector3 velocity, int animationState)
    {
        if (!photonView.IsMine)
        {
            characterMovement.canMove = canMove;
            transform.position = position;
            rb.velocity = velocity;
            characterAnimationManager.AnimateJump(animationState);
        }
    }

    public void CallThrowAnimationRpc()
    {
        photonView.RPC("SyncThrow", RpcTarget.Others);
    }
    [PunRPC]
    void SyncThrow()
    {
        characterAnimationManager.AnimateThrow();
    }

    public void CallMeleeAnimationRpc()
    {
        photonView.RPC("SyncMelee", RpcTarget.Others);
    }
    [PunRPC]
    void SyncMelee()
    {
        characterAnimationManager.AnimateMeleeAttack(characterActions.meleeWeaponPrefab);
    }

    public void CallSyncedRagdollExplosion(float explosionForce, Vector3 explosionPosition, float radius, float upwardsModifier)
    {
        int killerUID = InfoContainer.MyUID;
        photonView.RPC("SyncedRagdollExplosion", RpcTarget.Others, ragDollManager.gameObject.transform.position, explosionForce, explosionPosition, radius, upwardsModifier, killerUID);
    }
    [PunRPC]
    void SyncedRagdollExplosion(Vector3 playerPosition, float explosionForce, Vector3 explosionPosition, float radius, float upwardsModifier, int killerUID)
    {
        StartCoroutine(syncedRagdollExplosionCorot(playerPosition, explosionForce, explosionPosition, radius, upwardsModifier, killerUID));
    }
    IEnumerator syncedRagdollExplosionCorot(Vector3 playerPosition, float explosionForce, Vector3 explosionPosition, float radius, float upwardsModifier, int killerUID)
    {
        transform.position = playerPosition;
        ragDollManager.transform.position = ragDollManager.skinInterpolation.target.position;
        ragDollManager.KillPlayer(Vector3.zero, killerUID);
        yield return new WaitForSeconds(0.0001f);
        ragDollManager.AddExplosiveForce(explosionForce, explosionPosition, radius, upwardsModifier);
    }

    //
    public void ReconnectRagdollCheck() //called only when the player is not dead already 
    {
        if (!isDead)
        {
            photonView.RPC("RespawnCharacter", RpcTarget.All, transform.position);
        }
    }

    //character death/respawn------------
    public IEnumerator CallRespawnCharacterCorot(float respawnTime)
    {
        yield return new WaitForSeconds(respawnTime);

        //must wait for player properties got synced !!!
        while(PhotonNetwork.CurrentRoom == null)
        {
            yield return new WaitForSeconds(1f);
        }

        //-----------
        Vector3 spawnLocation = Vector3.zero;
        if (TeamManager.teamsEnabled)
            spawnLocation = spawnPointsManager.GetTeamSpawnLocation((int)PhotonNetwork.LocalPlayer.CustomProperties["team"]);
        else
            spawnLocation = spawnPointsManager.GetRandomSpawnLocation();

        if (InGameTimeManager.instance.matchHaveLives)
        {
            if (KD_Tracker.GetPlayerInfoByUID(UID).l > 0)
            {
                photonView.RPC("RespawnCharacter", RpcTarget.All, spawnLocation);
            }
            else
            {
                //dead mode
                StartDeadMode();
            }
        }
        else
        {
            photonView.RPC("RespawnCharacter", RpcTarget.All, spawnLocation);
        }

        InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible = false;
    }

    [PunRPC]
    void RespawnCharacter(Vector3 spawnLocation)
    {
        ragDollManager.ReverseRagdoll(spawnLocation);

        lastTouched_UID = -1;

    }

    public IEnumerator CallSimpleDiedCorot(Vector3 playerPosition, Vector3 velocity)
    {
        //called by hellbound or killcollider(deathzone)
        //is a simple death method, because killer UID is not provided

        //must wait for initializations
        while (PhotonNetwork.CurrentRoom == null)
        {
            yield return new WaitForSeconds(1f);
        }

        photonView.RPC("SimpleDied", RpcTarget.All, playerPosition, velocity);
    }

    [PunRPC]
    void SimpleDied(Vector3 playerPosition, Vector3 velocity)
    {
        transform.position = playerPosition;
        ragDollManager.transform.position = ragDollManager.skinInterpolation.target.position;
        ragDollManager.KillPlayer(velocity);
    }

    //throwables-------------------------
    public void CallDrawGrenade(int type) //rpc call for all if the holding a grenade
    {
        photonView.RPC("DrawGrenade", RpcTarget.All, type);
    }
    [PunRPC]
    void DrawGrenade(int itemType)
    {
        //find the grenade in arrays
        int index = itemsData.itemPropertiesDefiner.FindIndex(x => x.itemType == (ItemDefiner.ItemTypes)itemType);

        GameObject go = Instantiate<GameObject>(itemsData.itemPropertiesDefiner[index].itemModel);
        go.transform.SetParent(cookingManager.weaponModelContainerRight);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
    }


    //jetpack sync--------------------------

    //called to sync jetpack state
    public void CallJetpackSync(bool state)
    {
        photonView.RPC("JetpackSync", RpcTarget.All, state, rb.velocity, transform.position, characterMovement.jetpackSettings.jetpackFuel / characterMovement.jetpackSettings.TotalFuel);
        PhotonNetwork.SendAllOutgoingCommands();
    }
    [PunRPC]
    void JetpackSync(bool state, Vector3 velocity, Vector3 position, float fuelRatio)
    {
        characterMovement.usingJetpack = state;
        if (state)
        {
            characterMovement.jetpackSettings.jetpackHandler.StartJetpack();
        }
        else
        {
            characterMovement.jetpackSettings.jetpackHandler.StopJetpack();
        }

        if (!isMine)
        {
            transform.position = position;
            rb.velocity = velocity;
            characterMovement.jetpackSettings.jetpackHandler.UpdateJetpackUI(fuelRatio);
        }
    }


    //called to set hasjetpack property
    public void CallHasJetpack(bool state)
    {
        if (isMine)
        {
            ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();

            if (state)
                hashtable.Add("hasJet", true);
            else
                hashtable.Add("hasJet", false);

            photonView.Owner.SetCustomProperties(hashtable);
        }
    }
    //called when a player properties 
    public override void OnPlayerPropertiesUpdate(Photon.Realtime.Player target, ExitGames.Client.Photon.Hashtable changedProps)
    {
        //another player's jetpack effect
        if (target == photonView.Owner)//target player has jetpack
        {
            if (changedProps["hasJet"] != null)//jetpack changed
            {
                if ((bool)changedProps["hasJet"])//got jetpack
                {
                    characterMovement.GetJetpack();
                }
                else//lost jetpack
                {
                    characterMovement.LeaveJetpack();
                }
            }
        }
    }

    //called to sync impulse throw
    public void CallImpulseThrowSync(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
    {
        photonView.RPC("ImpulseThrowSync", RpcTarget.All, explosionForce, explosionPosition, explosionRadius, upwardsModifier, transform.position, InfoContainer.MyUID);
        PhotonNetwork.SendAllOutgoingCommands();
    }
    [PunRPC]
    void ImpulseThrowSync(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, Vector3 playerPosition, int playerUID)
    {
        lastTouched_UID = playerUID;

        transform.position = playerPosition;

        if (isMine)
        {
            characterMovement.MakeJump();
            rb.AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier);
            Invoke("syncStateCaller", 0.05f);//sync from wherever possible
        }
    }

    void syncStateCaller()
    {
        characterMovement.CallForSyncFallState(1);
    }

    //death events-----------------------
    public void DeathEvents(int killerUID = -1)
    {
        if (isMine)
        {
            if (killerUID != -1)
                GotKilledEvents(killerUID);
            else if (lastTouched_UID != -1)
                GotKilledEvents(lastTouched_UID);
            else
                CommittedSuicideEvents();

            InGameOverlayManager.instance.ScoreboardOverlayScreen.shouldVisible = true;
            hazardManager.ResetHazardMeters();
        }
    }

    void GotKilledEvents(int killerUID)
    {
        Debug.Log(killerUID);
        PlayerKD killerKD = KD_Tracker.GetPlayerInfoByUID(killerUID);
        if (killerKD != null)
        {
            Debug.Log("You Were Killed by " + killerKD.n);
            photonView.RPC("DeathNotification", RpcTarget.AllViaServer, InfoContainer.MyUID, killerUID);
        }
    }

    void CommittedSuicideEvents()
    {
        photonView.RPC("DeathNotification", RpcTarget.AllViaServer, InfoContainer.MyUID, -1);
    }

    [PunRPC]
    void DeathNotification(int victimUID, int killerUID)
    {
        if (TutorialLauncher.isTutorial)
            return;

        if (victimUID == InfoContainer.MyUID)
            KD_Tracker.instance.AddDeath();
        else if (killerUID == InfoContainer.MyUID)
            KD_Tracker.instance.AddKill();

        string message = string.Empty;
        Color messageColor = InfoContainer.color_NeutralWhite;
        if (victimUID == InfoContainer.MyUID)
            messageColor = InfoContainer.color_BadRed;
        else if (killerUID == InfoContainer.MyUID)
            messageColor = InfoContainer.color_GoodGreen;

        PlayerKD killerKD = KD_Tracker.GetPlayerInfoByUID(killerUID);
        PlayerKD victimKD = KD_Tracker.GetPlayerInfoByUID(victimUID);

        //killed a teammate
        if (killerUID == InfoContainer.MyUID && victimKD != null && victimKD.t != -1 && victimKD.t == InfoContainer.MyTeam)
            messageColor = InfoContainer.color_BadRed;

        string killerName = string.Empty;
        string victimName = string.Empty;
        if (killerKD != null)
            killerName = killerKD.n;
        if (victimKD != null)
            victimName = victimKD.n;

        if (victimUID == killerUID || killerUID == -1)
        {
            if (victimUID == InfoContainer.MyUID)
                message = "You committed suicide";
            else
                message = victimName + " committed suicide";
        }
        else if (killerUID == InfoContainer.MyUID)
            message = "You killed " + victimName;
        else if (victimUID == InfoContainer.MyUID)
            message = killerName + " killed You";
        else
            message = killerName + " killed " + victimName;

        NotificationManager.instance.SetNotification(message, messageColor, 5f);
    }

    private void StartDeadMode()
    {
        Invoke("DeadModeWait", 5);
    }

    private void DeadModeWait()
    {
        if (isMine)
        {
            Instantiate<GameObject>(ghostPrefab, spawnPointsManager.GetRandomSpawnLocation(), Quaternion.identity);
            photonView.RPC("BodyDisposal", RpcTarget.All);
        }

        Debug.Log("Dead mode started !");
    }

    [PunRPC]
    void BodyDisposal()
    {
        Vector3 tempPos = new Vector3(0f, -1000f, 0f);

        transform.position = tempPos;
        ragDollManager.skinInterpolation.transform.position = tempPos;
        ragDollManager.SetCollidersActive(false);
        ragDollManager.SetRigidbodiesKinamatic(true, Vector3.zero);
    }

    private void OnDestroy()
    {
        if (ScoreboardManager.instance != null)
            ScoreboardManager.instance.RemoveScoreboardEntry(UID);
    }
}
