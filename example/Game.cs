/*
 * Runs the game without a window and drives it through text commands. Start resets the engine,
 * restores each mutable static field of the game's assembly to a first snapshot, points Unity's
 * save and asset paths at the given folder and at an Assets folder beside the program, registers
 * the two scenes and loads the splash screen. Command splits a line into a verb and an argument
 * and acts on objects named by slash-separated paths. It returns a screen dump, an error message
 * or an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

public class Game
{
    /// <summary>
    /// Set only by Quit and never cleared here, not even by a later Start.
    /// </summary>
    public bool Ended { get; private set; }

    private readonly string saveFolder;
    private readonly string assets = Path.Combine(AppContext.BaseDirectory, "Assets");

    public Game(string saveFolder)
    {
        // Made absolute once, so a relative folder is resolved against the current directory at
        // construction time.
        this.saveFolder = Path.GetFullPath(saveFolder);
    }

    public void Start()
    {
        Engine.Reset();
        // Statics are restored before any scene code runs, so a second Start in the same process
        // begins from the same values as the first.
        resetGameStatics();
        Application.persistentDataPath = saveFolder;
        Application.streamingAssetsPath = Path.Combine(assets, "StreamingAssets");
        Engine.ResourcesFolder = Path.Combine(assets, "Resources");
        Engine.RegisterScene("SplashScreen", Scenes.SplashScreen);
        Engine.RegisterScene("CoreGame", Scenes.CoreGame);
        Scenes.RegisterPrefabs();
        Application.LoadLevel("SplashScreen");
        // Waits at most 200 frames for the GamePlayManager object; if it never appears, Start goes
        // on without an error.
        for (int i = 0; i < 200 && GameObject.Find("GamePlayManager") == null; i++)
            Engine.Frame();
        Engine.Run(1f);
    }

    public string Command(string line)
    {
        // Only these two exception kinds become reply text, for example a path with no object, an
        // unknown key name or a bad number for wait; any other exception reaches the caller.
        try { return run(line); } catch (Exception e) when (e is ArgumentException || e is FormatException) { return e.Message + "\n"; }
    }

    string run(string line)
    {
        // The line is split into at most two parts, so "type Menu/Name Bob Smith" gives the verb
        // "type" and the argument "Menu/Name Bob Smith".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                Click(rest);
                break;
            case "type":
                // splitPath takes the path from the front of the argument, and the rest is the
                // text; in the example above that text is "Bob Smith".
                Find(splitPath(rest, out string text)).GetComponent<UIInput>().value = text;
                break;
            case "send":
                string target = splitPath(rest, out string call);
                string[] message = call.Split(' ', 2);
                // A message with no argument is sent with null; any argument is passed as one
                // unparsed string.
                Find(target).SendMessage(message[0], message.Length > 1 ? message[1] : null);
                Engine.Frame();
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(rest));
                Engine.Frame();
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same way on every system locale.
                Engine.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "pause":
                // This imitates the app going to the background: pause turns on and focus is lost;
                // resume sends the opposite values.
                Engine.SendToAll("OnApplicationPause", true);
                Engine.SendToAll("OnApplicationFocus", false);
                Engine.Frame();
                break;
            case "resume":
                Engine.SendToAll("OnApplicationPause", false);
                Engine.SendToAll("OnApplicationFocus", true);
                Engine.Frame();
                break;
            case "screen":
                // Returns at once, so the quit check below is skipped for this verb.
                return Screen();
            case "quit":
                Quit();
                break;
            default:
                return "unknown command: " + words[0] + "\n";
        }
        // Game code can ask to quit during any handled command. Quit returns early when Ended is
        // already set, so "quit" followed by this check sends OnApplicationQuit only once.
        if (Engine.QuitRequested)
            Quit();
        return "";
    }

    static string splitPath(string rest, out string remainder)
    {
        // Tries each space from left to right and stops at the first prefix that names an active
        // object. For "Panel/My Input hi", "Panel/My" is tried first; if it finds nothing,
        // "Panel/My Input" is tried. With no match, the whole argument is the path and the
        // remainder is empty.
        for (int i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
            if (tryFind(rest.Substring(0, i)) != null)
            {
                remainder = rest.Substring(i + 1);
                return rest.Substring(0, i);
            }
        remainder = "";
        return rest;
    }

    public void Click(string path)
    {
        GameObject target = Find(path);
        // Imitates a tap: press, release, then click. Objects without these handlers are allowed.
        // The frame afterwards lets the effects of the click run.
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
    }

    public void Quit()
    {
        if (Ended)
            return;
        Engine.SendToAll("OnApplicationQuit");
        Ended = true;
    }

    public string Screen()
    {
        StringBuilder text = new StringBuilder();
        // One line per enabled label with text, in the order FindObjectsOfType returns them. Line
        // breaks in the label text are shown as " | ".
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (label.enabled && label.text.Length > 0)
                text.Append(PathOf(label.transform)).Append(": ").Append(label.text.Replace("\n", " | ")).Append('\n');
        return text.ToString();
    }

    public UILabel Label(string path)
    {
        return Find(path).GetComponent<UILabel>();
    }

    public static GameObject Find(string path)
    {
        GameObject match = tryFind(path);
        if (match == null)
            throw new ArgumentException("no active object at " + path);
        return match;
    }

    static GameObject tryFind(string path)
    {
        string[] names = path.Split('/');
        // Only active root objects are searched, in Engine.Objects order; the first match wins.
        foreach (GameObject root in Engine.Objects.Where(o => o.activeInHierarchy && o.transform.parent == null))
        {
            GameObject match = walk(root.transform, names, 0);
            if (match != null)
                return match;
        }
        return null;
    }

    static GameObject walk(Transform t, string[] names, int index)
    {
        // A segment may end in "#n". On this segment only the name before '#' is compared; the
        // index takes effect when the parent chooses among its children, below.
        string[] parts = names[index].Split('#');
        if (t.name != parts[0])
            return null;
        if (index == names.Length - 1)
            return t.gameObject;
        // Every step keeps only children that are themselves active, and the roots are active in
        // the hierarchy, so each object reached is active.
        List<Transform> children = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).ToList();
        string[] next = names[index + 1].Split('#');
        // "Item#1" picks the second active child named Item, counting from zero. An index past the
        // end gives null. A non-numeric index throws FormatException, which Command reports.
        if (next.Length > 1)
        {
            List<Transform> named = children.Where(c => c.name == next[0]).ToList();
            int n = int.Parse(next[1]);
            return n < named.Count ? walk(named[n], names, index + 1) : null;
        }
        // With no index, each child is tried depth first, so the search can go back and try a
        // later sibling of the same name.
        foreach (Transform child in children)
        {
            GameObject match = walk(child, names, index + 1);
            if (match != null)
                return match;
        }
        return null;
    }

    static string PathOf(Transform t)
    {
        // Builds the path from the root down but with no "#n" indexes, so siblings that share a
        // name print the same path.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Deep copies of every mutable static field, taken on the first call only.
    /// </summary>
    static Dictionary<FieldInfo, object> firstStatics;

    static void resetGameStatics()
    {
        if (firstStatics == null)
        {
            firstStatics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(DataManager).Assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition || type.IsDefined(typeof(CompilerGeneratedAttribute)))
                    continue;
                // Runs the type's static initializer now, so the snapshot holds initialized
                // values.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly)
                        firstStatics[field] = copy(field.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            }
        }
        // Each restore copies the snapshot again, so changes made during a run never reach the
        // snapshot. A fresh identity map is used per field, so an object shared by two static
        // fields becomes two separate copies.
        foreach (KeyValuePair<FieldInfo, object> field in firstStatics)
            field.Key.SetValue(null, copy(field.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
    }

    static object copy(object value, Dictionary<object, object> copies)
    {
        // Strings, delegates, reflection members, Unity objects, primitives and enums are kept as
        // the same reference, not copied.
        if (value == null || value is string || value is Delegate || value is MemberInfo || value is UnityEngine.Object || value.GetType().IsPrimitive || value.GetType().IsEnum)
            return value;
        // The identity map copies an object that appears twice within one value only once, and
        // ends cycles, such as a list whose item refers back to the list.
        if (copies.TryGetValue(value, out object done))
            return done;
        if (value is Array array)
        {
            Array arrayCopy = (Array)array.Clone();
            // The copy is recorded before its elements are copied, so an element that refers back
            // to the array gets the copy.
            copies[value] = arrayCopy;
            for (int i = 0; i < array.Length; i++)
                arrayCopy.SetValue(copy(array.GetValue(i), copies), i);
            return arrayCopy;
        }
        // No constructor runs. Fields of every base type, private ones included, are copied one by
        // one.
        object result = RuntimeHelpers.GetUninitializedObject(value.GetType());
        copies[value] = result;
        for (Type type = value.GetType(); type != null; type = type.BaseType)
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                field.SetValue(result, copy(field.GetValue(value), copies));
        return result;
    }
}
