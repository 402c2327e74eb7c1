// The start: plays the Unity player's and the host's part (bootstrap object, scene, frames, typed commands).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

/// <summary>
/// Plays the Unity player and the host. Main turns name=value arguments into environment variables
/// and runs the BeforeSceneLoad methods. It then keeps a HostPluginInterface object across loads
/// and loads the scene that object names, building PIYR or WIYR in code and activating it. After
/// that it runs frames at about 30 a second, while a background thread queues console lines for
/// Commands.Run. A command's returned hold keeps new commands waiting while frames go on, and
/// "quit" or the end of input stops the loop and saves PlayerPrefs.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        foreach (string a in args)
        {
            int eq = a.IndexOf('=');
            // Only text before the first '=' is the name: "A=b=c" sets A to "b=c", and arguments
            // without a name are skipped.
            if (eq > 0) Environment.SetEnvironmentVariable(a.Substring(0, eq), a.Substring(eq + 1));
        }

        Player.RunInitializeOnLoadMethods(RuntimeInitializeLoadType.BeforeSceneLoad);
        GameObject boot = new GameObject("HostPluginInterface");
        boot.AddComponent<HostPluginInterface>();
        UnityEngine.Object.DontDestroyOnLoad(boot);
        string scene = HostPluginInterface.instance.GetScene();
        bool first = true;
        // A scene loads at a frame's start, built as its scene file would hold it; AfterSceneLoad methods run once the first
        // scene's objects are awake.
        Player.SceneBuilder = name =>
        {
            if (name == "PIYR") PiyrScene.Build();
            else if (name == "WIYR") WiyrScene.Build();
            else Console.WriteLine("scene: " + name);
            Kit.Activate();
            // AfterSceneLoad methods run only after the first scene.
            if (first) Player.RunInitializeOnLoadMethods(RuntimeInitializeLoadType.AfterSceneLoad);
            first = false;
        };
        SceneManager.LoadScene(scene);
        Player.Frame(0);

        var queue = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) queue.Add(line);
            // Closing the input queues "quit", which ends the loop.
            queue.Add("quit");
        }) { IsBackground = true }.Start();

        const double frame = 1.0 / 30;
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, hold = 0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            // A stall is capped at a third of a second: a 2 second pause still advances frames by
            // 0.333.
            float dt = (float)Math.Min(now - last, 1.0 / 3);
            last = now;
            hold -= dt;
            string command;
            if (hold <= 0 && queue.TryTake(out command) && command.Trim().Length > 0)
            {
                command = command.Trim();
                Console.WriteLine("> " + command);
                if (command == "quit") break;
                try { hold = Commands.Run(command); }
                catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e)); }
            }
            Player.Frame(dt);
            // Sleeping away what is left of the 1/30 second keeps the loop near 30 frames a
            // second.
            double left = last + frame - clock.Elapsed.TotalSeconds;
            if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
        }
        PlayerPrefs.Save();
        return 0;
    }
}
