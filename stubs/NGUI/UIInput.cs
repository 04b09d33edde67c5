// Stand-in for NGUI's UIInput: keeps the typed value and shows it on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    private string current = "";

    public string value
    {
        get { return current; }
        set
        {
            // No validation or onChange here, unlike NGUI.
            current = value ?? "";
            if (label != null) label.text = current;
        }
    }

    public string text
    {
        get { return value; }
        set { this.value = value; }
    }
}
