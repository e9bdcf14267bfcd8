// Stand-in for NGUI's EventDelegate (NGUI, Tasharen's UI library for Unity; not available here):
// the callback lists widgets raise (onChange, onSubmit, onFinished). A one-shot entry leaves its
// list when it runs.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;
    internal bool oneShot;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>
    /// Adds the callback unless an equal one (same method on the same object) is already listed;
    /// returns the list's entry either way.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null || callback == null) return null;
        foreach (var del in list)
            if (del.mCallback == callback) return del;
        var added = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(added);
        return added;
    }

    /// <summary>Removes the first entry equal to the callback; true if one was found.</summary>
    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        int i = list.FindIndex(del => del.mCallback == callback);
        if (i < 0) return false;
        list.RemoveAt(i);
        return true;
    }

    /// <summary>Runs every entry of the list in order; one-shot entries are removed first.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var del in list.ToArray())
        {
            if (del.oneShot) list.Remove(del);
            if (del.mCallback != null) del.mCallback();
        }
    }
}
