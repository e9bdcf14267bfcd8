using LuaInterface;

/// <summary>
/// Registers every Wrap class with Lua, in the form ToLua generates: the Extension libraries (XDebug,
/// XDevice, XNetwork, XObject) and the classes MotionArgs, UISliderRange and UISliderValue as globals,
/// the reflection helpers under the LuaInterface table.
/// </summary>
public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        L.BeginModule(null);
        // Scripts call the Extension libraries by their short names (XDebug.Log, XObject.SetLocalX), so
        // they are registered as globals and not under an Extension table.
        Extension_XDebugWrap.Register(L);
        Extension_XDeviceWrap.Register(L);
        Extension_XNetworkWrap.Register(L);
        Extension_XObjectWrap.Register(L);
        MotionArgsWrap.Register(L);
        UISliderRangeWrap.Register(L);
        UISliderValueWrap.Register(L);
        L.BeginModule("LuaInterface");
        LuaInterface_EventObjectWrap.Register(L);
        LuaInterface_LuaConstructorWrap.Register(L);
        LuaInterface_LuaFieldWrap.Register(L);
        LuaInterface_LuaMethodWrap.Register(L);
        LuaInterface_LuaPropertyWrap.Register(L);
        L.EndModule();
        L.EndModule();
    }
}
