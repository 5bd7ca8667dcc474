/*
 * Drives the look and sound of a player's jetpack. The first child is the visible jetpack model,
 * an AudioSource plays the loop, and a particle system shows the jet. SetJetpackEnabled shows or
 * hides the model and drops a physics copy when the model is removed. StartJetpack and StopJetpack
 * set a flag that Update uses to fade the loop in or out, and UpdateJetpackUI colours the fuel
 * meter from a gradient.
 */
using UnityEngine;
using UnityEngine.UI;

public class JetpackHandler : MonoBehaviour
{
    public AudioClip startBoostSound;
    public AudioClip jetpackLoop;
    public ParticleSystem jetParticleSystem;

    public GameObject FakeJetpackDetachPrefab;
    public Rigidbody PlayerRb;
    public Image energyIcon;
    public Image fuelMeterFill;
    public Gradient fuelGradient;

    public float stopLoopRate;

    AudioSource audioSource;
    Animator animator;
    bool shouldStop;

    void Awake()
    {
        // The model starts hidden until SetJetpackEnabled(true) is called.
        transform.GetChild(0).gameObject.SetActive(false);
        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        audioSource.clip = jetpackLoop;
    }

    public float maxVolume = 0.6f;


    public void SetJetpackEnabled(bool state)
    {
        // The falling copy spawns only when the model was actually showing, so disabling twice
        // drops just one copy.
        if (state == false && transform.GetChild(0).gameObject.activeSelf)
        {
            GameObject fakeJetpack = Instantiate(FakeJetpackDetachPrefab, transform.GetChild(0).position + transform.GetChild(0).forward * 0.1f, transform.GetChild(0).rotation);
            Rigidbody jetpackRb = fakeJetpack.GetComponent<Rigidbody>();
            // The copy takes the player's velocity plus one unit along the model's forward
            // direction, and it is destroyed after 5 seconds.
            jetpackRb.velocity = PlayerRb.velocity + transform.GetChild(0).forward;
            jetpackRb.angularVelocity = Random.onUnitSphere * 20f;
            Destroy(fakeJetpack, 5f);
        }
        else
        {
            animator.Play(0);
        }

        transform.GetChild(0).gameObject.SetActive(state);

    }

    public void StartJetpack()
    {
        shouldStop = false;
        audioSource.Play();
        // Starts the loop at a random point within its first 3 seconds.
        audioSource.time = Random.value * 3;
        jetParticleSystem.Play(true);
    }

    public void StopJetpack()
    {
        shouldStop = true;
        jetParticleSystem.Stop(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (shouldStop)
        {
            // Fades out at stopLoopRate volume per second and stops playback once the volume
            // reaches 0.
            audioSource.volume -= Time.deltaTime * stopLoopRate;

            if(audioSource.volume <= 0)
            {
                shouldStop = true;
                audioSource.Stop();
            }


        }
        else
        {
            // Fades in 1.5 times faster than it fades out; with stopLoopRate 1, the volume reaches
            // maxVolume 0.6 in 0.4 seconds.
            if (audioSource.volume < maxVolume)
            {
                audioSource.volume += Time.deltaTime * stopLoopRate * 1.5f;
            }
            else
            {
                audioSource.volume = maxVolume;
            }
        }

    }

    public void UpdateJetpackUI(float ratio)
    {
        fuelMeterFill.fillAmount = ratio;
        // The gradient is sampled in reverse: a full tank (ratio 1) uses the gradient's start
        // colour, and an empty tank uses its end colour.
        Color col = fuelGradient.Evaluate(1 - ratio);
        energyIcon.color = col;
        fuelMeterFill.color = col;
    }
}
