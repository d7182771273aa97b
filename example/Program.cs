// The start: builds the game, runs its frames and reads the player's taps from standard input.
//   Class.Method       taps a button: calls that public method on the first active Class
//   Class.field text   types text into that component's Text field
//   wait N             lets N seconds of game time pass
//   pause, resume      the app goes to the background and comes back
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static string scene = "";
    static Dictionary<GameObject, (bool shown, string text)> seen = new Dictionary<GameObject, (bool, string)>();

    public static void Main()
    {
        Scenes.Boot();
        Run(3);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            double seconds;
            if (line == "pause" || line == "resume")
                Engine.Pause(line == "pause");
            else if (line.StartsWith("wait ") && double.TryParse(line.Substring(5), out seconds))
                Run((int)(seconds / Engine.frameTime));
            else
                Tap(line);
            Run(3);
        }
    }

    static void Tap(string line)
    {
        string[] words = line.Split(' ', 2);
        string[] target = words[0].Split('.');
        var component = target.Length == 2 ? UnityEngine.Object.FindObjectsOfType(typeof(Component)).FirstOrDefault(c => c.GetType().Name == target[0]) : null;
        if (component == null)
        {
            Console.WriteLine("No active " + target[0] + " here");
            return;
        }
        try
        {
            if (words.Length == 2)
                ((Text)component.GetType().GetField(target[1]).GetValue(component)).text = words[1];
            else
                component.GetType().GetMethod(target[1], Type.EmptyTypes).Invoke(component, null);
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
        }
    }

    // Runs frames, printing each scene change, each Text that changed and each object shown or hidden.
    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (Engine.scene != scene)
                Console.WriteLine("[scene] " + (scene = Engine.scene));
            var now = Engine.Objects.ToDictionary(o => o, o => (o.activeSelf, o.GetComponent<Text>()?.text));
            foreach (var o in now.Keys.Where(seen.ContainsKey))
            {
                if (now[o].activeSelf != seen[o].shown)
                    Console.WriteLine(o.name + ": " + (now[o].activeSelf ? "shown" : "hidden"));
                if (now[o].text != seen[o].text)
                    Console.WriteLine(o.name + ": " + now[o].text);
            }
            seen = now;
        }
    }
}
