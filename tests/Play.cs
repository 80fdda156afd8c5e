// Boots the game on the engine stand-in with the example player's scene layouts and types a person's commands,
// as the start command does; one world, so tests don't run in parallel.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly string Data = FindData();
    static bool _registered;
    static bool _serverStarted;

    // A fresh start of the game (a new process in Unity's terms) on the given save folder, or on a new empty one; on the game's data unless given other data.
    public static string Boot(string save = null, string data = null)
    {
        // Scene layouts are registered once per process, because the static flag survives between
        // tests.
        if (!_registered)
        {
            Scenes.RegisterAll();
            _registered = true;
        }
        // Each boot without a save gets its own temporary folder, so tests share no saves unless
        // one is passed.
        save ??= Directory.CreateTempSubdirectory("ggm-test-").FullName;
        EngineHost.Boot(data ?? Data, save);
        InputSystem.AddDevice<Keyboard>();
        InputSystem.AddDevice<Mouse>();
        // A few frames let startup code run before the first command.
        EngineHost.RunFrames(5);
        return save;
    }

    // Through the splash and the terms of use to the main menu.
    public static string ToMainMenu(string save = null)
    {
        save = Boot(save);
        Do("wait 4", "click AcceptFull", "wait 5");
        return save;
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.True(Commands.Run(line), line);
            // Once the game has quit, no more frames are run.
            if (!EngineHost.Quitting)
            {
                EngineHost.RunFrames(5);
            }
        }
    }

    public static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        Assert.True(go != null, name);
        return go.GetComponent<T>();
    }

    // The game's server replacement, on the port the Game Descriptor names.
    public static void Server()
    {
        // One server per process, kept running for later tests on its fixed port.
        if (!_serverStarted)
        {
            GameServer.Start(5080, Path.Combine(Data, "..", "..", "stubs", "server", "data"));
            _serverStarted = true;
        }
    }

    static string FindData()
    {
        // The RepoRoot metadata is required; First throws if it is missing.
        string root = typeof(Play).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
        return Path.GetFullPath(Path.Combine(root, "003_Assets", "Data"));
    }
}
