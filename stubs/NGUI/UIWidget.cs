// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite, UITexture): they keep the state the scripts set and read.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public int depth;

    public float alpha
    {
        get { return color.a; }
        set { color.a = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// This stub's body is empty, whereas NGUI recalculates anchored positions here.
    /// </summary>
    public void UpdateAnchors() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;

    /// <summary>
    /// Estimated here rather than measured from a font as NGUI does: for "ab\ncde" at size 20, this
    /// gives (30, 40).
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            if (string.IsNullOrEmpty(text)) return Vector2.zero;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
            return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
        }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public bool invert;
    private float fill = 1f;

    public float fillAmount
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }
}
