using UnityEngine;
using System.Collections;

public class KillEmpty : MonoBehaviour
{
	private bool keepalive=true;
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("kill");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!keepalive) {
			Destroy(gameObject);
		}
	
	}
	IEnumerator kill() {
		// Destroys the object once it has no children, checked each frame. With no children at
		// start, it goes on its first Update.
		while (gameObject.transform.childCount>0) {
			yield return null;
		}
		keepalive=false;
	}
	
}
