// The example player: boots the engine stand-in with the game's data and save folders, then turns typed lines into input.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        string save = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data":
                    data = args[i + 1];
                    break;
                case "--save":
                    save = args[i + 1];
                    break;
                default:
                    Console.Error.WriteLine("usage: dotnet run --project example -- [--data <dir>] [--save <dir>] < commands");
                    return 2;
            }
        }
        data = Path.GetFullPath(data ?? FindData());
        save = Path.GetFullPath(save ?? DefaultSave());
        Console.WriteLine($"data: {data}\nsaves: {save}");

        Scenes.RegisterAll();
        EngineHost.Boot(data, save);
        // The person plays with a keyboard and a mouse.
        InputSystem.AddDevice<Keyboard>();
        InputSystem.AddDevice<Mouse>();
        EngineHost.RunFrames(5);
        string line;
        while (!EngineHost.Quitting && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
            if (!EngineHost.Quitting)
            {
                EngineHost.RunFrames(5);
            }
        }
        if (!EngineHost.Quitting)
        {
            Application.Quit();
        }
        return 0;
    }

    // 003_Assets/Data, found from the current folder upwards.
    static string FindData()
    {
        for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "003_Assets", "Data");
            if (Directory.Exists(candidate))
            {
                return candidate;
            }
        }
        throw new DirectoryNotFoundException("003_Assets/Data not found above the current folder; pass --data <dir>");
    }

    // A folder that stays the same between runs (like Unity's persistentDataPath).
    static string DefaultSave()
    {
        string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
        return Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, "GamesGraphicsMedia", "saves");
    }
}
