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
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                _port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                _service = Start(Dll("stubs/CatalogueService", "CatalogueService"), "CATALOGUE_PORT=" + _port);
                _service.BeginOutputReadLine();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => _service.Kill();
                for (int i = 0; i < 100; i++)
                {
                    try { new TcpClient("127.0.0.1", _port).Dispose(); break; }
                    catch (SocketException) { System.Threading.Thread.Sleep(100); }
                }
            }
            return "http://127.0.0.1:" + _port;
        }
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

    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    // Runs the start with the given commands (one a line) and settings in dataPath; returns what it printed.
    public static string Play(string dataPath, string commands, params string[] settings)
    {
        var all = new System.Collections.Generic.List<string>(settings);
        all.Insert(0, "PLAYER_DATA_PATH=" + dataPath);
        all.Insert(1, "HOST_SERVICE_DOMAIN=" + ServiceDomain);
        Process p = Start(Dll("example/Start", "Start"), all.ToArray());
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
