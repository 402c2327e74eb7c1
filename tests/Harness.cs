using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the catalogue service once per test run and the start once per call, as a user would.
public static class Harness
{
    static readonly string Root = FindRoot();
    static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
    static Process _service;
    static int _port;

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "README.md"))) dir = dir.Parent;
        return dir.FullName;
    }

    static string Dll(string project, string name)
    {
        return Path.Combine(Root, project, "bin", Config, "net10.0", name + ".dll");
    }

    public static string ServiceDomain
    {
        get
        {
            if (_service == null)
            {
                _port = FreePort();
                _service = StartService(_port);
            }
            return "http://127.0.0.1:" + _port;
        }
    }

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // Starts the catalogue service on the port and waits until it answers; it is stopped when the tests end.
    public static Process StartService(int port)
    {
        Process service = Start(Dll("stubs/CatalogueService", "CatalogueService"), "CATALOGUE_PORT=" + port);
        service.BeginOutputReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => service.Kill();
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; }
            catch (SocketException) { System.Threading.Thread.Sleep(100); }
        }
        return service;
    }

    static Process Start(string dll, params string[] settings)
    {
        var info = new ProcessStartInfo("dotnet", "exec \"" + dll + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
            WorkingDirectory = Path.GetDirectoryName(dll)
        };
        foreach (string s in settings)
        {
            int eq = s.IndexOf('=');
            info.Environment[s.Substring(0, eq)] = s.Substring(eq + 1);
        }
        return Process.Start(info);
    }

    // A fresh persistentDataPath; pass the same one to Play again for a restart of the program.
    public static DirectoryInfo NewDataPath()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N")));
    }

    // Starts the program in dataPath with the given settings, against the shared catalogue service.
    public static Process Launch(DirectoryInfo dataPath, params string[] settings)
    {
        var all = new System.Collections.Generic.List<string>(settings);
        all.Insert(0, "PLAYER_DATA_PATH=" + dataPath.FullName);
        all.Insert(1, "HOST_SERVICE_DOMAIN=" + ServiceDomain);
        return Start(Dll("example/Start", "Start"), all.ToArray());
    }

    // Runs the start with the given commands (one a line, or "; " between them) and settings in dataPath; returns what it printed.
    public static string Play(DirectoryInfo dataPath, string commands, params string[] settings)
    {
        Process p = Launch(dataPath, settings);
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
        p.StandardInput.Close();
        if (!p.WaitForExit(120000)) p.Kill();
        return output.Result;
    }

    public static string Play(string commands, params string[] settings)
    {
        return Play(NewDataPath(), commands, settings);
    }
}
