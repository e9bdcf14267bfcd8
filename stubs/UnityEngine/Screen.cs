// Stand-in for UnityEngine's Screen (Unity engine, not available here): a fixed 1280x720 landscape screen
// at 96 dpi; sleepTimeout and orientation keep what is set.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static float dpi { get { return 96f; } }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
