// Stand-in for UnityEngine's ScreenCapture (Unity engine, not available here): nothing is rendered here, so a
// capture writes no file; it prints the file name it was asked for.
using System;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            Console.WriteLine("ScreenCapture.CaptureScreenshot(" + filename + "): no rendered screen, nothing written");
        }
    }
}
