/*
 * Fades the attached audio source toward silence once fadeOut is set, and exposes the last
 * awakened instance through a static field.
 */
using UnityEngine;

public class BgMusicManager : MonoBehaviour
{
	public static BgMusicManager instance;

	[HideInInspector] public bool fadeOut;
	AudioSource audioSource;

	public float lerpSpeed = 5f;

	private void Awake()
	{
		instance = this;
		audioSource = GetComponent<AudioSource>();
	}

	private void Update()
	{
		if (fadeOut)
		{
			// With lerpSpeed 5 at 60 fps, each frame removes about 8% of the remaining volume, so
			// the volume only approaches zero.
			audioSource.volume = Mathf.Lerp(audioSource.volume, 0f, lerpSpeed * Time.deltaTime);
		}
	}
}
