/*
 * Plays a scale punch on click: the object scales to PunchEffect and then back to one, each step
 * taking PunchTime seconds. isClicked blocks new clicks until both tweens have finished.
 */
using UnityEngine;

public class PunchClick : MonoBehaviour {

	private bool isClicked					=	false;
	public Vector3 PunchEffect				=	Vector3.zero;
	public float PunchTime					=	0.25f;


	private Transform trans;
	private Vector3 startVector;
	// Use this for initialization
	void Start () {
		trans				=		this.gameObject.transform;
		startVector			=		trans.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
	void OnClick()
	{
		if(!isClicked)
		{
				isClicked			=	true;
				// When this tween ends, iTween calls movedTo on this object, which starts the
				// return scale and then calls finished. With the default PunchEffect of zero, the
				// object shrinks to nothing before it returns.
				iTween.ScaleTo(this.gameObject,iTween.Hash("scale",PunchEffect,"time",PunchTime,"easetype","linear","oncomplete","movedTo"));
		}
	}
	
	void movedTo()
	{
		iTween.ScaleTo(this.gameObject,iTween.Hash("scale",Vector3.one,"time",PunchTime,"easetype","linear","oncomplete","finished"));
	}
	
	void finished()
	{
		isClicked			=	false;
	}
}
