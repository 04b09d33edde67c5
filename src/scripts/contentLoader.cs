/*
 * Switches between two cameras on the loader event while this component is enabled: true enables
 * only upgradeCam, and false enables only loaderCam.
 */
using UnityEngine;

public class contentLoader : MonoBehaviour {

	public Camera upgradeCam;
	public Camera loaderCam;
	

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnEnable(){
		EventManager.ui_setLoaderCamEvent += setCam;
	}
	
	void OnDisable(){
		EventManager.ui_setLoaderCamEvent -= setCam;
	}
	
	void setCam(bool showContent){
		
		if(showContent){
			upgradeCam.enabled = true;
			loaderCam.enabled = false;
		}else{
			upgradeCam.enabled = false;
			loaderCam.enabled = true;
		}
	}
}
