using UnityEngine;

public class AnimationEndDestroy : MonoBehaviour {

	public GameObject TargetObject;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Destroys TargetObject when it is assigned, otherwise this component's own GameObject.
	/// </summary>
	public void die(){
		if(TargetObject!= null){
			Destroy(TargetObject);
		}
		else{
			Destroy(this.gameObject);
		}
	}
}
