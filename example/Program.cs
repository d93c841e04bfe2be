// The example host: it does the Unity engine's part for a player. It builds the levels, loads the
// main menu, then takes one command a line from standard input and prints the screen after each.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

Levels.Register();
Application.LoadLevel(0);
Console.Write(Host.Screen());
for (string line; (line = Console.ReadLine()) != null;)
    Console.Write(Host.Command(line));

public static class Host
{
    /// <summary>
    /// "click NAME" sends NAME to the level's objects, "key NAME" holds that key down for a frame,
    /// "run SECONDS [AXIS=VALUE ...]" plays that long with those axes held.
    /// </summary>
    public static string Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click" when words.Length == 2:
                foreach (var o in Engine.Objects.ToArray()) o.SendMessage(words[1]);
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.keysDown.Add(key);
                Engine.Frame();
                Input.keysDown.Clear();
                break;
            case "run" when words.Length > 1 && float.TryParse(words[1], out var seconds) && words.Skip(2).All(Hold):
                for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; frames--) Engine.Frame();
                Input.axes.Clear();
                break;
            default:
                Input.axes.Clear();
                return $"'{line}' is no command\n";
        }
        return Screen();
    }

    static bool Hold(string axis)
    {
        if (axis.Split('=') is not [var name, var text] || !float.TryParse(text, out var value)) return false;
        Input.axes[name] = value;
        return true;
    }

    /// <summary>Game time, level, camera, cars, and each Text on screen that is not empty.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder($"time {Time.time:0.00}, level {Application.loadedLevelName}\n");
        if (Camera.main != null) screen.Append($"camera {Camera.main.transform.position}\n");
        int cars = 0;
        foreach (var car in Engine.Objects.Where(o => o.GetComponent<CarController>() != null))
            screen.Append($"car {++cars} {car.transform.position}\n");
        foreach (var o in Engine.Objects)
        {
            var text = o.GetComponent<Text>()?.text;
            if (o.activeInHierarchy && !string.IsNullOrEmpty(text)) screen.Append($"{o.name}: {text}\n");
        }
        return screen.ToString();
    }
}
