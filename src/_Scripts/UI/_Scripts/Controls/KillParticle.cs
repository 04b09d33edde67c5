using UnityEngine;
using System.Collections;

public class KillParticle : MonoBehaviour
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
		// Waits for emission to stop, then for every live particle to die. A looping system never
		// finishes, so the object stays.
		while (GetComponent<ParticleSystem>().isPlaying) {
			yield return null;
		}
		while (GetComponent<ParticleSystem>().IsAlive()) {
			yield return null;
		}
		keepalive=false;
	}
	
}
