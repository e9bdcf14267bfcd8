using System;
using System.Globalization;
using UnityEngine;

namespace Extension
{
    /// <summary>
    /// Device facts for the scripts, read from the engine each time they are asked for, and a small
    /// string cache kept in PlayerPrefs so it survives a restart.
    /// </summary>
    public static class XDevice
    {
        // PlayerPrefs key of the id made once per installation (see GetUUID).
        private const string UUIDKey = "XDevice_UUID";

        /// <summary>
        /// An id of this installation: a new Guid the first time it is asked for, then the same one
        /// from PlayerPrefs until the app data is removed.
        /// </summary>
        public static string GetUUID()
        {
            string uuid = PlayerPrefs.GetString(UUIDKey);
            if (string.IsNullOrEmpty(uuid))
            {
                uuid = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(UUIDKey, uuid);
                PlayerPrefs.Save();
            }
            return uuid;
        }

        /// <summary>
        /// The device's own id, which stays the same across installations.
        /// </summary>
        public static string GetUDID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// The SIM's subscriber id. Only a phone with a SIM has one; other players return an empty
        /// string.
        /// </summary>
        public static string GetIMSI()
        {
            return string.Empty;
        }

        public static void SetCache(string k, string v)
        {
            PlayerPrefs.SetString(k, v);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// An unknown key gives an empty string.
        /// </summary>
        public static string GetCache(string k)
        {
            return PlayerPrefs.GetString(k);
        }

        public static void DeleteKey(string k)
        {
            PlayerPrefs.DeleteKey(k);
            PlayerPrefs.Save();
        }

        public static string GetDeviceName()
        {
            return SystemInfo.deviceName;
        }

        public static string GetOSVersion()
        {
            return SystemInfo.operatingSystem;
        }

        /// <summary>
        /// The push-notification token. No push service registers on this player, so it is empty.
        /// </summary>
        public static string GetPushToken()
        {
            return string.Empty;
        }

        public static int GetScreenWidth()
        {
            return Screen.width;
        }

        public static int GetScreenHeight()
        {
            return Screen.height;
        }

        /// <summary>
        /// The display's own resolution, which differs from the screen size when the game renders
        /// at a lower resolution.
        /// </summary>
        public static int GetNativeWidth()
        {
            return Screen.currentResolution.width;
        }

        public static int GetNativeHeight()
        {
            return Screen.currentResolution.height;
        }

        /// <summary>
        /// A NetworkReachability value as an int: 0 no network, 1 carrier data, 2 Wi-Fi or cable.
        /// </summary>
        public static int GetNetworkType()
        {
            return (int)Application.internetReachability;
        }

        public static bool IsWifi()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>
        /// The user's language as a culture name, e.g. "zh-CN" or "en-US".
        /// </summary>
        public static string GetLanguageName()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>
        /// The user's language as a Windows language code (LCID), e.g. 2052 for zh-CN.
        /// </summary>
        public static int GetLanguageCode()
        {
            return CultureInfo.CurrentUICulture.LCID;
        }

        /// <summary>
        /// Back to the game's own orientation, landscape.
        /// </summary>
        public static void SetScreenOrientation()
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        /// <summary>
        /// Portrait when isPortrait is true, else landscape.
        /// </summary>
        public static void SetScreenOrientation(bool isPortrait)
        {
            Screen.orientation = isPortrait ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
        }

        /// <summary>
        /// A ScreenOrientation value as an int.
        /// </summary>
        public static int GetScreenOrientation()
        {
            return (int)Screen.orientation;
        }
    }
}
