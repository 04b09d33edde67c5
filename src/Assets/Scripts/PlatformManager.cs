/*
 * Enables the iOS object on iPhone players and the Android object on every other platform, so both
 * can stay inactive in the scene until Start picks one; a null pick is skipped.
 */
using UnityEngine;

public class PlatformManager : MonoBehaviour {
	
	//------------------------------------------------
	//Public Variables
	//------------------------------------------------
	
	//------------------------------------------------
	//Private Variables
	//------------------------------------------------
	public GameObject AndroidGameObject;
	public GameObject IOSGameObject;
	private GameObject ACTIVE_GAMEOBJECT;
	
	//Use this for initialization
	void Start () {
	
		//assign the game object
		 ACTIVE_GAMEOBJECT = Application.platform == RuntimePlatform.IPhonePlayer ? IOSGameObject : AndroidGameObject;
		
		if(ACTIVE_GAMEOBJECT!=null)
		{
			ACTIVE_GAMEOBJECT.SetActive(true);
		}
	}
}
