// Stand-in for NGUI's UITable and UIGrid: Reposition lays the (active) children out in fixed-size cells, in child or name order.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public static bool xlocked;

    public int columns;
    public float cellWidth = 200f;
    public float cellHeight = 100f;
    public Vector2 padding = Vector2.zero;
    public bool sorted;
    public bool hideInactive = true;

    public void Reposition()
    {
        List<Transform> children = UIGrid.Children(transform, sorted, hideInactive);
        for (int i = 0; i < children.Count; i++)
        {
            // Cells here have a fixed size. NGUI's UITable sizes each row and column from the
            // bounds of its children.
            int column = columns > 0 ? i % columns : 0;
            int row = columns > 0 ? i / columns : i;
            Vector3 pos = children[i].localPosition;
            if (!xlocked) pos.x = padding.x + column * (cellWidth + padding.x);
            pos.y = -padding.y - row * (cellHeight + padding.y);
            children[i].localPosition = pos;
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;

    public void Reposition()
    {
        List<Transform> children = Children(transform, sorted, hideInactive);
        for (int i = 0; i < children.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 pos = children[i].localPosition;
            if (arrangement == Arrangement.Horizontal) { pos.x = along * cellWidth; pos.y = -across * cellHeight; }
            else { pos.x = across * cellWidth; pos.y = -along * cellHeight; }
            children[i].localPosition = pos;
        }
    }

    internal static List<Transform> Children(Transform parent, bool sorted, bool hideInactive)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }
}
