// Stand-in for the Unity player: builds the scene, starts it as Unity would and reads typed
// commands (see README); with "generate" it starts the daily-board generator instead. It is not
// Unity.
using System;
using System.IO;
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
            // Nothing in the scripts starts the generator, so the start does; it runs until stopped.
            Player.Canvas.Find("AutoRun").gameObject.SetActive(true);
            Singleton<AutoRunManager>.Instance.Init();
            while (true)
            {
                World.Frame();
            }
        }
        Console.Write(Player.Show());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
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
        World.Quit();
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
