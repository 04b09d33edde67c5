/*
 * On press down, casts a ray from UICamera through the touch or mouse position along the camera's
 * forward axis, up to 1000 units, and sends this gem's id and the hit point through
 * EventManager.gp_ClickGem.
 */
using UnityEngine;
using Dragons.Definitions;

public class GemScript : MonoBehaviour {
	public int id;
	public Camera UICamera = null;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnPress(bool isPressed)
	{
		if (!isPressed) return;
		
		Vector3 clickPoint = Vector3.zero;
		RaycastHit hit;
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Ray r = new Ray(UICamera.ScreenToWorldPoint(Input.GetTouch(0).position),
					UICamera.transform.forward);
				if(Physics.Raycast(r,out hit,1000)) {
					clickPoint = hit.point;
				}

		}
		else
		{
			if(Physics.Raycast(UICamera.ScreenToWorldPoint(Input.mousePosition),
			                   UICamera.transform.forward,out hit,1000))
			{
				clickPoint = hit.point;
			}
		}
			// Fires even without a hit, with clickPoint left at Vector3.zero.
			EventManager.gp_ClickGem(id,clickPoint);
	}
}
