// Stand-in for NGUI's UIViewport: the corner transforms bounding its camera's view.
using UnityEngine;

/// <summary>
/// Holds corners only, whereas NGUI's UIViewport also sets its camera's rect.
/// </summary>
public class UIViewport : MonoBehaviour
{
    public Transform topLeft;
    public Transform bottomRight;
}
