// Stand-in for NGUI's UIButton: tints its target widget on press/hover and runs its onClick delegates on OnClick.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public Sprite hoverSprite2D;
    public Sprite pressedSprite2D;

    private bool hasDefault;
    private Color normal = Color.white;
    private bool disabled;
    private bool isPressed;
    private bool swapped;
    private Sprite savedSprite;

    public Color defaultColor
    {
        get
        {
            if (!hasDefault)
            {
                UIWidget widget = Target();
                if (widget != null) normal = widget.color;
                hasDefault = true;
            }
            return normal;
        }
        set
        {
            normal = value;
            hasDefault = true;
            if (!isPressed && isEnabled) Show(normal, null);
        }
    }

    public bool isEnabled
    {
        // Only this component's own flags count here. NGUI's UIButton also checks its collider,
        // which its setter turns on or off.
        get { return enabled && !disabled; }
        set
        {
            disabled = !value;
            isPressed = false;
            Show(value ? defaultColor : disabledColor, null);
        }
    }

    private void OnPress(bool down)
    {
        if (!isEnabled) return;
        isPressed = down;
        Show(down ? pressed : defaultColor, down ? pressedSprite2D : null);
    }

    private void OnHover(bool over)
    {
        if (isEnabled && !isPressed) Show(over ? hover : defaultColor, over ? hoverSprite2D : null);
    }

    private void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }

    private UIWidget Target()
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        return go.GetComponent<UIWidget>();
    }

    private void Show(Color tint, Sprite sprite)
    {
        UIWidget widget = Target();
        if (widget == null) return;
        // The tint is applied at once. NGUI's UIButton fades to it with a TweenColor.
        widget.color = tint;
        UI2DSprite sprite2D = widget as UI2DSprite;
        if (sprite2D == null) return;
        if (sprite != null)
        {
            if (!swapped) savedSprite = sprite2D.sprite2D;
            swapped = true;
            sprite2D.sprite2D = sprite;
        }
        else if (swapped)
        {
            sprite2D.sprite2D = savedSprite;
            swapped = false;
        }
    }
}
