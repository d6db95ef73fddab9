// Stand-in for the Unity player: builds the scene, starts it as Unity would and reads typed
// commands (see README); with "generate" it starts the daily-board generator instead, which takes
// the same commands. It is not Unity.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
        Application.streamingAssetsPath = StreamingAssets();
        Player.Canvas = SceneBuilder.Build();
        World.Frame();
        if (args.Length > 0 && args[0] == "generate")
        {
            // Nothing in the scripts starts the generator, so the start does; it runs until stopped
            // or "quit", taking typed commands between frames.
            Player.Canvas.Find("AutoRun").gameObject.SetActive(true);
            Singleton<AutoRunManager>.Instance.Init();
            ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
            new Thread(() =>
            {
                string input;
                while ((input = Console.ReadLine()) != null)
                {
                    typed.Enqueue(input);
                }
            }) { IsBackground = true }.Start();
            while (true)
            {
                while (typed.TryDequeue(out string command))
                {
                    if (command.Trim() == "quit")
                    {
                        World.Quit();
                        return;
                    }
                    Execute(command);
                }
                World.Frame();
            }
        }
        Console.Write(Player.Show());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Execute(line);
        }
        World.Quit();
    }

    /// <summary>Runs a typed command and prints what it prints; a mistyped one prints the command list.</summary>
    private static void Execute(string line)
    {
        string output;
        try
        {
            output = Player.Execute(line);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
        {
            output = Player.Execute("help");
        }
        Console.Write(output == "" || output.EndsWith("\n") ? output : output + "\n");
    }

    /// <summary>The tier files' folder, src/StreamingAssets of this checkout.</summary>
    private static string StreamingAssets()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string path = Path.Combine(dir.FullName, "src", "StreamingAssets");
            if (Directory.Exists(path))
            {
                return path;
            }
        }
        return Path.Combine("src", "StreamingAssets");
    }
}
