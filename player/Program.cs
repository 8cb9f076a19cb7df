using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Object = UnityEngine.Object;
using TouchScript.Gestures;
using Torvotor.MoreApps;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays the host's part. It loads scene 0, then reads commands, one a line: wait
/// SECONDS, click NAME, key escape, show, quit. Frames of 1/60 s run inside wait and one after
/// each other command.
/// </summary>
public static class Player
{
    /// <summary>When set, each frame of a wait also takes 1/60 s of the clock, as on a device.</summary>
    public static bool RealTime;

    public static void Main()
    {
        RealTime = true;
        Start();
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null && Do(line))
        {
        }
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Restart();
    }

    /// <summary>Carries out one command; false when the program ends.</summary>
    public static bool Do(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                return true;
            case "click":
                Click(argument);
                break;
            case "key":
                if (argument != "escape")
                {
                    Console.WriteLine("Unknown key: " + argument);
                    return true;
                }
                Engine.PressKey(KeyCode.Escape);
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + line);
                return true;
        }
        Engine.Frame();
        return true;
    }

    static void Wait(float seconds)
    {
        var clock = Stopwatch.StartNew();
        for (int frame = 1; frame * Engine.FrameSeconds < seconds + Engine.FrameSeconds / 2 && !Engine.Quitting; frame++)
        {
            Engine.Frame();
            if (RealTime)
            {
                Thread.Sleep(Math.Max(0, (int)(frame * Engine.FrameSeconds * 1000 - clock.ElapsedMilliseconds)));
            }
        }
    }

    /// <summary>Presses the active, enabled button of that name, or releases the more-apps item showing it.</summary>
    static void Click(string name)
    {
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.enabled);
        var item = Object.FindObjectsOfType<MoreAppsItem>().FirstOrDefault(i => i.SimpleAppInfo?.Name == name);
        if (button != null)
        {
            button.onClick.Invoke();
        }
        else if (item != null)
        {
            item.GetComponentInChildren<ReleaseGesture>().Release();
        }
        else
        {
            Console.WriteLine("Nothing named " + name + " can be clicked");
        }
    }

    static void Show()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().buildIndex);
        foreach (var t in Object.FindObjectsOfType<Transform>())
        {
            var text = t.GetComponent<Text>();
            var button = t.GetComponent<Button>();
            var sprite = t.GetComponent<SpriteRenderer>();
            if (text != null)
            {
                Console.WriteLine(t.name + ": " + text.text.Replace("\n", " "));
            }
            if (button != null)
            {
                Console.WriteLine("[" + t.name + "] " + (button.enabled ? "enabled" : "disabled"));
            }
            if (sprite?.sprite != null)
            {
                Console.WriteLine(sprite.sprite.name + " at " + t.position);
            }
        }
    }
}
