/*
 * Removes the GameObject it is attached to when destroylabel is called; Start only records its
 * height.
 */
using UnityEngine;

public class DestroyLabel : MonoBehaviour 
{
    private float startingy;


	void Start () 
    {
        startingy = transform.position.y;
	}
	
	void Update () 
    {

	}

    public void destroylabel()
    {
        Destroy(this.gameObject);
    }
}
