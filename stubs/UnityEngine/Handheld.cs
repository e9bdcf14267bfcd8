// Stand-in for UnityEngine's Handheld (Unity engine, not available here): there is no vibration motor here,
// so Vibrate prints that it was asked for.
using System;

namespace UnityEngine
{
    public class Handheld
    {
        public static void Vibrate() { Console.WriteLine("Handheld.Vibrate()"); }
    }
}
