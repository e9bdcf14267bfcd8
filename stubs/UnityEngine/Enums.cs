// Stand-in for UnityEngine's small enums and constant classes (Unity engine, not available here): RuntimePlatform,
// NetworkReachability, TouchPhase, LogType, KeyCode, ScreenOrientation, DeviceType, SleepTimeout,
// LocationServiceStatus and Rendering.GraphicsDeviceType, with Unity's numeric values.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum NetworkReachability
    {
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum TouchPhase
    {
        Moved = 1,
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
    }

    public enum DeviceType
    {
        Desktop = 3,
    }

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3,
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4,
    }
}
