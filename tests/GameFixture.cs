using System.Net;
using System.Net.Sockets;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared boot for the tests: a fresh engine and persistent folder per test, the server stand-in
/// on a free loopback port (the game is pointed at it by a copy of the Assets folder, through
/// UNITY_DATA_PATH, whose ServerAddress setting names that port), and the game booted as the
/// example boots it.
/// </summary>
public abstract class GameFixture : IDisposable
{
    protected static readonly int Port = FreePort();
    static readonly string DataPath = CopyAssets();

    readonly string _oldDataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
    readonly string _oldPersistentPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
    protected readonly string _persistentPath = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
    protected GameServer.GameServer _server = new GameServer.GameServer();

    protected GameFixture()
    {
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _persistentPath);
    }

    public virtual void Dispose()
    {
        StopServer();
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", _oldDataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _oldPersistentPath);
        if (Directory.Exists(_persistentPath)) Directory.Delete(_persistentPath, true);
    }

    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static string CopyAssets()
    {
        var source = Path.Combine(AppContext.BaseDirectory, "Assets");
        var target = Path.Combine(Path.GetTempPath(), "game-assets-" + Guid.NewGuid().ToString("N"));
        foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(target, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        File.WriteAllText(Path.Combine(target, "Resources", "ServerAddress.txt"), $"http://127.0.0.1:{Port}/");
        return target;
    }

    protected void StartServer()
    {
        _server.Start(Port);
    }

    protected void StopServer()
    {
        try { _server.Stop(); } catch (ObjectDisposedException) { }
    }

    /// <summary>A server restart: players and sessions held in memory are gone.</summary>
    protected void RestartServer()
    {
        StopServer();
        _server = new GameServer.GameServer();
        StartServer();
    }

    protected static void Boot()
    {
        Engine.Reset();
        ApplicationController.IsGame = false;
        GameHost.Boot();
    }

    /// <summary>
    /// Boots and runs frames until the server provider's start-up chain is complete, then closes the
    /// season-completed screen that a start into a new season (a first start too) shows over the login.
    /// </summary>
    protected static void BootToLogin()
    {
        var complete = false;
        Boot();
        EventsHolder.Instance.ServerProviderInitializeCompliteEvent += () => complete = true;
        RunUntil(() => complete);
        Engine.Run(1);
        if (IsActive("SeasonCompletedScreen")) GameHost.Click("SeasonCompletedScreen.Close");
    }

    protected static void RunUntil(Func<bool> condition)
    {
        for (var frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 600, "condition not reached");
            Engine.Frame();
        }
    }

    /// <summary>Whether the screen of that ScreenType is shown (alone or under an overlay).</summary>
    protected static bool IsActive(string screen) => GameHost.Screen().Contains($"== {screen} ==");

    protected static DataBaseHolder Data => ApplicationController.Instance.DataBaseHolder;
}
