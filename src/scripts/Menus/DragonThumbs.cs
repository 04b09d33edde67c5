using UnityEngine;

public class DragonThumbs : MonoBehaviour 
{
    public System.Collections.Generic.List<GameObject> thumbs;
	// Use this for initialization
	void Start () 
    {}
	
	// Update is called once per frame
	void Update () 
    {}

    public void Activate(int id)
    {
        // Any id past the end falls back to the first thumb, and thumbs already on are never
        // turned off.
        if (thumbs.Count > 0 && id <= thumbs.Count - 1)
        {
            thumbs[id].SetActive(true);
        }
        else
        {
            thumbs[0].SetActive(true);
        }
    }
}
