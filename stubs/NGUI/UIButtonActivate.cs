// Stand-in for NGUI's UIButtonActivate: a tap shows (or hides) its target object.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    private void OnClick()
    {
        if (target != null) target.SetActive(state);
    }
}
