/*
 * Subscribes to the shake event while enabled; the handler only logs a message and moves nothing.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    public Vector3 amount = new Vector3(.01f,.01f,0);

	void OnEnable ()
    {
        EventManager.ui_shakeEvent += Shake;
    }

    void OnDisable()
    {
        EventManager.ui_shakeEvent -= Shake;
    }

    void Shake()
    {
        Debug.Log("Shake? ");
    }
}
