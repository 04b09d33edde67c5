// Stand-in for NGUI's SpringPosition: springs its transform toward target while enabled, then disables itself.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace;

    private void Update()
    {
        Vector3 pos = worldSpace ? transform.position : transform.localPosition;
        pos = Vector3.Lerp(pos, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
        bool arrived = (pos - target).sqrMagnitude < 0.01f;
        if (arrived) pos = target;
        if (worldSpace) transform.position = pos; else transform.localPosition = pos;
        if (arrived) enabled = false;
    }
}
