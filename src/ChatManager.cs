/*
 * Shows a fixed number of chat lines in a Text, filled top to bottom, and a timer drops the oldest
 * line every clearTime seconds. A submitted message goes with the local nickname to every client
 * by RPC. Each client's PostChat writes it into the first empty lane, or, when all lanes are full,
 * shifts the lines up and writes the last one.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class ChatManager : MonoBehaviour
{
	PhotonView photonView;

	[Space] public Text chatText;

	public InputField inputField;

	string[] chats;

	public float clearTime = 5f;

	public int chatSize = 3;

	private void Awake()
	{
		photonView = GetComponent<PhotonView>();

		// chatSize is read only here, so changing it later doesn't resize the lanes.
		chats = new string[chatSize];

		for (int i = 0; i < chatSize; i++)
		{
			chats[i] = string.Empty;
		}
	}

	void PostChat(string name, string msg)
	{
		int emptyChatIdx = GetEmptyChatLaneIdx();

		if (emptyChatIdx == -1)
		{
			ClearOldestChat();
			chats[chats.Length - 1] = name + " : " + msg;
		}
		else
		{
			chats[emptyChatIdx] = name + " : " + msg;
		}

		// Each new post restarts the countdown, so the next removal comes clearTime after the
		// latest message.
		CancelInvoke(nameof(ClearOldestChat));
		Invoke(nameof(ClearOldestChat), clearTime);

		UpdateChatString();
	}

	void UpdateChatString()
	{
		string temp = string.Empty;

		for (int i = 0; i < chats.Length; i++)
		{
			if (i != chats.Length - 1)
			{
				temp += chats[i] + '\n';
			}
			else
			{
				temp += chats[i];
			}
		}

		chatText.text = temp;
	}

	int GetEmptyChatLaneIdx()
	{
		for (int i = 0; i < chats.Length; i++)
		{
			if (chats[i] == string.Empty)
			{
				return i;
			}
		}

		return -1;
	}

	void ClearOldestChat()
	{
		Debug.Log("hmm");
		for (int i = 0; i < chats.Length - 1; i++)
		{
			chats[i] = chats[i + 1];
		}

		chats[chats.Length - 1] = string.Empty;

		UpdateChatString();

		// The method reschedules itself, so clearing repeats every clearTime seconds, even when
		// all lanes are already empty.
		Invoke(nameof(ClearOldestChat), clearTime);
	}

	public void _OnEndEditChat(string msg)
	{
		// Null or empty text is ignored, so ending an edit without typing sends nothing.
		if (msg != string.Empty && msg != null)
		{
			photonView.RPC("CallPostChat", RpcTarget.All, PhotonNetwork.LocalPlayer.NickName, msg);
			inputField.text = string.Empty;
		}
	}

	[PunRPC]
	void CallPostChat(string name, string msg)
	{
		PostChat(name, msg);
	}
}
