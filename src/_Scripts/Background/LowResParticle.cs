/*
 * Plays this object's particle system when high resolution is enabled and stops it otherwise, once
 * at Start and again whenever gp_setresEvent fires.
 */
using UnityEngine;

public class LowResParticle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		setparticle(DataManager.Options.EnableHiRes);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void OnEnable() {
		EventManager.gp_setresEvent += new EventManager.gp_setres(setparticle);
	}
	
	void OnDisable() {
		EventManager.gp_setresEvent -= new EventManager.gp_setres(setparticle);
	}
	
	void setparticle(bool b) {
		if (b) {
			GetComponent<ParticleSystem>().Play();
		} else {
			GetComponent<ParticleSystem>().Stop();
			// Stop alone lets live particles run out; Clear removes them at once.
			GetComponent<ParticleSystem>().Clear();
		}
	}
}
