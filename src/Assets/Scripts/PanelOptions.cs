using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class PanelOptions : MonoBehaviour {

	public GameObject PanelGrid;
	
	// Use this for initialization
	void Start () {
	       if (PanelGrid != null) StartCoroutine("MenuHack");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Turns the grid off then on, 0.3 s apart, beginning 0.3 s after Start. It only runs when a
	/// grid is assigned.
	/// </summary>
	private IEnumerator MenuHack()
    {
        yield return new WaitForSeconds(0.3f);
        PanelGrid.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		PanelGrid.SetActive(true);
    }
	
}
