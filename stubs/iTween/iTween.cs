// Stand-in for the iTween plug-in: linear move/scale tweens with delay, speed, names, pause and oncomplete messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private static readonly List<iTween> tweens = new List<iTween>();

    public string type;
    public string tweenName;
    public bool isRunning;
    public bool isPaused;

    private Hashtable args;
    private bool reverse;
    private bool isLocal;
    private bool started;
    private bool stopped;
    private float delay;
    private float duration;
    private float elapsed;
    private Vector3 start;
    private Vector3 end;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", false); }
    public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, "move", true); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", false); }
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, "scale", true); }

    public static void Stop() { Each(null, t => t.Dispose()); }
    public static void Stop(GameObject target) { Each(target, t => t.Dispose()); }
    public static void StopByName(string name) { Each(null, t => { if (t.tweenName == name) t.Dispose(); }); }
    public static void Pause(GameObject target) { Each(target, t => t.isPaused = true); }
    public static void Resume(GameObject target) { Each(target, t => t.isPaused = false); }

    private static void Each(GameObject target, Action<iTween> action)
    {
        foreach (iTween t in tweens.ToArray())
            if (t != null && !t.stopped && (target == null || t.gameObject == target)) action(t);
    }

    private static void Launch(GameObject target, Hashtable args, string type, bool reverse)
    {
        if (target == null || args == null) return;
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry entry in args) clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        Each(target, t => { if (t.type == type) t.Dispose(); });
        iTween tween = target.AddComponent<iTween>();
        tween.type = type;
        tween.reverse = reverse;
        tween.args = clean;
        tween.tweenName = clean["name"] as string;
        tween.isLocal = clean["islocal"] is bool local && local;
        tween.delay = Number(clean["delay"], 0f);
        tween.isRunning = true;
        if (!tweens.Contains(tween)) tweens.Add(tween);
    }

    private static float Number(object value, float fallback)
    {
        return value == null ? fallback : Convert.ToSingle(value);
    }

    private void Awake()
    {
        if (!tweens.Contains(this)) tweens.Add(this);
    }

    private void OnDestroy()
    {
        tweens.Remove(this);
    }

    private void Update()
    {
        if (stopped || isPaused || args == null) return;
        float dt = Time.deltaTime;
        if (!started)
        {
            delay -= dt;
            if (delay > 0f) return;
            dt = -delay;
            Begin();
        }
        elapsed += dt;
        float progress = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        // Progress is linear and easetype, looptype, onstart and onupdate arguments are ignored,
        // unlike iTween, whose default ease is easeOutExpo.
        Apply(Vector3.Lerp(start, end, progress));
        if (progress >= 1f) Complete();
    }

    private void Begin()
    {
        started = true;
        // Only the whole position or scale argument is read; per-axis x, y and z arguments are
        // ignored in this stub, unlike iTween, which accepts them.
        object given = args[type == "scale" ? "scale" : "position"];
        Vector3 goal = given is Transform t ? (type == "scale" ? t.localScale : isLocal ? t.localPosition : t.position)
            : given is Vector3 v ? v : Current();
        start = reverse ? goal : Current();
        end = reverse ? Current() : goal;
        float speed = Number(args["speed"], 0f);
        duration = speed > 0f ? Vector3.Distance(start, end) / speed : Number(args["time"], 1f);
        Apply(start);
    }

    private Vector3 Current()
    {
        if (type == "scale") return transform.localScale;
        return isLocal ? transform.localPosition : transform.position;
    }

    private void Apply(Vector3 value)
    {
        if (type == "scale") transform.localScale = value;
        else if (isLocal) transform.localPosition = value;
        else transform.position = value;
    }

    private void Complete()
    {
        Dispose();
        string method = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject receiver = args.ContainsKey("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
        if (receiver != null) receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }

    private void Dispose()
    {
        stopped = true;
        isRunning = false;
        tweens.Remove(this);
        Destroy(this);
    }
}
