// The host: loads the first scene, runs frames and plays the commands read from standard input.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Seconds passed to Engine.Run after start-up and after every command, the same call that wait
    /// SECONDS makes, so each command's effects play out before the next line is read.
    /// </summary>
    const float Settle = 0.6f;

    public static void Main(string[] args)
    {
        // The first argument names the save folder, resolved to a full path. Without an argument,
        // a "save" folder under the working directory is used, and it is created if missing.
        string dir = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(dir);
        // persistentDataPath is pointed at that folder before any scene is registered or loaded.
        Application.persistentDataPath = dir;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(Settle);
        string line;
        // Reads lines until end of input or until the engine reports a quit request. Blank lines
        // and lines starting with # are skipped, and every other line is echoed after "> " before
        // it runs.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Bad numbers, a wrong argument count, an unknown verb or an unknown key name raise
            // FormatException or ArgumentException, which print the usage line. Any other
            // exception is not caught here.
            try { Play(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("usage: click NAME | drag X1 Y1 X2 Y2 | key KEY | wait SECONDS | screen | load SCENE");
            }
            // Skipped once quit is requested, so no further frames run after it.
            if (!Engine.QuitRequested) Engine.Run(Settle);
        }
        Engine.Quit();
    }

    public static void Play(string line)
    {
        // The verb is everything before the first space and rest is the trimmed remainder, so
        // "drag 10 20 30 40" gives verb drag and four numbers. Numbers use the invariant culture,
        // so a dot is always the decimal separator.
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        float[] n = verb == "drag" || verb == "wait"
            ? rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
        switch (verb)
        {
            case "click": Click(rest); break;
            case "drag": if (n.Length != 4) throw new FormatException(); Drag(n[0], n[1], n[2], n[3]); break;
            // Key names match KeyCode case-insensitively, so "key escape" and "key Escape" both
            // press Escape; one frame then runs.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(rest, true)); Engine.Frame(); break;
            case "wait": if (n.Length != 1) throw new FormatException(); Engine.Run(n[0]); break;
            case "screen": foreach (var root in Engine.Roots()) Print(root.transform, 0); break;
            // A numeric argument loads by build index, as in "load 12"; anything else loads by
            // scene name.
            case "load": if (int.TryParse(rest, out int index)) SceneManager.LoadScene(index); else SceneManager.LoadScene(rest); break;
            default: throw new FormatException();
        }
    }

    // The active object so named (or, failing that, the button whose text shows NAME) is tapped during the next frame.
    static void Click(string name)
    {
        var go = GameObject.Find(name);
        Button b = go != null ? go.GetComponent<Button>() : null;
        if (b == null)
            b = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && t.text == name)
                .Select(t => t.GetComponentInParent<Button>()).FirstOrDefault(x => x != null);
        if (b == null) { Console.WriteLine("no such button"); return; }
        bool blocked = false;
        // Walks from the button up to the root. Any CanvasGroup on the way, including one on the
        // button itself, whose interactable is false blocks the click.
        for (var t = b.transform; t != null; t = t.parent) blocked |= t.GetComponent<CanvasGroup>() != null && !t.GetComponent<CanvasGroup>().interactable;
        if (!b.isActiveAndEnabled || !b.interactable || blocked)
        {
            Console.WriteLine("button " + b.name + " is not interactable");
            return;
        }
        // The coroutine runs on the button itself, and Engine.Frame is stepped once after starting
        // it.
        b.StartCoroutine(Tap(b));
        Engine.Frame();
    }

    static IEnumerator Tap(Button b)
    {
        // Yielding once moves the onClick call to the coroutine's first resume instead of running
        // it inside this call.
        yield return null;
        b.onClick.Invoke();
    }

    static void Drag(float x1, float y1, float x2, float y2)
    {
        // Example: "drag 0 0 100 50" sends Began at (0, 0), then ten Moved touches at (10, 5),
        // (20, 10) up to (100, 50), each with delta (10, 5), then Ended at (100, 50). Each touch
        // gets one frame, twelve frames in all.
        const int steps = 10;
        Touch(TouchPhase.Began, x1, y1, 0, 0);
        for (int i = 1; i <= steps; i++)
            Touch(TouchPhase.Moved, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps, (x2 - x1) / steps, (y2 - y1) / steps);
        Touch(TouchPhase.Ended, x2, y2, 0, 0);
    }

    static void Touch(TouchPhase phase, float x, float y, float dx, float dy)
    {
        // Every touch is reported as finger 0, and one frame runs per call.
        Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) });
        Engine.Frame();
    }

    static void Print(Transform t, int depth)
    {
        var g = t.gameObject;
        // An inactive object is skipped together with all of its children.
        if (!g.activeInHierarchy) return;
        // Two spaces of indent per level, so a root's child starts with two spaces.
        string s = new string(' ', depth * 2) + g.name;
        var text = g.GetComponent<Text>();
        if (text != null && text.enabled) s += " \"" + text.text + "\"";
        var image = g.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) s += " (sprite " + image.sprite.name + ")";
        var raw = g.GetComponent<RawImage>();
        if (raw != null && raw.texture != null) s += " (texture " + raw.texture.name + ")";
        if (g.GetComponent<Button>() != null) s += " [button]";
        var group = g.GetComponent<CanvasGroup>();
        // A group with alpha under 0.01 is flagged as invisible, although it is still listed.
        if (group != null && group.alpha < 0.01f) s += " (alpha 0)";
        // World position to one decimal and yaw in whole degrees are shown only for objects with a
        // Collider or a Camera, such as the main camera.
        if (g.GetComponent<Collider>() != null || g.GetComponent<Camera>() != null)
            s += string.Format(CultureInfo.InvariantCulture, " at ({0:F1}, {1:F1}, {2:F1}) yaw {3:F0}", t.position.x, t.position.y, t.position.z, t.eulerAngles.y);
        Console.WriteLine(s);
        foreach (Transform child in t) Print(child, depth + 1);
    }
}
