using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The host: builds the scene, runs the frames, and plays the commands read from standard input.
public static class Program
{
    const float Frame = 1f / 60;
    static Transform uiRoot;

    public static void Main()
    {
        uiRoot = Scene.Build().UIRoot;
        PlayerLoop.Step(Frame);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + string.Join(" ", w));
            if (w[0] == "quit") break;
            Console.WriteLine(Run(w));
        }
        PlayerLoop.Quit();
    }

    static string Run(string[] w)
    {
        string arg = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "wait":
                float s;
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) break;
                for (int i = (int)Math.Round(s / Frame); i > 0; i--) PlayerLoop.Step(Frame);
                return "waited " + arg + "s";
            case "click":
                int n = 1;
                if (arg == "" || w.Length > 2 && !int.TryParse(w[2], out n)) break;
                var hits = Pressable().Where(b => Ends(Path(b.transform, uiRoot), arg)).ToList();
                if (n < 1 || n > hits.Count) return "no pressable button " + arg + (n > 1 ? " " + n : "");
                var button = hits[n - 1];
                string name = Name(button, Pressable(), uiRoot);
                // As Unity's event system does, an exception in a listener is logged and play goes on.
                try { button.onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                PlayerLoop.Step(Frame);
                return "clicked " + name;
            case "swipe":
                int dx;
                if (!int.TryParse(arg, out dx)) break;
                var at = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Input.SetTouch(TouchPhase.Began, at);
                PlayerLoop.Step(Frame);
                for (int i = 1; i <= 6; i++)
                {
                    Input.SetTouch(TouchPhase.Moved, at + new Vector2(dx * i / 6f, 0));
                    PlayerLoop.Step(Frame);
                }
                Input.SetTouch(TouchPhase.Ended, at + new Vector2(dx, 0));
                PlayerLoop.Step(Frame);
                Input.ClearTouches();
                return "swiped " + dx + "px";
            case "focus":
                if (arg != "on" && arg != "off") break;
                PlayerLoop.SendFocus(arg == "on");
                return "focus " + arg;
            case "screen":
                var views = Views();
                return views.Count == 0 ? "no screens" : string.Join("\n", views.Select(Describe));
        }
        return "commands: wait S | click NAME [N] | swipe DX | focus on|off | screen | quit";
    }

    // The open screens, top first: active views with a canvas under the UI root, by canvas order (a
    // nested canvas counts only with overrideSorting), later-drawn first among equals.
    static List<UIBase> Views()
    {
        var found = new List<(UIBase view, int order, int index)>();
        void Walk(Transform t, int order, bool top)
        {
            if (!t.gameObject.activeSelf) return;
            var view = t.GetComponent<UIBase>();
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && (top || canvas.overrideSorting)) order = canvas.sortingOrder;
            if (view != null && canvas != null) found.Add((view, order, found.Count));
            foreach (Transform c in t) Walk(c, order, top && canvas == null);
        }
        foreach (Transform c in uiRoot) Walk(c, 0, true);
        return found.OrderByDescending(f => f.order).ThenByDescending(f => f.index).Select(f => f.view).ToList();
    }

    // The screen that an object is shown on: its nearest ancestor view with a canvas.
    static UIBase ScreenOf(Transform t)
    {
        while (t.GetComponent<Canvas>() == null || t.GetComponent<UIBase>() == null) t = t.parent;
        return t.GetComponent<UIBase>();
    }

    // The components of type T active on a screen, leaving out the screens nested in it.
    static IEnumerable<T> Own<T>(UIBase view) where T : Component
    {
        return view.GetComponentsInChildren<T>().Where(c => ScreenOf(c.transform) == view);
    }

    // The buttons that can be pressed, top screen first, in hierarchy order: the order `click NAME N` counts in.
    static List<Button> Pressable()
    {
        return Views().SelectMany(v => Own<Button>(v)).Where(b => b.interactable && b.enabled).ToList();
    }

    // One screen: its labels with their text, the buttons that can be pressed, and the other things shown
    // (leaf objects, with the fill of a part-filled image; alike ones counted).
    static string Describe(UIBase view)
    {
        var root = view.transform;
        var labels = Own<Text>(view).Where(t => t.enabled).ToList();
        var marks = Own<Transform>(view).Where(t => t.childCount == 0 && t.GetComponent<Text>() == null && t.GetComponent<Button>() == null).ToList();
        var pressable = Pressable();
        return "[" + view.GetType().Name + "]"
            + " labels: " + List(labels.Where(t => t.text != "").Select(t => Name(t, labels, root) + "=" + t.text.Replace("\n", " ")))
            + " | buttons: " + List(pressable.Where(b => ScreenOf(b.transform) == view).Select(b => Name(b, pressable, uiRoot)))
            + " | shown: " + List(marks.Select(t => Name(t, marks, root, false) + Fill(t)).GroupBy(m => m).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : "")));
    }

    static string Fill(Transform t)
    {
        var image = t.GetComponent<Image>();
        return image != null && image.fillAmount < 1 ? "=" + (int)(image.fillAmount * 100) + "%" : "";
    }

    static string List(IEnumerable<string> items)
    {
        string s = string.Join(", ", items);
        return s == "" ? "-" : s;
    }

    // The shortest end of the path that tells this one apart from the others, ranked when the paths are alike.
    static string Name<T>(T item, List<T> all, Transform root, bool ranked = true) where T : Component
    {
        var paths = all.Select(c => Path(c.transform, root)).ToList();
        string path = Path(item.transform, root);
        int same = paths.Count(p => p == path);
        string[] parts = path.Split('/');
        for (int k = 1; ; k++)
        {
            string end = string.Join("/", parts.Skip(parts.Length - k));
            var matches = all.Where((c, i) => Ends(paths[i], end)).ToList();
            if (matches.Count == same) return same == 1 || !ranked ? end : end + " " + (matches.IndexOf(item) + 1);
        }
    }

    // Names along the path below root, copies named as their originals.
    static string Path(Transform t, Transform root)
    {
        string name = t.name.Replace("(Clone)", "");
        return t.parent == null || t.parent == root ? name : Path(t.parent, root) + "/" + name;
    }

    static bool Ends(string path, string end)
    {
        return path == end || path.EndsWith("/" + end);
    }
}
