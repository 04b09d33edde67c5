/*
 * On click, deactivates each object in TargetObjects; every entry must be non-null.
 */
using UnityEngine;

public class ButtonSimpleClose : MonoBehaviour
{
    public GameObject[] TargetObjects;

    void Start()
    {

	}
	
	void Update () 
    {
	
	}

    protected void OnClick()
    {
        foreach(GameObject target in TargetObjects)
        {
            target.SetActive(false);
        }
    }
}
