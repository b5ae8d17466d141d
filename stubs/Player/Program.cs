// Stand-in for the Unity player: makes the scene's main camera with the start component and plays frames from commands.
using System;
using System.IO;
using UnityEngine;

public static class CPlayer
{
    public static void Main(string[] args)
    {
        start(Path.Combine(findRoot(), "src", "Assets"));
        run(args.Length > 0 ? File.OpenText(args[0]) : Console.In);
    }

    public static string findRoot()
    {
        foreach (string from in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
                    return dir.FullName;
        return Directory.GetCurrentDirectory();
    }

    public static void start(string dataPath)
    {
        Engine.reset();
        Application.dataPath = dataPath;
        // Persistent data goes to Save/Persistent beside the data folder here, unlike Unity, which
        // picks a per-platform location.
        Application.persistentDataPath = Path.Combine(Path.GetDirectoryName(dataPath), "Save", "Persistent");
        Directory.CreateDirectory(Application.persistentDataPath);
        // The screen size is fixed at 768 by 1024 here, while a real player reports the actual
        // display size.
        Screen.width = 768;
        Screen.height = 1024;
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        go.AddComponent<ComStart>();
    }

    public static void run(TextReader reader)
    {
        string line;
        while ((line = reader.ReadLine()) != null)
            if (!execute(line))
                return;
        Engine.sendQuit();
    }

    public static bool execute(string line)
    {
        string[] w = line.Trim().Split(' ', 2);
        string rest = w.Length > 1 ? w[1] : "";
        string[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "":
                return true;
            case "frames":
                for (int i = 1; i < int.Parse(rest) && !Engine.quit; i++)
                    Engine.frame();
                break;
            case "click":
                Engine.mouse(float.Parse(n[0]), float.Parse(n[1]));
                Engine.key(KeyCode.Mouse0, true);
                Engine.frame();
                Engine.key(KeyCode.Mouse0, false);
                break;
            case "down":
            case "up":
                Engine.mouse(float.Parse(n[0]), float.Parse(n[1]));
                Engine.key(KeyCode.Mouse0, w[0] == "down");
                break;
            case "move":
                Engine.mouse(float.Parse(n[0]), float.Parse(n[1]));
                break;
            case "key":
                Engine.key(Enum.Parse<KeyCode>(rest, true), true);
                break;
            case "type":
                Engine.type(rest);
                break;
            case "pause":
            case "resume":
                Engine.sendPause(w[0] == "pause");
                break;
            case "screen":
                Console.Write(Engine.screen());
                break;
            case "quit":
                Engine.frame();
                Engine.sendQuit();
                return false;
            default:
                if (!w[0].StartsWith("#"))
                    Console.WriteLine("Unknown command: " + line);
                return true;
        }
        if (!Engine.quit)
            Engine.frame();
        return !Engine.quit;
    }
}
