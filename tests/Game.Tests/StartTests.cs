/*
 * Checks that adding AppStart to a GameObject builds the app at once: each manager is attached to
 * that same object in a fixed order, with LuaManager first, and a separate _debug object gets a
 * UIDebugView.
 */
using System.Linq;
using Framework;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartClassCreatesTheManagersInTheirOrder()
    {
        TestSupport.Fresh();
        TestSupport.InstallPackage();

        GameObject go = new GameObject("AppStart");
        go.AddComponent<AppStart>();

        Assert.Same(go, AppSystem.app.Get<LuaManager>().gameObject);
        string[] order = go.GetComponents<Manager>().Select(m => m.GetType().Name).ToArray();
        Assert.Equal(new[] { "LuaManager", "NetManager", "ResManager", "PoolManager", "SoundManager", "ViewManager",
            "GameManager", "AppManager", "LoadManager", "BallManager" }, order);
        Assert.NotNull(GameObject.Find("_debug").GetComponent<UIDebugView>());
        EngineHost.Reset();
    }
}
