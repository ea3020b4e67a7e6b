using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example afresh: PlayerPrefs, PlayerData and NMA2GameState reset, Random seeded,
// the Splash scene loaded; Run feeds the example's commands and returns what the game printed.
public abstract class Harness : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Harness()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        PlayerData.playerData = null;
        NMA2GameState.gameState = null;
        Environment.SetEnvironmentVariable("NMA2_SERVER_URL", "http://127.0.0.1:9");
        LeaveRoom();
    }

    // the room and the event handlers are Photon's statics: each test starts outside any room
    static void LeaveRoom()
    {
        PhotonNetwork.networkingPeer.Disconnect();
        PhotonNetwork.OnEventCall = null;
    }

    // a first launch, or a later one (tutorial played) that lands on the main menu
    protected string Launch(bool later = true, int seed = 1)
    {
        if (later)
        {
            PlayerPrefs.SetInt("FirstNMA_2_Launch", 1);
            PlayerPrefs.SetInt("NMA_2_TutorialPlayed", 1);
            PlayerData.SharedObject().ResetToDefault();
        }
        Host.Start(seed);
        return Run("wait 1");
    }

    protected string Run(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (var line in lines) Host.Execute(line);
        return output.ToString().Substring(from);
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static GameObject Named(string name) { return Engine.Find(name); }

    protected static PlayerControl[] Racers { get { return UnityEngine.Object.FindObjectsOfType<PlayerControl>(); } }

    protected static PlayerData Data { get { return PlayerData.SharedObject(); } }

    protected static bool Active(string name) { return Named(name).activeInHierarchy; }

    protected static string TextOf(string name) { return Named(name).GetComponent<UnityEngine.UI.Text>().text; }

    public void Dispose()
    {
        LeaveRoom();
        Engine.Reset();
        Console.SetOut(console);
    }
}

// The web service stand-in (stubs/Server) on a free loopback port, pointed at by NMA2_SERVER_URL.
public sealed class WebService : IDisposable
{
    readonly Process process;

    public WebService()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string dll = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "Server", "bin", "Debug", "net10.0", "Server.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" http://127.0.0.1:{port}/") { RedirectStandardOutput = true });
        process.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("NMA2_SERVER_URL", $"http://127.0.0.1:{port}");
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}
