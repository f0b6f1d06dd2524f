/*
 * Runs the game's scenes without a person at the screen and drives them from text commands. Start
 * registers every public, static, parameterless void method of Scenes under its lower-case name,
 * seeds Random, loads the chosen scene and runs one frame. After that, each line goes through
 * Execute, which picks a gesture, message, input change, wait or report. The gestures share
 * Input's mouse and touch state: Finger sets it and Lift clears it, with Engine frames run in
 * between so the scripts can read it. Find resolves names, including the NAME#N form, for every
 * command that takes an object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part that Unity and NGUI play in the game: it builds the scenes, runs the frame loop
/// and delivers the user's fingers, keys and tilt. All behaviour is the scripts' own.
/// </summary>
public static class Host
{
    /// <summary>
    /// Number of moving frames in a drag, pinch or swipe. With 8, each step covers an eighth of the
    /// way.
    /// </summary>
    const int DragFrames = 8;

    /// <summary>
    /// Uses the same filter as Start, so it lists exactly the names Start registers; Fernfind, for
    /// example, is listed as fernfind.
    /// </summary>
    public static IEnumerable<string> SceneNames()
    {
        return typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Where(m => m.GetParameters().Length == 0 && m.ReturnType == typeof(void)).Select(m => m.Name.ToLowerInvariant());
    }

    /// <summary>Registers every scene builder, seeds Random and loads the scene.</summary>
    public static void Start(string scene, int seed = 1)
    {
        // The engine is reset before any scene is registered or loaded.
        Engine.Reset();
        foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.GetParameters().Length == 0 && m.ReturnType == typeof(void)))
        {
            // Copying the loop variable gives each lambda its own method to invoke.
            MethodInfo build = m;
            Engine.RegisterScene(m.Name.ToLowerInvariant(), () => build.Invoke(null, null));
        }
        // Seeding before the load makes Random draws during loading and later frames repeat for
        // the same seed.
        UnityEngine.Random.InitState(seed);
        Engine.LoadScene(scene);
        // One frame runs straight after the load, before the first command is read.
        Engine.Frame();
    }

    /// <summary>The first object of that name in scene order; NAME#N is the Nth, as in Sticker(Clone)#2.</summary>
    public static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#'), n;
        // hash > 0 keeps a name that starts with '#' whole. For "Sticker(Clone)#2", the split is
        // at the last '#', n is 2, and Skip(1) returns the second Sticker(Clone). #0 or a negative
        // N skips nothing and gives the first match. A suffix that is not a number falls through
        // to an exact match on the whole string.
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
            return Engine.SceneObjects().Where(g => g.name == name.Substring(0, hash)).Skip(n - 1).FirstOrDefault();
        return Engine.SceneObjects().FirstOrDefault(g => g.name == name);
    }

    /// <summary>Where the object shows on screen: UI transforms are in pixels, others through the main camera.</summary>
    public static Vector2 ScreenPoint(GameObject go)
    {
        Camera cam = Camera.main;
        // A RectTransform's position is taken as pixels unchanged. Without a main camera, every
        // object falls back to its world x and y; the Vector2 conversion drops z.
        if (go.transform is RectTransform || cam == null) return go.transform.position;
        return cam.WorldToScreenPoint(go.transform.position);
    }

    public static string Execute(string line)
    {
        // Empty entries are dropped, so "tap  Ball" reads like "tap Ball", and a blank line
        // returns "".
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        try
        {
            switch (w[0])
            {
                // "tap NAME X Y" taps at a given screen point. With fewer than four words the
                // object's own ScreenPoint is used, so "tap NAME X" ignores X.
                case "tap": return w.Length >= 4 ? Tap(w[1], new Vector2(Number(w[2]), Number(w[3]))) : Tap(w[1]);
                case "drag": return Drag(w[1], w[2]);
                // The optional fourth word goes through Arg, so "send Board SetLevel 2" passes the
                // int 2.
                case "send": return Send(w[1], w[2], w.Length > 3 ? Arg(w[3]) : null);
                // key and tilt only set input, then run one frame so the scripts can read it.
                case "key": Input.SetAxis(w[1], Number(w[2])); Engine.Frame(); return "";
                case "tilt": Input.acceleration = new Vector3(Number(w[1]), Number(w[2]), 0); Engine.Frame(); return "";
                case "pinch": return Pinch(w[1], Number(w[2]), Number(w[3]));
                case "swipe": Swipe(new Vector2(Number(w[1]), Number(w[2])), new Vector2(Number(w[3]), Number(w[4]))); return "";
                case "wait": Engine.Run(Number(w[1])); return "";
                case "show": return w.Length > 1 ? Show(w[1]) : Show();
                default: return "unknown command " + w[0] + " (tap, drag, pinch, send, key, tilt, swipe, wait, show, quit)";
            }
        }
        catch (IndexOutOfRangeException)
        {
            // A command that is short of words throws IndexOutOfRangeException on w[n], which
            // becomes this message.
            return "missing arguments for " + w[0];
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" read as a half whatever the machine's locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Tries int, then float, then bool, and otherwise keeps the string: "3" gives int 3, "3.5"
    /// float 3.5, "True" a bool, and "left" stays a string. Trying int first keeps whole numbers as
    /// ints.
    /// </summary>
    static object Arg(string s)
    {
        int i; float f; bool b;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        if (bool.TryParse(s, out b)) return b;
        return s;
    }

    /// <summary>
    /// Puts one finger down in both forms a script may read: the mouse position with the button
    /// held, and a single touch in the given phase.
    /// </summary>
    static void Finger(Vector2 at, TouchPhase phase)
    {
        Input.mousePosition = new Vector3(at.x, at.y, 0);
        Input.SetTouches(new Touch { position = at, phase = phase });
        Input.SetMouseButton(true);
    }

    static void Lift()
    {
        Input.SetTouches();
        Input.SetMouseButton(false);
    }

    /// <summary>A finger on the object: OnPress(true), a frame, OnPress(false) and OnClick, as NGUI sends them.</summary>
    public static string Tap(string name, Vector2? at = null)
    {
        GameObject go = Find(name);
        if (go == null) return "no object named " + name;
        Vector2 point = at ?? ScreenPoint(go);
        Collider[] colliders = go.GetComponents<Collider>();
        // When every collider is switched off, the tap hits nothing, but a frame still runs. An
        // object with no colliders at all is tapped anyway.
        if (colliders.Length > 0 && colliders.All(c => !c.enabled)) { Engine.Frame(); return "the tap on " + name + " hit nothing: its colliders are switched off"; }
        // Each raycast filter is asked with a null camera. If any one refuses, the tap stops
        // before a finger goes down.
        foreach (ICanvasRaycastFilter filter in go.GetComponents<ICanvasRaycastFilter>())
            if (!filter.IsRaycastLocationValid(point, null)) { Engine.Frame(); return "the tap on " + name + " was refused by its raycast filter"; }
        Finger(point, TouchPhase.Began);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        // This frame separates press from release, so a script polling input sees the Began touch
        // and the held button before the Ended one.
        Engine.Frame();
        Finger(point, TouchPhase.Ended);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        // OnClick comes after OnPress(false) on the same object, and none of the three messages
        // needs a receiver.
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        // Lift comes before the last frame, so that frame sees no finger.
        Lift();
        Engine.Frame();
        return "";
    }

    /// <summary>Press on an object, move to the target's screen point over a few frames, release there.</summary>
    public static string Drag(string name, string target)
    {
        GameObject go = Find(name), to = Find(target);
        if (go == null || to == null) return "no object named " + (go == null ? name : target);
        // Both points are fixed once, so if the target moves during the drag, the finger still
        // ends at its starting point.
        Vector2 from = ScreenPoint(go), end = ScreenPoint(to);
        Finger(from, TouchPhase.Began);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
        for (int i = 1; i <= DragFrames; i++)
        {
            // Going from (100, 100) to (500, 300), step 1 is at (150, 125), and step 8 lands
            // exactly on the end.
            Finger(Vector3.Lerp(from, end, (float)i / DragFrames), TouchPhase.Moved);
            Engine.Frame();
        }
        Finger(end, TouchPhase.Ended);
        // The Unity bool test skips the release message if the pressed object was destroyed
        // mid-drag. A drag never sends OnClick.
        if (go) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Lift();
        Engine.Frame();
        return "";
    }

    /// <summary>Two fingers on the object turn by the degrees and spread by the factor over a few frames, then lift.</summary>
    public static string Pinch(string name, float degrees, float factor)
    {
        GameObject go = Find(name);
        if (go == null) return "no object named " + name;
        Vector2 at = ScreenPoint(go);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        for (int i = 0; i <= DragFrames; i++)
        {
            float t = (float)i / DragFrames;
            // The arm turns by degrees·t and grows from 50 pixels to 50·factor. With degrees 90
            // and factor 2, at i = 4 (t = 0.5) it is turned 45° and 75 long, so the two fingers
            // sit about 53 pixels up-right and down-left of the centre.
            Vector2 arm = Quaternion.Euler(0, 0, degrees * t) * Vector3.right * (50 * Mathf.Lerp(1, factor, t));
            // Step 0 puts both fingers down with Began, and the other eight move them: nine frames
            // in all.
            TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
            Input.mousePosition = at - arm;
            // The second touch carries fingerId 1, and the mouse follows the first finger.
            Input.SetTouches(new Touch { position = at - arm, phase = phase }, new Touch { fingerId = 1, position = at + arm, phase = phase });
            Input.SetMouseButton(true);
            Engine.Frame();
        }
        if (go) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Lift();
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Moves a bare finger between two screen points and sends no messages. The Ended touch stays
    /// set through one frame before Lift clears it.
    /// </summary>
    public static void Swipe(Vector2 from, Vector2 to)
    {
        Finger(from, TouchPhase.Began);
        Engine.Frame();
        for (int i = 1; i <= DragFrames; i++)
        {
            Finger(Vector3.Lerp(from, to, (float)i / DragFrames), TouchPhase.Moved);
            Engine.Frame();
        }
        Finger(to, TouchPhase.Ended);
        Engine.Frame();
        Lift();
    }

    /// <summary>SendMessage as a UI button message or an animation event would.</summary>
    public static string Send(string name, string method, object arg = null)
    {
        GameObject go = Find(name);
        if (go == null) return "no object named " + name;
        if (arg == null) go.SendMessage(method);
        else go.SendMessage(method, arg);
        Engine.Frame();
        return "";
    }

    /// <summary>Each active object, its world position and what it shows.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Only objects active in the hierarchy are listed, in scene order, one line each.
        foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            sb.Append(go.name).Append(' ').Append(go.transform.position);
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            // A sprite is named only when its renderer is present and enabled and holds a sprite.
            if (sr && sr.enabled && sr.sprite != null) sb.Append(" sprite ").Append(sr.sprite.name);
            UILabel label = go.GetComponent<UILabel>();
            if (label) sb.Append(" text \"").Append(label.text).Append('"');
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio && audio.isPlaying) sb.Append(" playing ").Append(audio.clip.name);
            sb.AppendLine();
        }
        // TrimEnd removes the newline after the last object.
        return sb.ToString().TrimEnd();
    }

    /// <summary>The object's components with their public fields and properties.</summary>
    public static string Show(string name)
    {
        GameObject go = Find(name);
        if (go == null) return "no object named " + name;
        StringBuilder sb = new StringBuilder(go.name + (go.activeInHierarchy ? "" : " (inactive)") + "\n");
        foreach (Component c in go.GetComponents<Component>())
        {
            sb.Append("  ").AppendLine(c.GetType().Name);
            Type t = c.GetType();
            // Static fields are included, so a static field shows under every component of that
            // type.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                sb.Append("    ").Append(f.Name).Append(" = ").AppendLine(Describe(f.GetValue(c)));
            // Properties declared directly on Component or UnityEngine.Object are left out.
            // Indexers are skipped because GetValue without index arguments cannot read them.
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object) && p.GetIndexParameters().Length == 0))
            {
                object value;
                // A getter that throws drops only that property, not the rest of the listing.
                try { value = p.GetValue(c); } catch (Exception) { continue; }
                sb.Append("    ").Append(p.Name).Append(" = ").AppendLine(Describe(value));
            }
        }
        return sb.ToString().TrimEnd();
    }

    static string Describe(object value)
    {
        // Unity objects are tested with their own bool operator, so a destroyed object reads
        // "null" even though the reference is not null.
        if (value is UnityEngine.Object) return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
        // Arrays are described element by element, recursively, for example [Coin, null, 3].
        if (value is Array) return "[" + string.Join(", ", ((Array)value).Cast<object>().Select(Describe)) + "]";
        return value == null ? "null" : value.ToString();
    }
}
