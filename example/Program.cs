// The start: the host's part. Opens a scene, keeps one Loom and one ApplicationHandler alive, runs frames at
// 60 a second and turns the lines of standard input into taps, drags, drops, typing and scene loads.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Main loads the first scene and then drives the frames itself. A background thread feeds the
/// lines of standard input into a queue. Each frame the loop either counts down a pending wait or
/// takes at most one queued line through Run, then calls Engine.Step. Run returns how many frames
/// to hold off further lines, and only `wait` sets that count. When input ends and the queue
/// drains, the loop asks the application to quit and stops once Engine.quit is set; Found and Show
/// look objects up and print them, going only by active objects.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // No byte-order mark, so the output starts directly with the first printed line.
        Console.OutputEncoding = new System.Text.UTF8Encoding(false);
        Scenes.Register();
        Scenes.KeepHost();
        // Scenes and the host must exist before the first load; with no argument the scene
        // "test_main", built by Scenes.Login, opens.
        Engine.Load(args.Length > 0 ? args[0] : "test_main");

        var lines = new BlockingCollection<string>();
        // Console.ReadLine blocks, so reading happens off the frame loop; as a background thread
        // it does not keep the process alive.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            // Marks the end of input, so the loop sees IsCompleted once every queued line has been
            // taken.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        int waitFrames = 0;
        while (!Engine.quit)
        {
            string line;
            // While a wait runs, queued lines stay untouched; otherwise one line at most is taken
            // per frame.
            if (waitFrames > 0) waitFrames--;
            else if (lines.TryTake(out line)) waitFrames = Run(line);
            else if (lines.IsCompleted) Application.Quit();
            if (Engine.quit) break;
            Engine.Step();
            // Target time of this frame in ms: frameCount 120 with step 1/60 gives 2000, so at
            // 1985 ms elapsed it sleeps 15; when behind, it does not sleep and catches up.
            int ahead = (int)(Engine.frameCount * Engine.step * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
        // Exits even while the reader thread is still blocked on input.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Runs one command; returns the frames to wait before the next.</summary>
    public static int Run(string line)
    {
        // At most three parts, the last keeping its inner spaces: "drag Ball 10 -5" gives drag,
        // Ball and "10 -5".
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return 0;
        string name = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "wait":
                // Seconds divided by the frame step, truncated toward zero, so any time below one
                // step yields 0.
                return (int)(float.Parse(name, CultureInfo.InvariantCulture) / Engine.step);
            case "load":
                Application.LoadLevel(name);
                return 0;
            case "quit":
                Application.Quit();
                return 0;
            case "show":
                // Without a name, every root object is printed with its subtree.
                if (name == null) foreach (var root in Engine.Roots()) Show(root, 0);
                else if (Found(name)) Show(GameObject.Find(name), 0);
                return 0;
        }
        // Every other command needs an active object of that name; an unknown command without one
        // gets only the not-found message or nothing.
        if (name == null || !Found(name)) return 0;
        GameObject go = GameObject.Find(name);
        string rest = words.Length > 2 ? words[2] : string.Empty;
        // Stays true for commands that cannot refuse, so only click, drag and drop can print the
        // takes-no-input line.
        bool taken = true;
        switch (words[0])
        {
            case "click":
                taken = UICamera.Click(go);
                break;
            case "drag":
                string[] d = rest.Split(' ');
                // x and y come from the first two space-separated parts of rest, parsed in
                // invariant culture so a dot is always the decimal mark.
                taken = UICamera.Drag(go, new Vector3(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture), 0));
                break;
            case "drop":
                if (Found(rest)) taken = UICamera.Drop(go, GameObject.Find(rest));
                break;
            case "type":
                // UIInput wins when an object carries both components.
                if (go.GetComponent<UIInput>() != null) go.GetComponent<UIInput>().value = rest;
                else if (go.GetComponent<UILabel>() != null) go.GetComponent<UILabel>().text = rest;
                break;
            case "slide":
                go.GetComponent<UISlider>().value = float.Parse(rest, CultureInfo.InvariantCulture);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        if (!taken) Console.WriteLine(name + " takes no input");
        return 0;
    }

    static bool Found(string name)
    {
        // GameObject.Find returns only active objects, so inactive ones count as not found.
        if (GameObject.Find(name) != null) return true;
        Console.WriteLine("no active object named " + name);
        return false;
    }

    /// <summary>The active objects, one a line, indented, with a label's text, a sprite's name and the local position.</summary>
    static void Show(GameObject go, int depth)
    {
        // An inactive object hides its whole subtree, since the recursion stops here.
        if (!go.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + go.name;
        var label = go.GetComponent<UILabel>();
        if (label != null && label.enabled) line += " \"" + label.text + "\"";
        var sprite = go.GetComponent<UISprite>();
        // Empty sprite names are left out of the line.
        if (sprite != null && sprite.enabled && sprite.spriteName != string.Empty) line += " [" + sprite.spriteName + "]";
        var input = go.GetComponent<UIInput>();
        if (input != null) line += " <" + input.value + ">";
        Vector3 p = go.transform.localPosition;
        // A zero position is left out of the line.
        if (p != Vector3.zero) line += " " + p;
        Console.WriteLine(line);
        foreach (Transform child in go.transform) Show(child.gameObject, depth + 1);
    }
}
