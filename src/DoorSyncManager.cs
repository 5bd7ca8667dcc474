/*
 * Swings a door hinge between closed (0) and open to either side (1 or -1), and the requester's
 * side picks the direction. A request records the target with the room synchroniser and sends it
 * to all clients through the server. The RPC then sets the target and plays a sound. Update eases
 * doorState toward the target over doorOpenTime and turns the first child by doorState × 90
 * degrees.
 */
using Photon.Pun;
using UnityEngine;

public class DoorSyncManager : MonoBehaviour
{
	Transform hinge;
	float doorState;
	int shouldDoorState;

	float doorOpenTime = 0.2f;

	[HideInInspector] public PhotonView photonView;

	public AudioSource audioSource;
	public AudioClip[] doorOpenSounds;
	public AudioClip[] doorCloseSounds;

	[HideInInspector] public RoomDoorsSynchroniser roomDoorsSynchroniser;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		photonView = GetComponent<PhotonView>();
		hinge = transform.GetChild(0);
	}

	public void _RequestOpenDoor(Vector3 fromPosition)
	{
		// doorState is a whole number only at rest, so requests made during a swing are ignored.
		if (doorState == 1 || doorState == 0 || doorState == -1)
		{
			// The dot product is negative when the requester stands on the forward side of the
			// door. That gives state 1; otherwise the state is -1.
			float dotDoor = Vector3.Dot(transform.position - fromPosition, transform.forward);

			if (doorState != 0)
			{
				shouldDoorState = 0;
			}
			else if (dotDoor < 0)
			{
				shouldDoorState = 1;
			}
			else
			{
				shouldDoorState = -1;
			}

			roomDoorsSynchroniser.AddDoor(photonView.ViewID, shouldDoorState);

			photonView.RPC("SyncDoorState", RpcTarget.AllViaServer, shouldDoorState);

			// Flushes queued network messages now rather than at the next send tick.
			PhotonNetwork.SendAllOutgoingCommands();
		}
	}

	public void AutoOpen(Vector3 fromPosition)
	{
		// Only a closed door at rest is opened; open or moving doors are left alone.
		if (doorState == 0)
		{
			float dotDoor = Vector3.Dot(transform.position - fromPosition, transform.forward);

			if (doorState == 0)
			{
				if (dotDoor < 0)
				{
					shouldDoorState = 1;
				}
				else
				{
					shouldDoorState = -1;
				}
			}

			roomDoorsSynchroniser.AddDoor(photonView.ViewID, shouldDoorState);
			photonView.RPC("SyncDoorState", RpcTarget.AllViaServer, shouldDoorState);

			PhotonNetwork.SendAllOutgoingCommands();
		}
	}

	private void Update()
	{
		if (doorState != shouldDoorState)
		{
			if (shouldDoorState < doorState)
			{
				// With doorOpenTime 0.2, a one-unit swing takes 0.2 s; at 60 fps each step is
				// about 0.083.
				doorState -= Time.deltaTime / doorOpenTime;
			}
			else
			{
				doorState += Time.deltaTime / doorOpenTime;
			}

			// Snapping within 0.1 lands doorState exactly on the target, which stops updates and
			// lets requests through again.
			if (Mathf.Abs(doorState - shouldDoorState) < 0.1f)
			{
				doorState = shouldDoorState;
			}

			hinge.transform.localRotation = Quaternion.Euler(new Vector3(hinge.transform.localEulerAngles.x, (doorState * 90), hinge.transform.localEulerAngles.z));
		}
	}

	[PunRPC]
	void SyncDoorState(int state)
	{
		_SyncDoorState(state);
	}

	public void _SyncDoorState(int state)
	{
		// Sets the target and plays a sound even when the target is unchanged. The matching clip
		// array must be non-empty.
		shouldDoorState = state;
		PlayDoorSound(shouldDoorState);
	}

	void PlayDoorSound(int shouldDoorSound)
	{
		if (shouldDoorSound == 0)
		{
			audioSource.clip = doorCloseSounds[Random.Range(0, doorCloseSounds.Length)];
			audioSource.Play();
		}
		else
		{
			audioSource.clip = doorOpenSounds[Random.Range(0, doorOpenSounds.Length)];
			audioSource.Play();
		}
	}
}
