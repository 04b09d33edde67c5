/*
 * Hides target each time this component is enabled, then reactivates it after the given number of
 * seconds using a coroutine.
 */
using UnityEngine;
using System.Collections;

public class DelayShow : MonoBehaviour 
{
    public GameObject target;
    public float seconds = 5.0f;

    void OnEnable () 
    {
        target.SetActive(false);
        StartCoroutine("PopIn");
	}
	
	void Update () {}

    private IEnumerator PopIn()
    {
        yield return new WaitForSeconds(seconds);
        target.SetActive(true);
    }
}
