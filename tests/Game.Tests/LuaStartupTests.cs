using System;
using System.Collections.Generic;
using System.IO;
using Framework;
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>
/// Start-up (AppManager unpacks the data package into XUtils.DataPath() and boots Lua) and the app's
/// lifecycle calls into Lua, as the program joins them: the start class on a GameObject, frames stepped.
/// </summary>
public class LuaStartupTests
{
    const string CodeKey = "com.milelio.rich"; // AppManager's PlayerPrefs key for the unpacked version code

    static string DataPath { get { return Extension.XUtils.DataPath(); } }

    static string PackagePath { get { return Path.Combine(Application.streamingAssetsPath, AppConfig.DataName + ".data"); } }

    /// <summary>The loading messages heard, as "text@progress".</summary>
    sealed class Messages : IMessage
    {
        public readonly List<string> Lines = new List<string>();

        public void OnMessage(IEventData<string> message)
        {
            var msg = message.GetMessage<EventData<string, string, float, string, string>>();
            if (message.eventKey == "update_message")
            {
                Lines.Add(msg.eventData1 + "@" + msg.eventData2);
            }
        }
    }

    /// <summary>Starts the app on data/ as the player's package, until Version.OnVersion has run.</summary>
    static string StartApp(Messages heard = null)
    {
        string folder = TestSupport.Fresh();
        TestSupport.InstallPackage();
        EngineHost.RealTime = true; // the unpacking runs on a worker thread, in real time
        using (var log = new TestSupport.LogCapture())
        {
            new GameObject("AppStart").AddComponent<AppStart>();
            if (heard != null)
            {
                AppSystem.app.AddListener(heard);
            }
            Assert.True(EngineHost.RunUntil(() => log.Has("Version.OnVersion 1"), 10f));
        }
        EngineHost.RealTime = false;
        return folder;
    }

    /// <summary>A fresh engine and AppSystem on the same working folder (data path and PlayerPrefs kept).</summary>
    static void Restart(string folder)
    {
        TestSupport.Fresh();
        Directory.SetCurrentDirectory(folder);
        EngineHost.PersistentDataPath = Path.Combine(folder, "persistent");
    }

    [Fact]
    public void StartUpUnpacksThePackageAndRunsVersionOnVersion()
    {
        var heard = new Messages();
        StartApp(heard);

        Assert.True(File.Exists(DataPath + AppConfig.DataName + ".txt"));
        Assert.True(File.Exists(DataPath + "lua/Version.lua"));
        Assert.False(File.Exists(DataPath + AppConfig.DataName + ".data")); // the copy is removed once unpacked
        Assert.Equal(250, PlayerPrefs.GetInt(CodeKey, 0));
        Assert.Equal("正在检测游戏版本...@1", heard.Lines[heard.Lines.Count - 1]);
        EngineHost.Reset();
    }

    // The rule start-up rests on: unpacking is skipped only while the kept version code and the manifest are
    // both there. The package is damaged before the second start, so an unpacking would fail and leave no Lua.
    [Theory]
    [InlineData(null, false)]
    [InlineData("code", true)]
    [InlineData("manifest", true)]
    public void ASecondStartSkipsUnpackingWhileCodeAndManifestAreKept(string removed, bool unpacks)
    {
        string folder = StartApp();
        if (removed == "code")
        {
            PlayerPrefs.DeleteKey(CodeKey);
        }
        if (removed == "manifest")
        {
            File.Delete(DataPath + AppConfig.DataName + ".txt");
        }
        Restart(folder);
        File.WriteAllText(PackagePath, "damaged");

        using (var log = new TestSupport.LogCapture())
        {
            new GameObject("AppStart").AddComponent<AppStart>();
            EngineHost.RunUntil(() => log.Has("Version.OnVersion"), 1f);
            Assert.Equal(!unpacks, log.Has("Version.OnVersion 1"));
        }
        Assert.Equal(!unpacks, File.Exists(DataPath + "lua/Version.lua"));
        EngineHost.Reset();
    }

    [Fact]
    public void ADamagedPackageEndsInTheLoadFailedMessage()
    {
        TestSupport.Fresh();
        TestSupport.InstallPackage();
        File.WriteAllBytes(PackagePath, new byte[100]);
        EngineHost.RealTime = true;
        var heard = new Messages();
        // What AppStart does, on an object still inactive: the managers wake only once the listener is in,
        // since a damaged package can fail within AppManager.Awake.
        GameObject go = new GameObject("AppStart");
        go.SetActive(false);
        AppSystem.Start(go);
        AppSystem.app.AddListener(heard);
        go.SetActive(true);

        Assert.True(EngineHost.RunUntil(() => heard.Lines.Exists(l => l.StartsWith("游戏资源加载失败...")), 10f));
        Assert.Equal("正在解压游戏资源...不需要消耗流量@0", heard.Lines[0]);
        EngineHost.Reset();
    }

    [Fact]
    public void ALuaChunkCallsTheRegisteredWraps()
    {
        StartApp();
        LuaManager luaMgr = AppSystem.app.Get<LuaManager>();

        using (var log = new TestSupport.LogCapture())
        {
            MotionArgs args = luaMgr.InvokeString<MotionArgs>(@"
                XDebug.Log('from Lua')
                local m = MotionArgs.New()
                m.duration = 1.5
                m.ease = 3
                m.target = { x = 1, y = 2, z = 3 }
                assert(m.duration == 1.5 and m.delay == 0 and m.target.z == 3)
                return m");

            Assert.True(log.Has("from Lua"));
            Assert.Equal(1.5f, args.duration);
            Assert.Equal(3, args.ease);
            Assert.Equal(new Vector3(1, 2, 3), args.target);
        }
        EngineHost.Reset();
    }

    [Fact]
    public void CallLuaSkipsAMissingFunction()
    {
        StartApp();
        LuaManager luaMgr = AppSystem.app.Get<LuaManager>();

        using (var log = new TestSupport.LogCapture())
        {
            luaMgr.CallLua("Game.NoSuchFunction");
            luaMgr.CallLua("NoSuchModule.Function", 27);
            luaMgr.CallLua("Game.OnKeyboard", 27);
            Assert.True(log.Has("Game.OnKeyboard 27"));
        }
        EngineHost.Reset();
    }

    [Fact]
    public void PauseResumeEscapeAndDestroyReachGame()
    {
        StartApp();
        GameObject go = GameObject.Find("AppStart");
        LuaFunction onKeyboard = AppSystem.app.Get<LuaManager>().InvokeString<LuaFunction>("return Game.OnKeyboard");

        using (var log = new TestSupport.LogCapture())
        {
            EngineHost.Pause(true);
            EngineHost.Pause(false);
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Step();
            UnityEngine.Object.Destroy(go);
            EngineHost.Step();

            Assert.Equal(new[] { "Game.OnGamePause", "Game.OnGameResume", "Game.OnKeyboard 27", "Game.OnDestroy" },
                log.Lines.FindAll(l => l.StartsWith("Game.")));
        }
        Assert.Throws<LuaException>(() => onKeyboard.Call(27)); // Lua is closed
        EngineHost.Reset();
    }
}
