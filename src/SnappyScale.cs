using UnityEngine;

public class SnappyScale : MonoBehaviour
{
    Vector3 initScale;

    void OnEnable()
    {
        initScale = gameObject.transform.localScale;
    }

    void OnPress(bool ispressed)
    {
        if (ispressed)
        {
            gameObject.transform.localScale = new Vector3(.9f, .9f, 1);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(1f, 1f, 1);
        }
    }
}
