/*
 * Stores a rest position and snaps the camera back to it on the reposition event. On the set
 * event, it snaps back only for its own screen and only when the camera sits more than 8 units
 * below the rest y.
 */
using Dragons.Definitions;
using UnityEngine;


public class CameraPop : MonoBehaviour {
	public UIScreens UIScreen = UIScreens.ShopUpgrade;
	public Vector3 initPos;
	private Transform anchorleft;
	private Transform anchorright;
	public Transform Grid;
	

	void Start() {
		
		
		if(Grid != null){
			anchorleft = gameObject.GetComponent<UIViewport>().topLeft;
			anchorright = gameObject.GetComponent<UIViewport>().bottomRight;
			
			// Both points share x, so this is the viewport height; for example, anchors at y 4 and
			// -2 give 6.
			float distUnity = Vector2.Distance(new Vector2(anchorleft.position.x, anchorleft.position.y), new Vector2(anchorleft.position.x, anchorright.position.y));
			
			Vector3 pos = new Vector3(0, Grid.position.y - distUnity/2, gameObject.transform.position.z);
			initPos = pos;
		
			
			if(UIScreen == UIScreens.AllDragons){
				// AllDragons replaces the grid-based rest with a fixed local offset.
				gameObject.transform.localPosition = new Vector3(-90,0,0);
				initPos = gameObject.transform.position;
			}
			
		}else{
			initPos = gameObject.transform.position;
		}
		

	}

	void OnEnable(){
		EventManager.ui_cameraRepositionEvent += popPosition;
		EventManager.ui_cameraSetEvent+= setPositionToCurrent;
	}

	void OnDisable(){
		EventManager.ui_cameraRepositionEvent -= popPosition;
		EventManager.ui_cameraSetEvent -= setPositionToCurrent;
	}
	
	void popPosition(){
		SpringPosition pull = gameObject.GetComponent<SpringPosition>();
		
		if(pull != null){
			// Retargets and disables the spring so it stops pulling the camera away after the
			// snap.
			pull.target.y = initPos.y;
			pull.enabled = false;
		}
		
		gameObject.transform.position = initPos;
	}
	
	void setPositionToCurrent(UIScreens screen){
		if(UIScreen == screen){
			// With a rest y of 10, y 1.5 snaps back and y 2 stays.
			if(transform.position.y < initPos.y - 8){
				popPosition();
			}
		}
	}
}
