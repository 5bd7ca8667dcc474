using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class HazardManager : MonoBehaviour
{
    //components---------------
    [Space]
    public GameObject BloodParticleSystem;
    public AudioClip stabSound;
    private GameObject fireMeterUI;
    private Image fireBarFill;
    private GameObject bleedMeterUI;
    private Image bleedBarFill;

    //vars--------------------------------------
    public float fireCatchSpeed = 1f;
    public float fireCoolSpeed = 0.2f;
    [Space]
    public float bleedCatchSpeed = 0.5f;
    public float bleedCoolSpeed = 0.2f;

    private int inFire;

    private float fireMeter;
    private float bleedMeter;

    private Vector3 lastStabDirection;

    //---------
    CharacterNetworkManager characterNetworkManager;

    void Awake()
    {
        characterNetworkManager = GetComponent<CharacterNetworkManager>();
    }

    void Start()
    {
        fireMeterUI = characterNetworkManager.uIManager.fireMeterUI;
        fireBarFill = characterNetworkManager.uIManager.fireBarFill;
        bleedMeterUI = characterNetworkManager.uIManager.bleedMeterUI;
        bleedBarFill = characterNetworkManager.uIManager.bleedBarFill;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "fire")
        {
            inFire++;


            var fireSphere = other.transform.root.GetComponent<FireSphere>();
            if (fireSphere != null)
            {
                characterNetworkManager.lastTouched_UID = fireSphere.ownerUID;
            }
        }
        if (other.tag == "bleeder")
        {
            var skinInterpolation = other.transform.root.GetComponent<SkinInterpolation>();

            if (skinInterpolation != null)
            {
                if(InfoContainer.MyTeam != -1 && skinInterpolation.characterNetworkManager.Team == characterNetworkManager.Team)
                {
                    return;
                }

                characterNetworkManager.lastTouched_UID = skinInterpolation.characterNetworkManager.UID;
            }

            if (characterNetworkManager.isMine)
            {
                if (ZombieModeManager.instance.zombieModeEnabled)
                    bleedMeter += bleedCatchSpeed / 2;
                else
                    bleedMeter += bleedCatchSpeed;

                lastStabDirection = (transform.position - other.transform.root.position).normalized;
            }

            Instantiate(BloodParticleSystem, other.transform.position, other.transform.rotation);
            AudioSource.PlayClipAtPoint(stabSound, other.transform.position);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "fire")
        {
            if (inFire > 0)
                inFire--; 
        }
    }

    void Update()
    {
        if (characterNetworkManager.isMine && !characterNetworkManager.isDead)
        {
            HandleFireEvents();
            HandleBleedEvents();
        }
    }

    void HandleFireEvents()
    {
        if (inFire != 0)
        {
            fireMeter += Time.deltaTime * fireCatchSpeed;

            if (fireMeter >= 1)
            {
                characterNetworkManager.StartCoroutine(characterNetworkManager.CallSimpleDiedCorot(transform.position, characterNetworkManager.rb.velocity));
                characterNetworkManager.isDead = true;
                fireMeter = 0f;
                inFire = 0;
            }
        }
        else
        {
            fireMeter -= Time.deltaTime * fireCoolSpeed;
        }

        fireMeterUI.SetActive(fireMeter > 0);
        fireBarFill.fillAmount = fireMeter;
        fireMeter = Mathf.Clamp(fireMeter, 0, 1);
    }

    void HandleBleedEvents()
    {
        if (bleedMeter >= 1)
        {
            characterNetworkManager.StartCoroutine(characterNetworkManager.CallSimpleDiedCorot(transform.position, characterNetworkManager.rb.velocity + (lastStabDirection * 8)));
            characterNetworkManager.isDead = true;
            bleedMeter = 0f;
        }

        bleedMeter -= Time.deltaTime * bleedCoolSpeed;

        bleedMeterUI.SetActive(bleedMeter > 0);
        bleedBarFill.fillAmount = bleedMeter;
        bleedMeter = Mathf.Clamp(bleedMeter, 0, 1);
    }

    public void ResetHazardMeters()
    {
        fireMeter = 0f;
        bleedMeter = 0f;
    }

}
