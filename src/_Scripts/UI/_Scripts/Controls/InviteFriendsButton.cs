using UnityEngine;

public class InviteFriendsButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Called by NGUI when clicked; the handler does nothing.
	/// </summary>
	void OnClick()
	{
	}
}
