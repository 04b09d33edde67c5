/*
 * Lets the confirm modal's text be set through EventManager while the panel is enabled.
 */
using UnityEngine;

public class PanelModalConfirm : MonoBehaviour {
	
	public UILabel labelTitle;
	public UILabel labelMessage;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnEnable()
	{
		EventManager.ui_modalConfirmSetMessageEvent			+=  setMessage;
	}
	
	void OnDisable()
	{
		EventManager.ui_modalConfirmSetMessageEvent			-=  setMessage;
	}
	
	/// <summary>
	/// The first argument is the message and the second is the title. A missing label is skipped.
	/// </summary>
	void setMessage(string s, string t)
	{
		if(labelTitle != null) labelTitle.text = t;
		if(labelMessage != null) labelMessage.text = s;
	}
}
