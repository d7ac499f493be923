// The host's part: builds the scene, reads one command a line and runs the game's frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game
{
    /// <summary>
    /// Each engine step advances a thirtieth of a second, so wait turns seconds into steps: wait 1
    /// runs 30.
    /// </summary>
    const float frame = 1f / 30;
    readonly TextWriter output;
    GameObject dragged;
    public bool quit;

    /// <summary>
    /// The engine's object list is cleared first, so each new Game starts from an empty world. A
    /// seed makes UnityEngine.Random repeatable. The scene is built before the first frame runs.
    /// </summary>
    public Game(TextWriter output, int? seed = null)
    {
        this.output = output;
        Engine.Clear();
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Application.dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Program_Data");
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
        WebCamTexture.devices = new[] { new WebCamDevice("Front Camera", true), new WebCamDevice("Back Camera", false) };
        Scene.Build();
        Engine.Frame(frame);
    }

    public static void Main()
    {
        var game = new Game(Console.Out);
        string line;
        while (!game.quit && (line = Console.ReadLine()) != null) game.Run(line);
        // When input ends without a quit line, quit still runs, so Engine.Quit is called at the
        // end.
        if (!game.quit) game.Run("quit");
    }

    /// <summary>
    /// Splits on spaces. A double quote toggles a span in which spaces stay in the word, and the
    /// quotes themselves are dropped: click "Auto Shoot" gives click and Auto Shoot. Runs of spaces
    /// add no empty words, but a pair of quotes alone adds one.
    /// </summary>
    static List<string> Words(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (c == ' ' && !quoted)
            {
                if (any) words.Add(word.ToString());
                word.Clear();
                any = false;
            }
            else { word.Append(c); any = true; }
        }
        if (any) words.Add(word.ToString());
        return words;
    }

    /// <summary>
    /// Where names repeat, as with Wall, Sheep, Apple and Pane, the first object found is used.
    /// Hidden objects are reached through the Engine.objects scan.
    /// </summary>
    static GameObject Find(string name) =>
        GameObject.Find(name) ?? Engine.objects.FirstOrDefault(g => g.name == name);

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public void Run(string line)
    {
        List<string> w = Words(line.Trim());
        if (w.Count == 0 || w[0].StartsWith("#")) return;
        // Only the listed exception types become a cannot do line, such as wait abc
        // (FormatException). Any other exception leaves Run.
        try
        {
            if (!Command(w)) output.WriteLine("unknown command: " + line.Trim());
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            output.WriteLine("cannot do: " + line.Trim() + " (" + e.Message + ")");
        }
    }

    bool Command(List<string> w)
    {
        // key and mouse take a key or button as their second word, not an object name, so they
        // skip the lookup.
        GameObject g = w.Count > 1 && w[0] != "key" && w[0] != "mouse" ? Find(w[1]) : null;
        // A missing object is reported here and counts as handled, so unknown command is not also
        // printed.
        if (w.Count > 1 && g == null && (w[0] == "click" || w[0] == "hover" || w[0] == "drag" || w[0] == "type" || w[0] == "set" || w[0] == "show"))
        {
            output.WriteLine("no object named " + w[1]);
            return true;
        }
        switch (w[0])
        {
            case "key" when w.Count == 3:
                Input.SetKey(Input.Key(w[1]), w[2] == "down");
                return true;
            case "mouse" when w.Count == 3:
                Input.SetMouseButton(int.Parse(w[1]), w[2] == "down");
                return true;
            case "point" when w.Count == 3:
                Input.MoveMouse(new Vector3(Number(w[1]), Number(w[2]), 0));
                return true;
            case "scroll" when w.Count == 2:
                Input.Scroll(Number(w[1]));
                return true;
            case "wait" when w.Count == 2:
                // The time is rounded to whole frames: wait 0.1 runs 3, wait 0.04 runs 1 (1.2
                // rounded), and zero or a negative time runs none.
                for (int i = (int)Math.Round(Number(w[1]) / frame); i > 0; i--) Engine.Frame(frame);
                return true;
            case "click" when w.Count == 2:
                // A shown child that takes the pointer (a blocker) lies over the button and gets the click.
                if (!Engine.objects.Any(o => o.transform.parent == g.transform && o.activeInHierarchy && o.GetComponent<RawImage>() is RawImage r && r.raycastTarget))
                    g.GetComponent<Button>()?.OnPointerClick(new PointerEventData());
                return true;
            case "hover" when w.Count == 2:
                g.GetComponent<EventTrigger>()?.OnPointerEnter(new PointerEventData());
                return true;
            // The order is begin-drag handlers, then the mouse moves to the given point, then drag
            // handlers. The object is kept for drop.
            case "drag" when w.Count == 4:
                dragged = g;
                foreach (IBeginDragHandler h in g.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(new PointerEventData());
                Input.MoveMouse(new Vector3(Number(w[2]), Number(w[3]), 0));
                foreach (IDragHandler h in g.GetComponents<IDragHandler>()) h.OnDrag(new PointerEventData());
                return true;
            case "drop" when w.Count == 1:
                if (dragged != null)
                    foreach (IEndDragHandler h in dragged.GetComponents<IEndDragHandler>()) h.OnEndDrag(new PointerEventData());
                dragged = null;
                return true;
            case "type" when w.Count == 3:
                g.GetComponent<InputField>().text = w[2];
                return true;
            case "set" when w.Count == 5:
                Set(g, w[2], w[3], w[4]);
                return true;
            case "show" when w.Count == 1:
                // Then lists every active object with its position and any Text, with line breaks
                // shown as |.
                output.WriteLine("volume " + AudioListener.volume.ToString(CultureInfo.InvariantCulture) + ", buttons' hover text " + GUI.skin.button.hover.textColor);
                foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
                {
                    Text t = o.GetComponent<Text>();
                    output.WriteLine(o.name + " " + o.transform.position + (t != null ? " \"" + t.text.Replace("\n", " | ") + "\"" : ""));
                }
                return true;
            case "show" when w.Count == 2:
                Show(g);
                return true;
            case "quit" when w.Count == 1:
                Engine.Quit();
                quit = true;
                return true;
        }
        // Reached both for an unknown verb and for a known one with the wrong word count, such as
        // wait alone.
        return false;
    }

    // The inspector: sets a public field or property of one of the object's components.
    void Set(GameObject g, string type, string member, string value)
    {
        // Matched by the component's short type name, such as Character or Transform; the first
        // match wins.
        Component c = g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == type);
        if (c == null) { output.WriteLine(g.name + " has no " + type); return; }
        FieldInfo f = c.GetType().GetField(member);
        PropertyInfo p = c.GetType().GetProperty(member);
        Type t = f?.FieldType ?? p?.PropertyType;
        if (t == null) { output.WriteLine(type + " has no " + member); return; }
        object v;
        // Accepts 0,0,100 or (0,0,100). Fewer than three numbers throws IndexOutOfRangeException,
        // which Run reports.
        if (t == typeof(Vector3))
        {
            float[] n = value.Trim('(', ')').Split(',').Select(Number).ToArray();
            v = new Vector3(n[0], n[1], n[2]);
        }
        else if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            GameObject o = Find(value);
            v = o == null ? null : t == typeof(GameObject) ? o : o.GetComponent(t);
        }
        else v = Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
    }

    void Show(GameObject g)
    {
        output.WriteLine(g.name + (g.activeInHierarchy ? "" : " (hidden)") + " " + g.transform.position);
        foreach (Component c in g.GetComponents<Component>())
        {
            output.WriteLine("  " + c.GetType().Name);
            foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
            {
                object v;
                // Members declared on Component or Object are left out, so the listing keeps to
                // the component's own side.
                if (m.DeclaringType == typeof(Component) || m.DeclaringType == typeof(UnityEngine.Object)) continue;
                if (m is FieldInfo f) v = f.GetValue(c);
                else if (m is PropertyInfo p && p.GetIndexParameters().Length == 0 && m.Name != "gameObject") v = p.GetValue(c);
                else continue;
                output.WriteLine("    " + m.Name + " = " + Format(v));
            }
        }
    }

    /// <summary>
    /// Case order matters: Material is an Object too, so its case must come first to show its
    /// colour, its texture and playing for a running WebCamTexture. An Object that tests false
    /// prints null. Arrays format each element in turn.
    /// </summary>
    static string Format(object v) => v switch
    {
        null => "null",
        Material m => m.color + ", texture " + Format(m.mainTexture) + (m.mainTexture is WebCamTexture { isPlaying: true } ? " (playing)" : ""),
        UnityEngine.Object o => o ? o.name : "null",
        string s => "\"" + s.Replace("\n", " | ") + "\"",
        System.Collections.IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + d[k])) + "}",
        Array a => "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]",
        _ => v.ToString(),
    };
}
