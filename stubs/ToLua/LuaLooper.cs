// Stand-in for tolua#'s LuaLooper (the ToLua Lua binding, not available here): a MonoBehaviour that, each frame,
// calls the Lua globals Update(deltaTime), LateUpdate() and FixedUpdate(fixedDeltaTime) when the loaded scripts
// define them, and nothing otherwise. A Lua error is logged, as Unity logs an exception thrown in Update.
using UnityEngine;

namespace LuaInterface
{
    public class LuaLooper : MonoBehaviour
    {
        public LuaState luaState = null;

        void Update()
        {
            CallEvent("Update", Time.deltaTime);
        }

        void LateUpdate()
        {
            CallEvent("LateUpdate", null);
        }

        void FixedUpdate()
        {
            CallEvent("FixedUpdate", Time.fixedDeltaTime);
        }

        void CallEvent(string name, object arg)
        {
            if (luaState == null) return;
            LuaFunction func = luaState.GetFunction(name, false);
            if (func == null) return;
            try
            {
                if (arg == null) func.Call();
                else func.Call(arg);
            }
            catch (LuaException e)
            {
                Debug.LogError(e.Message);
            }
            finally
            {
                func.Dispose();
            }
        }

        public void Destroy()
        {
            luaState = null;
            Object.Destroy(this);
        }
    }
}
