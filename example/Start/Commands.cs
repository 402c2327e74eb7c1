// The start's typed commands: each one a user input or device event, as DESIGN.md lists them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Vuforia;

static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    // Fingers dragging a scroll view: where and when each was last, and whether it has moved.
    static readonly Dictionary<int, (ScrollRect view, Vector2 at, float time, bool moved)> drags = new Dictionary<int, (ScrollRect, Vector2, float, bool)>();
    // The pointer-up wiring of what each finger went down on.
    static readonly Dictionary<int, PointerUp> ups = new Dictionary<int, PointerUp>();

    // Runs one command; returns the seconds the queue is held for.
    public static float Run(string line)
    {
        int space = line.IndexOf(' ');
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        string[] a = Words(rest, 4);
        switch (space < 0 ? line : line.Substring(0, space))
        {
            case "send":
                a = Words(rest, 3);
                Send(a[0], a[1], a.Length > 2 ? a[2] : null);
                break;
            case "click": Click(Words(rest, 1)[0]); break;
            case "type":
                a = Words(rest, 2);
                InputField field = Find(a[0])?.GetComponent<InputField>();
                if (field == null) break;
                field.text = a.Length > 1 ? a[1] : "";
                field.onEndEdit.Invoke(field.text);
                break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true)); break;
            case "touch":
                // A finger going down presses the topmost target under it, and the nearest pointer-down wiring and scroll view
                // from it up its parents, as Unity's EventSystem does.
                int finger = int.Parse(a[0]);
                Vector2 at = new Vector2(F(a[1]), F(a[2]));
                bool down = !Enumerable.Range(0, Input.touchCount).Any(i => Input.GetTouch(i).fingerId == finger);
                Input.SetTouch(finger, at);
                GameObject top = down ? Top(at) : null;
                if (top != null)
                {
                    top.GetComponentInParent<PointerDown>()?.onPointerDown.Invoke();
                    ups[finger] = top.GetComponentInParent<PointerUp>();
                    ScrollRect view = top.GetComponentInParent<ScrollRect>();
                    if (view != null) { view.velocity = Vector2.zero; drags[finger] = (view, at, Time.time, false); }
                }
                else if (drags.TryGetValue(finger, out var d))
                {
                    // A finger that went down on a scroll view drags its content along and raises the view's drag wiring.
                    RectTransform r = d.view.viewport != null ? d.view.viewport : (RectTransform)d.view.transform;
                    d.view.horizontalNormalizedPosition = Mathf.Clamp01(d.view.horizontalNormalizedPosition - (at.x - d.at.x) / (d.view.content.rect.width - r.rect.width));
                    d.view.velocity = (at - d.at) / Mathf.Max(Time.time - d.time, 0.001f);
                    drags[finger] = (d.view, at, Time.time, true);
                    d.view.GetComponent<Drag>()?.onDrag.Invoke();
                }
                break;
            case "release":
                finger = int.Parse(a[0]);
                Input.EndTouch(finger);
                if (ups.Remove(finger, out var u)) u?.onPointerUp.Invoke();
                if (drags.Remove(finger, out var e) && e.moved) e.view.GetComponent<Drag>()?.onEndDrag.Invoke();
                break;
            case "gyro": Input.gyro.attitude = new Quaternion(F(a[0]), F(a[1]), F(a[2]), F(a[3])); break;
            case "focus":
                bool focus = bool.Parse(a[0]);
                Application.isFocused = focus;
                foreach (MonoBehaviour mb in All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
                {
                    MethodInfo m = mb.GetType().GetMethod("OnApplicationFocus", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (m != null && mb.enabled) m.Invoke(mb, new object[] { focus });
                }
                break;
            case "marker":
                var status = a[0] == "found" ? TrackableBehaviour.Status.TRACKED
                    : a[0] == "extended" ? TrackableBehaviour.Status.EXTENDED_TRACKED : TrackableBehaviour.Status.NOT_FOUND;
                Console.WriteLine("marker: " + TrackableBehaviour.SetStatusOfAll(status) + " target(s) changed");
                break;
            case "set":
                a = rest.Split('=');
                Environment.SetEnvironmentVariable(a[0].Trim(), a[1].Trim());
                break;
            case "wait": return F(a[0]);
            case "screen": Screen(); break;
            default: Console.WriteLine("unknown command"); break;
        }
        return 0;
    }

    // Splits on spaces into at most n words, the last taking the rest; "quoted words" may hold spaces.
    static string[] Words(string s, int n)
    {
        var words = new List<string>();
        s = s.Trim();
        while (s.Length > 0)
        {
            bool quoted = s[0] == '"' && s.IndexOf('"', 1) > 0;
            int end = quoted ? s.IndexOf('"', 1) : s.IndexOf(' ');
            if (words.Count == n - 1 || end < 0) { words.Add(quoted && end == s.Length - 1 ? s.Substring(1, end - 1) : s); break; }
            words.Add(quoted ? s.Substring(1, end - 1) : s.Substring(0, end));
            s = s.Substring(end + 1).Trim();
        }
        return words.ToArray();
    }

    static float F(string s) { return float.Parse(s, Inv); }

    // Every object of the scene in hierarchy order; with shownOnly, what the screen shows: active, not inside a menu whose
    // animator is out of its "_Open" state (a closed menu is off the screen).
    static IEnumerable<GameObject> All(bool shownOnly = false)
    {
        var stack = new Stack<Transform>(Player.SceneObjects.Select(g => g.transform).Reverse());
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            Animator menu = t.GetComponent<Animator>();
            if (shownOnly && (!t.gameObject.activeInHierarchy
                || (menu != null && !menu.GetCurrentAnimatorStateInfo(0).IsName(menu.runtimeAnimatorController.name + "_Open")))) continue;
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
        }
    }

    // A UI element is shown when its rect (screen pixels) overlaps the screen; movers slide panels off it.
    static bool OnScreen(GameObject go)
    {
        var b = Bounds(go);
        return b == null || (b.Value.x1 > 0 && b.Value.x0 < UnityEngine.Screen.width && b.Value.y1 > 0 && b.Value.y0 < UnityEngine.Screen.height);
    }

    static bool Contains(GameObject go, Vector2 at)
    {
        var b = Bounds(go);
        return b != null && at.x >= b.Value.x0 && at.x <= b.Value.x1 && at.y >= b.Value.y0 && at.y <= b.Value.y1;
    }

    // A UI element's rect in screen pixels; null for an object that is no UI element.
    static (float x0, float x1, float y0, float y1)? Bounds(GameObject go)
    {
        RectTransform rt = go.transform as RectTransform;
        if (rt == null) return null;
        Rect r = rt.rect;
        Vector3 p = rt.position, s = rt.lossyScale;
        return (p.x + r.xMin * s.x, p.x + r.xMax * s.x, p.y + r.yMin * s.y, p.y + r.yMax * s.y);
    }

    // The topmost raycast target under a screen point: the last shown one in drawing order (later siblings draw on top). Images that
    // are raycast targets and elements with a handler (in a scene they carry a graphic) stop the ray; plain texts let it through.
    static GameObject Top(Vector2 at)
    {
        return All(true).LastOrDefault(g => Contains(g, at) && (g.GetComponent<Graphic>() is Graphic r && r.raycastTarget && !(r is Text)
            || g.GetComponent<Selectable>() != null || g.GetComponent<PointerDown>() != null || g.GetComponent<ScrollRect>() != null));
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name) ?? All().FirstOrDefault(g => g.name == name);
        if (go == null) Console.WriteLine("no such object");
        return go;
    }

    static void Send(string name, string method, string arg)
    {
        GameObject go = Find(name);
        if (go == null) return;
        if (arg == null) { go.SendMessage(method); return; }
        MethodInfo m = go.GetComponents<MonoBehaviour>()
            .Select(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1))
            .FirstOrDefault(x => x != null);
        Type type = m == null ? typeof(string) : m.GetParameters()[0].ParameterType;
        go.SendMessage(method, type == typeof(string) ? arg : Convert.ChangeType(arg, type, Inv));
    }

    static string Label(Component c)
    {
        Text t = c.GetComponentInChildren<Text>();
        return t == null ? "" : t.text;
    }

    // Clicks a shown, interactable button or toggle that nothing shown covers at its centre; other buttons do not count, as the
    // stand-in lays out no layout groups and side-by-side buttons overlap.
    static void Click(string label)
    {
        GameObject cover = null;
        foreach (GameObject go in All(true).Where(OnScreen))
        {
            Selectable s = go.GetComponent<Button>() ?? (Selectable)go.GetComponent<Toggle>();
            if (s == null || !s.IsInteractable()) continue;
            if (go.name != label && !go.GetComponentsInChildren<Text>().Any(t => t.text == label)) continue;
            var r = Bounds(go);
            GameObject top = r == null ? go : Top(new Vector2((r.Value.x0 + r.Value.x1) / 2, (r.Value.y0 + r.Value.y1) / 2));
            if (top.GetComponentInParent<Selectable>() == null) { cover = top; continue; }
            Button b = s as Button;
            if (b != null) b.onClick.Invoke();
            else ((Toggle)s).isOn = !((Toggle)s).isOn;
            return;
        }
        Console.WriteLine(cover == null ? "no such button" : "no such button: covered by " + Path(cover.transform));
    }

    static string V(Vector3 v) { return string.Format(Inv, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z); }

    static string Pose(Transform t)
    {
        return "pos=" + V(t.position) + " rot=" + V(t.eulerAngles) + " scale=" + V(t.lossyScale);
    }

    // Where a world point shows on the screen, in pixels (z: its distance along the view).
    static Vector3 ToScreen(Camera cam, Vector3 world)
    {
        Vector3 v = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
        float h = (float)Math.Tan(cam.fieldOfView * Math.PI / 360) * v.z;
        return new Vector3((v.x / (h * cam.aspect) + 1) / 2 * UnityEngine.Screen.width, (v.y / h + 1) / 2 * UnityEngine.Screen.height, v.z);
    }

    // The turn a billboard shader gives the button: its material's _Billboard_Matrix (a camera's rotation, z flipped).
    static string Billboard(GameObject go)
    {
        Material m = go.GetComponent<MeshRenderer>().sharedMaterial;
        if (m == null || !m.HasProperty("_Billboard_Matrix")) return "";
        Matrix4x4 b = m.GetMatrix("_Billboard_Matrix");
        return " billboard=" + V(Quaternion.LookRotation(new Vector3(-b.m02, -b.m12, -b.m22), new Vector3(b.m01, b.m11, b.m21)).eulerAngles);
    }

    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

    static string OneLine(string s) { return s.Replace("\r", "").Replace("\n", "\\n"); }

    // Prints what the screen shows: texts, buttons, toggles, images, marker targets, the camera, placed models and doors.
    static void Screen()
    {
        Transform models = ExternalAssetController.instance == null ? null : ExternalAssetController.instance.Models;
        foreach (GameObject go in All(true).Where(OnScreen))
        {
            Transform t = go.transform;
            Text text = go.GetComponent<Text>();
            Selectable s = go.GetComponent<Selectable>();
            // A button's or toggle's own text is its label, shown on its line.
            if (text != null && s == null && (t.parent == null || t.parent.GetComponent<Selectable>() == null))
                Console.WriteLine("text " + Path(t) + ": " + OneLine(text.text));
            // Images (a button's own only when tinted): a texture's size and the aspect its parent's fitter keeps, a named
            // sprite and where it is, a tint.
            Image image = go.GetComponent<Image>();
            RawImage raw = go.GetComponent<RawImage>();
            Graphic graphic = (Graphic)image ?? raw;
            AspectRatioFitter fit = t.parent == null ? null : t.parent.GetComponent<AspectRatioFitter>();
            if (graphic != null && (s == null || graphic.color != Color.white))
                Console.WriteLine("image " + Path(t) + (raw != null && raw.texture != null ? " " + raw.texture.width + "x" + raw.texture.height : "")
                    + (raw != null && fit != null ? string.Format(Inv, " aspect={0:F2}", fit.aspectRatio) : "")
                    + (image != null && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name) ? " \"" + image.sprite.name + "\" pos=" + V(t.position) : "")
                    + (graphic.color == Color.white ? "" : " color=" + graphic.color));
            if (s is InputField) Console.WriteLine("input " + Path(t) + ": " + OneLine(((InputField)s).text));
            else if (s != null)
                Console.WriteLine((s is Button ? "button " : "toggle ") + Path(t) + " \"" + OneLine(Label(s)) + "\""
                    + (s is Toggle ? (((Toggle)s).isOn ? " on" : " off") : "") + (s.IsInteractable() ? "" : " disabled"));
            foreach (TrackableBehaviour target in go.GetComponents<TrackableBehaviour>())
                Console.WriteLine("target " + Path(t) + " \"" + target.TrackableName + "\" " + target.CurrentStatus);
            // Placed models, their parts, and what their containers show (the model, a spinner while it downloads);
            // a model whose renderers are all switched off (its marker lost) is hidden.
            Renderer[] parts = go.GetComponentsInChildren<Renderer>();
            if (go.name == "model" || t.parent?.name == "model" || (models != null && (t.parent == models || t.parent?.parent == models) && go.name != "ImageTargetFound"))
                Console.WriteLine("model " + Path(t) + " " + Pose(t) + (go.GetComponent<BoxCollider>() != null ? " collider" : "")
                    + (parts.Length > 0 && !parts.Any(r => r.enabled) ? " hidden" : ""));
            ObjectAnimationController door = go.GetComponent<ObjectAnimationController>();
            if (door != null)
                Console.WriteLine("door " + Path(door.AnimatedObjectAtStart) + " " + Pose(door.AnimatedObjectAtStart) + string.Format(Inv, " progress={0:F2}", door.animationProgress)
                    + (door.RootObjectHiddenAtStart == null ? "" : door.RootObjectHiddenAtStart.activeSelf ? " inside=shown" : " inside=hidden"));
            if (go.GetComponent<WorldButton>() != null && Camera.main != null)
                Console.WriteLine("world button " + Path(t) + " " + Pose(t) + " screen=" + V(ToScreen(Camera.main, t.position)) + Billboard(go));
        }
        if (Camera.main != null)
            Console.WriteLine("camera " + Path(Camera.main.transform) + " " + Pose(Camera.main.transform) + (VuforiaRenderer.Instance.IsPaused ? " video paused" : ""));
        Console.WriteLine("end screen");
    }
}
