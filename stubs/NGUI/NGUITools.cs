// Stand-in for NGUI's NGUITools.AddChild: instantiates a prefab under a parent, keeping the prefab's local transform.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null) return null;
        GameObject go = Object.Instantiate(prefab);
        if (parent == null) return go;
        Transform source = prefab.transform;
        Transform t = go.transform;
        t.parent = parent.transform;
        // Keeps the prefab's local transform, whereas NGUI resets it to identity.
        t.localPosition = source.localPosition;
        t.localRotation = source.localRotation;
        t.localScale = source.localScale;
        go.layer = parent.layer;
        return go;
    }
}
