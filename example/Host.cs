// The host program: does the engine's part for the game's scripts. It builds a scene (Scenes.cs), runs
// frames and reads commands from standard input, one a line ('#' starts a comment).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Main");
        string line;
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
        Quit();
    }

    /// <summary>Registers the scenes, the started one first so it is build index 0, and loads it.</summary>
    public static void Start(string scene)
    {
        var scenes = new Dictionary<string, Action>
        {
            { "Main", Scenes.Main },
            { "TestLevel", Scenes.TestLevel },
            { "Debug", Scenes.Debug },
        };
        EngineLoop.RegisterScene(scene, scenes[scene]);
        foreach (var pair in scenes.Where(p => p.Key != scene))
        {
            EngineLoop.RegisterScene(pair.Key, pair.Value);
        }
        EngineLoop.LoadScene(scene);
    }

    /// <summary>Ends the run as Application.Quit does: OnApplicationQuit, OnDestroy, PlayerPrefs kept.</summary>
    public static void Quit()
    {
        EngineLoop.Quit();
    }

    public static void Execute(string line)
    {
        int comment = line.IndexOf('#');
        string command = (comment >= 0 ? line.Substring(0, comment) : line).Trim();
        if (command.Length == 0) return;
        string[] words = command.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] args = rest.Split(new[] { ' ' }, 2);
        try
        {
            switch (words[0])
            {
                case "wait": EngineLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "click": Click(rest); break;
                case "touch": Point(rest, Input.HostPointerDown); break;
                case "move": Point(rest, Input.HostPointerMove); break;
                case "release": Input.HostPointerUp(); break;
                case "key": Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), rest)); break;
                case "type": Type(args[0], args.Length > 1 ? args[1] : ""); break;
                case "gui": GUI.HostClick(rest); break;
                case "field": GUI.HostField(int.Parse(args[0]), args.Length > 1 ? args[1] : ""); break;
                case "screen": PrintScreen(); break;
                default: Console.WriteLine("unknown command: " + command); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            Console.WriteLine("unknown command: " + command);
        }
    }

    /// <summary>The object at a '/'-separated path of names from a scene root, or null.</summary>
    static Transform Find(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = EngineLoop.sceneRoots.FirstOrDefault(go => go.name == parts[0]);
        if (root == null) return null;
        return parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
    }

    /// <summary>Presses the button as a finger would: pointer down, pointer up, then onClick, if the
    /// object is active, the button enabled and interactable, and every canvas group above it too.</summary>
    static void Click(string path)
    {
        Transform target = Find(path);
        Button button = target == null ? null : target.GetComponent<Button>();
        bool clickable = button != null && target.gameObject.activeInHierarchy && button.enabled && button.interactable;
        for (Transform t = target; clickable && t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.interactable) clickable = false;
        }
        if (!clickable)
        {
            Console.WriteLine("not clickable: " + path);
            return;
        }
        EventTrigger trigger = target.GetComponent<EventTrigger>();
        if (trigger != null && trigger.isActiveAndEnabled)
        {
            trigger.OnPointerDown(new PointerEventData(EventSystem.current));
            trigger.OnPointerUp(new PointerEventData(EventSystem.current));
        }
        button.onClick.Invoke();
    }

    /// <summary>Feeds a screen point: "X Y" in pixels (origin bottom left) or the screen point of the
    /// object at a path.</summary>
    static void Point(string where, Action<Vector2> feed)
    {
        string[] xy = where.Split(' ');
        float x, y;
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            feed(new Vector2(x, y));
            return;
        }
        Transform target = Find(where);
        if (target == null)
        {
            Console.WriteLine("not found: " + where);
            return;
        }
        feed(Camera.main.WorldToScreenPoint(target.position));
    }

    static void Type(string path, string text)
    {
        Transform target = Find(path);
        InputField field = target == null ? null : target.GetComponent<InputField>();
        if (field == null)
        {
            Console.WriteLine("not found: " + path);
            return;
        }
        field.text = text;
    }

    /// <summary>Every active, enabled Text and InputField as "PATH: text", then the IMGUI controls of
    /// the last OnGUI pass.</summary>
    static void PrintScreen()
    {
        foreach (GameObject root in EngineLoop.sceneRoots)
        {
            PrintTree(root.transform, root.name);
        }
        foreach (string control in GUI.lastPass)
        {
            Console.WriteLine(control);
        }
    }

    static void PrintTree(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy) return;
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled) Console.WriteLine(path + ": " + text.text);
        InputField field = t.GetComponent<InputField>();
        if (field != null && field.enabled) Console.WriteLine(path + ": " + field.text);
        foreach (Transform child in t)
        {
            PrintTree(child, path + "/" + child.name);
        }
    }
}
