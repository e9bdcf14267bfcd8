// Stand-in for tolua#'s LuaCoroutine (the ToLua Lua binding, not available here): Lua coroutines that wait on
// Unity's coroutine scheduler of a MonoBehaviour. Lua gets StartCoroutine(func, ...), WaitForSeconds(t),
// WaitForEndOfFrame(), Yield() (one frame) and StopCoroutine(co); a wait yields the Lua coroutine and a Unity
// coroutine resumes it when the wait is over.
using System;
using System.Collections;
using UnityEngine;

namespace LuaInterface
{
    public static class LuaCoroutine
    {
        const string Script = @"
local create, resume, running, yield, status = coroutine.create, coroutine.resume, coroutine.running, coroutine.yield, coroutine.status
local stopped = setmetatable({}, { __mode = 'k' })
local wait = _LuaCoroutineWait
_LuaCoroutineWait = nil

local function step(co, ...)
    if stopped[co] or status(co) == 'dead' then return end
    local ok, err = resume(co, ...)
    if not ok then error(err, 0) end
end

function StartCoroutine(func, ...)
    local co = create(func)
    step(co, ...)
    return co
end

function StopCoroutine(co)
    stopped[co] = true
end

function WaitForSeconds(t)
    local co = running()
    wait(0, t, function() step(co) end)
    return yield()
end

function WaitForEndOfFrame()
    local co = running()
    wait(1, 0, function() step(co) end)
    return yield()
end

function Yield()
    local co = running()
    wait(2, 0, function() step(co) end)
    return yield()
end
";

        public static void Register(LuaState state, MonoBehaviour behaviour)
        {
            // _LuaCoroutineWait(kind, seconds, resume): kind 0 WaitForSeconds, 1 WaitForEndOfFrame, 2 a frame
            state.BeginModule(null);
            state.RegFunction("_LuaCoroutineWait", L =>
            {
                int kind = (int)LuaDLL.luaL_checknumber(L, 1);
                float seconds = (float)LuaDLL.luaL_checknumber(L, 2);
                LuaFunction resume = ToLua.CheckLuaFunction(L, 3);
                object instruction = kind == 0 ? new WaitForSeconds(seconds) : kind == 1 ? new WaitForEndOfFrame() : null;
                behaviour.StartCoroutine(Resume(instruction, resume));
                return 0;
            });
            state.EndModule();
            state.DoString(Script, "LuaCoroutine.cs");
        }

        static IEnumerator Resume(object instruction, LuaFunction resume)
        {
            yield return instruction;
            try
            {
                resume.Call();
            }
            catch (LuaException e)
            {
                Debug.LogError(e.Message);
            }
            finally
            {
                resume.Dispose();
            }
        }
    }
}
