// Stand-in for the Bugly Unity plugin's BuglyAgent (a crash-report service, not available here):
// the calls print what they are sent.
using System;

public sealed class BuglyAgent
{
    public static void SetUserId(string userId)
    {
        Console.WriteLine("[Bugly] SetUserId " + userId);
    }

    public static void AddSceneData(string key, string value)
    {
        Console.WriteLine("[Bugly] AddSceneData " + key + "=" + value);
    }
}
