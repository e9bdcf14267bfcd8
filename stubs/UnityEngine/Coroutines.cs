// Stand-in for UnityEngine's coroutine types (Unity engine, not available here): YieldInstruction,
// CustomYieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation and Coroutine.
// What a coroutine may yield, as Unity runs it: null, a number or anything else waits for the next frame
// (resumed after Update); WaitForSeconds waits game time; WaitForEndOfFrame resumes after LateUpdate;
// a nested IEnumerator (CustomYieldInstruction and WWW are such) runs to its end first; a Coroutine and
// an AsyncOperation wait until done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>An engine operation that completes on a later frame (scene loads, unloading assets).</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly int _doneFrame;

        internal AsyncOperation(int doneFrame) { _doneFrame = doneFrame; }

        internal bool isDone { get { return Time.frameCount >= _doneFrame; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, Operation, Routine }

        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool done;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        Wait _wait;
        int _yieldFrame;
        double _until;
        AsyncOperation _operation;
        Coroutine _routine;
        Coroutine _waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            _stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame { get { return !done && _wait == Wait.EndOfFrame; } }

        /// <summary>Whether the coroutine may go on in this frame's pass after Update.</summary>
        internal bool ReadyAfterUpdate
        {
            get
            {
                if (done || Time.frameCount <= _yieldFrame) return false;
                switch (_wait)
                {
                    case Wait.Frame: return true;
                    case Wait.Seconds: return Time.now + Time.Tolerance >= _until;
                    case Wait.Operation: return _operation.isDone;
                    case Wait.Routine: return _routine.done;
                    default: return false;
                }
            }
        }

        internal void Stop()
        {
            done = true;
            _stack.Clear();
        }

        /// <summary>Runs the routine to its next yield (into nested routines, and back out of finished ones).</summary>
        internal void Resume()
        {
            while (!done)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        // A coroutine that yielded this one goes on at once, in the same frame.
                        Stop();
                        if (_waiter != null && !_waiter.done && _waiter._routine == this) _waiter.Resume();
                        return;
                    }
                    continue;
                }

                object y = top.Current;
                _yieldFrame = Time.frameCount;
                if (y is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other)
                {
                    if (other.done) continue;
                    _wait = Wait.Routine;
                    _routine = other;
                    other._waiter = this;
                }
                else if (y is WaitForSeconds seconds)
                {
                    _wait = Wait.Seconds;
                    _until = Time.now + seconds.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    _wait = Wait.EndOfFrame;
                }
                else if (y is AsyncOperation operation)
                {
                    _wait = Wait.Operation;
                    _operation = operation;
                }
                else
                {
                    _wait = Wait.Frame;
                }
                return;
            }
        }
    }
}
