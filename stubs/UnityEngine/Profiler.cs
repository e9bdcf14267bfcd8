// Stand-in for UnityEngine.Profiling.Profiler (Unity engine, not available here): memory figures taken from
// the runtime: the managed heap in use from the GC, and the memory the process holds from its working set.
using System;
using System.Diagnostics;

namespace UnityEngine.Profiling
{
    public sealed class Profiler
    {
        static long Held()
        {
            using (var p = Process.GetCurrentProcess()) return Math.Max(p.WorkingSet64, GC.GetTotalMemory(false));
        }

        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return Held(); }
        public static long GetTotalUnusedReservedMemoryLong() { return Math.Max(0L, Held() - GC.GetTotalMemory(false)); }
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static long GetMonoHeapSizeLong() { return Held(); }
    }
}
