/*
 * Moves the object to the x sent by the first set event, then drives it downward at a speed chosen
 * once between velocityMin and velocityMax. Later events are ignored.
 */
using UnityEngine;

public class SetSpecialLocation : MonoBehaviour {

    private bool wasSet = false;

    public float velocityMin;
    public float velocityMax;
    public float velocity;

    void Start()
    {
        velocity = Random.Range(velocityMin, velocityMax);
    }

    void Update()
    {
        // The velocity is reapplied every frame, so the fall speed stays fixed.
        if (wasSet) GetComponent<Rigidbody>().velocity = new Vector3(0, -velocity, 0);
    }

    void OnEnable()
    {
        EventManager.ui_setSPCEvent += setX;
    }

    void OnDisable()
    {
        EventManager.ui_setSPCEvent -= setX;
    }


    void setX(float x)
    {
        if (!wasSet)
        {
            transform.localPosition = new Vector3(x, 0, 0);
            wasSet = true;
        }
    }
}
