/*
 * Drives a clickable falling drop with random drag. The first press spawns an optional particle,
 * credits either a key click or a special click with a bonus label, and then destroys the drop. It
 * is also destroyed on touching an object tagged destroyObject or when the gem-change event fires.
 */
using UnityEngine;
using System.Collections;

public class SpecialDropClick : MonoBehaviour {

	public string ParticleToSpawn;
	public float[] DragBounds;
	public bool SpawnParticleOnClick = true;
	public bool IsKey = false;
	bool ispressed = false;
	// Use this for initialization
	void Start () {
		// DragBounds needs at least two entries.
		float dragbounds = Random.Range(DragBounds[0], DragBounds[1]);
		GetComponent<Rigidbody>().drag = dragbounds;
		EventManager.gp_changeGemEvent += KillDrops;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnPress()
	{
		if (ispressed == false)
		{
			ispressed = true;
			GameObject particle = null;
			if (SpawnParticleOnClick == true)
			{
				particle = (GameObject)GameObject.Instantiate(Resources.Load("GeneralPrefabs/" + ParticleToSpawn));

				if (particle != null)
				{
					particle.transform.position = gameObject.transform.position;
					particle.SetActive(true);
				}
			}
			if (IsKey)
				DataManager.player.AddKeyClick();
			else
            {
				// Five times the dragon's GPS, rounded, with a floor of 10: GPS 1.2 gives 6,
				// raised to 10, while GPS 40 gives 200. The label shows only if a particle was
				// spawned.
				float amount = Mathf.Round(DataManager.player.ReturnCurrentDragonGPS() * 5);
				if (amount <= 10)
					amount = 10;
				EventManager.gp_AddSpecialClick();
				if(particle != null)
					EventManager.ui_SpawnClickBonusLabel("+" + UIManager.FormatLargeNumber(amount, true), particle.transform.position, false);

			}
				

			StartCoroutine("killObject");
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "destroyObject")
		{
			StartCoroutine("killObject");
		}
	}

	IEnumerator killObject()
	{
		yield return new WaitForEndOfFrame();
		// Unsubscribing both here and in OnDestroy does no harm, since removing an absent handler
		// from an event does nothing.
		EventManager.gp_changeGemEvent -= KillDrops;
		Destroy(this.gameObject);

	}

	void KillDrops()
    {
		StartCoroutine("killObject");
    }

	void OnDestroy()
	{
		EventManager.gp_changeGemEvent -= KillDrops;
	}


}
