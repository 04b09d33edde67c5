/*
 * Gives press feedback by shrinking x and y to 90% while pressed and restoring the scale captured
 * at the last enable, so (2, 2, 1) becomes (1.8, 1.8, 1).
 */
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
            gameObject.transform.localScale = new Vector3(.9f * initScale.x, .9f * initScale.y, initScale.z);
        }
        else
        {
            gameObject.transform.localScale = initScale;
        }
    }
}
