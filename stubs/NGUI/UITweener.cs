// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale): run over duration, then disable and notify.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    private float factor;
    private float waited;

    public float tweenFactor
    {
        get { return factor; }
        set { factor = Mathf.Clamp01(value); Sample(factor); }
    }

    public void ResetToBeginning()
    {
        factor = 0f;
        waited = 0f;
        Sample(0f);
    }

    protected void Update()
    {
        float dt = Time.deltaTime;
        if (waited < delay)
        {
            waited += dt;
            if (waited < delay) return;
            dt = waited - delay;
        }
        // Progress is linear and runs once, forward. NGUI's UITweener also applies its animation
        // curve, its method and a Loop or PingPong style.
        factor = duration > 0f ? Mathf.Clamp01(factor + dt / duration) : 1f;
        Sample(factor);
        if (factor < 1f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    protected abstract void Sample(float t);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get { UIWidget widget = GetComponent<UIWidget>(); return widget != null ? widget.alpha : 1f; }
        set { UIWidget widget = GetComponent<UIWidget>(); if (widget != null) widget.alpha = value; }
    }

    protected override void Sample(float t) { value = Mathf.Lerp(from, to, t); }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void Sample(float t) { value = Vector3.Lerp(from, to, t); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void Sample(float t) { value = Vector3.Lerp(from, to, t); }
}
