/*
 * Holds one chat line: its text, shown through TextField, and the arrival Index used for ordering
 * and trimming.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessage : MonoBehaviour {
		
	[HideInInspector]
	public int Index;
	public Text TextField;
	
	public string Message {
		get { return TextField.text; }
		set { TextField.text = value; }
	}
}
