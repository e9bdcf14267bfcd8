using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Framework;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a fresh engine, a fresh working folder (the data path and PlayerPrefs live
/// under it) and no AppSystem, and makes game data packages.
/// </summary>
static class TestSupport
{
    /// <summary>The Lua modules of data/, copied beside the tests by the build.</summary>
    public static readonly string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

    /// <summary>Clears the engine, AppSystem and the managers Base caches; works in a new temporary folder.</summary>
    public static string Fresh()
    {
        EngineHost.RealTime = false;
        EngineHost.Reset();
        typeof(AppSystem).GetField("_app", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (FieldInfo field in typeof(Base).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
        {
            field.SetValue(null, null);
        }
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        EngineHost.PersistentDataPath = Path.Combine(folder, "persistent");
        return folder;
    }

    /// <summary>Starts the app as the first scene does (on the installed package) and steps frames until Lua
    /// has run Version.OnVersion.</summary>
    public static GameObject StartApp()
    {
        using (var logs = new LogCapture())
        {
            GameObject app = new GameObject("AppStart");
            app.AddComponent<AppStart>();
            Assert.True(Until(() => logs.Has("Version.OnVersion")), "Lua did not boot");
            return app;
        }
    }

    /// <summary>Steps frames until done while work outside them (unpacking, downloads) goes on, for at most
    /// the given seconds of wall-clock time.</summary>
    public static bool Until(Func<bool> done, double seconds = 10)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            EngineHost.Step();
            System.Threading.Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>Zips the files (path in the package → text) into a package at the given path.</summary>
    public static void MakePackage(string zipFile, IDictionary<string, string> files)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(zipFile));
        File.Delete(zipFile);
        using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
        {
            foreach (var file in files)
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(file.Key).Open()))
                {
                    writer.Write(file.Value);
                }
            }
        }
    }

    /// <summary>data/ as package files, with extra or replaced files on top.</summary>
    public static Dictionary<string, string> DataFiles(IDictionary<string, string> extra = null)
    {
        var files = new Dictionary<string, string>();
        foreach (string path in Directory.GetFiles(DataFolder, "*", SearchOption.AllDirectories))
        {
            files[path.Substring(DataFolder.Length + 1).Replace('\\', '/')] = File.ReadAllText(path);
        }
        if (extra != null)
        {
            foreach (var file in extra)
            {
                files[file.Key] = file.Value;
            }
        }
        return files;
    }

    /// <summary>Puts data/ (with extra files) as the player's package in StreamingAssets.</summary>
    public static void InstallPackage(IDictionary<string, string> extra = null)
    {
        MakePackage(Path.Combine(Application.streamingAssetsPath, AppConfig.DataName + ".data"), DataFiles(extra));
    }

    /// <summary>Logs seen through Application.logMessageReceived until disposed.</summary>
    public sealed class LogCapture : IDisposable
    {
        public readonly List<string> Lines = new List<string>();

        public LogCapture()
        {
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (Lines)
            {
                Lines.Add(condition);
            }
        }

        public bool Has(string text)
        {
            lock (Lines)
            {
                return Lines.Exists(l => l.Contains(text));
            }
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }
    }
}
