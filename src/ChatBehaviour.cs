/*
 * In-game chat over Photon. OnInputCompleted reads and clears the input field, then broadcasts the
 * text to all clients. On each client, MessageRPC clones the message template into the content
 * panel and labels it with the sender name taken from the Photon message info. It removes the
 * oldest entry once ChatMaxMessages is reached, reorders the entries and scrolls. It also lights
 * the highlight for messages from others while the chat is hidden. Setting IsEnabled shows or
 * hides every chat part.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class ChatBehaviour : MonoBehaviour {

	#region Values

	public const int ChatMaxMessages = 10;

	/// <summary>
	/// The PhotonView is looked up once and then cached.
	/// </summary>
	public PhotonView NetworkView
	{
		get 
		{
			if (_networkView == null) 
			{
				_networkView = GetComponent<PhotonView>();
			}
			
			return _networkView;
		}
	}
	
	private PhotonView _networkView;

	public List<RectTransform> ChatParts;
	public GameObject Hightlight;
	public ScrollRect scrollRect;
	public RectTransform Content;
	public ChatMessage MessageReference;
	public List<ChatMessage> Messages = new List<ChatMessage>();
	public InputField Input;
	public Scrollbar ScrollBar;

	private string Message
	{
		get { return Input.text; }
	}
	
	private bool _isEnabled = false;
	public bool IsEnabled 
	{
		get { return _isEnabled; }
		set {
			_isEnabled = value;
			OnToogled();
		}
	}

	#endregion

	#region Unity

	void Start () {
		// First() throws on an empty list, so ChatParts needs at least one entry. The backing
		// field is set directly so OnToogled does not run at start.
		RectTransform top = ChatParts.First();
		if (top != null) {
			_isEnabled = top.gameObject.GetActive();
		}
	}

	#endregion

	#region UI

	public void ToogleChat() {
		IsEnabled = !IsEnabled;
	}

	private void OnToogled() {
		foreach (RectTransform part in ChatParts) {
			part.gameObject.SetActive(_isEnabled);
		}

		if (IsEnabled) {
			UpdateScrollBar();
			if (Hightlight != null) {
				Hightlight.gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#region RPC
	
	public void OnInputCompleted()
	{
		string header = string.Empty;

		if (PhotonNetwork.player != null) {
			header = "<color=red>" + PhotonNetwork.player.name + ":</color>";
		}

		string message = Message;
		Input.text = string.Empty;

		// The field is cleared even when the text is empty, but empty text is never sent.
		if (string.IsNullOrEmpty(message))
			return;
		
		NetworkView.RPC("MessageRPC", PhotonTargets.All, header, message);
	}
	
	[PunRPC]
	void MessageRPC(string header, string message, PhotonMessageInfo info)
	{
		if (MessageReference == null)
			return;

		GameObject instance = Instantiate(MessageReference.gameObject, Content.transform.position, Content.transform.rotation) as GameObject;

		if (instance != null) { 
			
			string senderHeader = string.Empty;
			if (info.sender != null) {
				// The displayed name comes from info.sender. The header argument is not used.
				senderHeader = "<color=red>" + EscapeRichText(info.sender.name) + ":</color>";
			}

			ChatMessage chat = instance.GetComponent<ChatMessage>();
			chat.Message = senderHeader + " " + EscapeRichText(message);
			// Index is the list count at arrival. DeleteOldMessages treats the lowest Index as the
			// oldest.
			chat.Index = Messages.Count;
			instance.transform.SetParent(Content.transform, false);
			instance.gameObject.SetActive(true);

			Messages.Add(chat);

			// Once the tenth message is added, the oldest is removed, which leaves nine.
			if (Messages.Count >= ChatMaxMessages) {
				DeleteOldMessages();
			}
		}

		SortMessages();
		UpdateScrollBar();
		HightlightUpdate(info);
	}

	private static string EscapeRichText(string text) {
		if (string.IsNullOrEmpty(text)) {
			return text;
		}
		// A zero-width space after every "<" keeps text typed by users from being parsed as
		// rich-text tags.
		return text.Replace("<", "<\u200B");
	}

	private void HightlightUpdate(PhotonMessageInfo info) {
		// Messages sent by this client never light the highlight.
		if (info.sender.isLocal) {
			return;
		}

		if (!IsEnabled) {
			if (Hightlight == null) {
				return;
			}
			Hightlight.gameObject.SetActive(true);
			TweenAlpha_StandartGUI tween = Hightlight.GetComponent<TweenAlpha_StandartGUI>();
			if (tween != null) {
				tween.Reset();
			}
		}
	}

	private void DeleteOldMessages() {
		ChatMessage oldestMessage = null;
		int index = int.MaxValue;
		foreach (ChatMessage chat in Messages) {
			if (chat.Index < index) {
				index = chat.Index;
				oldestMessage = chat;
			}
		}

		if (oldestMessage != null) {
			Destroy(oldestMessage.gameObject);
			Messages.Remove(oldestMessage);
		}
	}
		
#endregion

	#region Sorting

	private void SortMessages() {
		int count = Messages.Count;
		for (int i = 0; i < Messages.Count; i++) {
			ChatMessage chat = Messages[i];
			// With three messages indexed 0, 1 and 2, the sibling indices become 3, 2 and 1, so
			// higher indices are placed earlier among the siblings.
			chat.transform.SetSiblingIndex(count - chat.Index);
		}
	}

	#endregion

	#region ScrollBar

	private void UpdateScrollBar() {
		StartCoroutine(ScrollBarRoute());
	}

	/// <summary>
	/// The scrollbar is set after two end-of-frame waits, so the value applies after this frame's
	/// content change.
	/// </summary>
	private IEnumerator ScrollBarRoute() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		ScrollBar.value = 0;
	}

	#endregion

}
