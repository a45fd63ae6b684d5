using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the program as a player does: Host boots it and builds its scenes, commands are typed.
/// </summary>
static class Play
{
    public static int PortalPort;

    [ModuleInitializer]
    internal static void PointAtThisMachine()
    {
        // The portal address is read once; every run points it at a free port here.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        PortalPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("SAI_PORTAL_URL", "http://127.0.0.1:" + PortalPort + "/");
    }

    /// <summary>Boots the program with the start options (Boot.Start's) and waits for the Login panel.</summary>
    public static void Boot(params string[] options)
    {
        Commands.SettleSeconds = 0.5f;
        Host.Boot.Start(options);
        Until(() => Commands.Find("Canvas/Login") != null && SAIM.S.UT6DataM != null && LoadedTables());
    }

    static bool LoadedTables() { try { return SAIM.S.UT6DataM.GetEjercicios().Count > 0; } catch (NullReferenceException) { return false; } }

    public static void Do(params string[] commands) { foreach (var c in commands) Commands.Run(c); }
    public static string Screen => Commands.Screen();
    public static void Until(Func<bool> condition, float seconds = 20f) => Assert.True(Engine.RunUntil(condition, seconds), "timed out; screen:\n" + Screen);
    public static bool Shows(string text) => Screen.Contains(text);

    /// <summary>Starts the training portal stand-in on the run's port; dispose to stop it.</summary>
    public static Process Portal()
    {
        string dll = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "stubs", "Backend", "bin", "Debug", "net10.0", "Backend.dll");
        var p = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port {PortalPort}") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
        p.StandardOutput.ReadLine();
        return p;
    }
}
