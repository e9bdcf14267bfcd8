// Stand-in for UnityEngine's SystemInfo (Unity engine, not available here): facts about this machine read from
// .NET and Linux (/proc, /sys, /etc/machine-id); there is no graphics device, as in a Unity player run without one.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Each property reads its machine fact again on every get, except deviceUniqueIdentifier,
    /// which is hashed once and kept in s_DeviceUniqueIdentifier. ProcField and ReadFirstLine turn
    /// a missing or unreadable file into null, and the properties then fall back to "Unknown", 0 or
    /// a .NET value.
    /// </summary>
    public sealed class SystemInfo
    {
        static string s_DeviceUniqueIdentifier;

        public static string deviceName { get { return Environment.MachineName; } }

        public static string deviceModel
        {
            get
            {
                string model = ReadFirstLine("/sys/devices/virtual/dmi/id/product_name");
                return string.IsNullOrEmpty(model) ? "Unknown" : model;
            }
        }

        /// <summary>
        /// This stub always reports Desktop, while Unity reports Handheld, Console or Desktop
        /// according to the platform it runs on.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        // Stable per machine: a SHA-1 of the systemd machine id (or of the machine name when there is none).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceUniqueIdentifier == null)
                {
                    string id = ReadFirstLine("/etc/machine-id");
                    if (string.IsNullOrEmpty(id)) id = ReadFirstLine("/var/lib/dbus/machine-id");
                    if (string.IsNullOrEmpty(id)) id = Environment.MachineName;
                    using (var sha = SHA1.Create())
                    {
                        var sb = new StringBuilder();
                        foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(id))) sb.Append(b.ToString("x2"));
                        s_DeviceUniqueIdentifier = sb.ToString();
                    }
                }
                return s_DeviceUniqueIdentifier;
            }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString() + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
        }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        public static string processorType
        {
            get
            {
                string name = CpuInfo("model name") ?? CpuInfo("Hardware") ?? CpuInfo("Processor");
                if (!string.IsNullOrEmpty(name)) return name;
                return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString();
            }
        }

        // Megabytes of physical memory (MemTotal in /proc/meminfo).
        public static int systemMemorySize
        {
            get
            {
                string kb = ProcField("/proc/meminfo", "MemTotal");
                long value;
                if (kb != null && long.TryParse(kb.Split(' ')[0], out value)) return (int)(value / 1024);
                return 0;
            }
        }

        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }

        static string CpuInfo(string key) { return ProcField("/proc/cpuinfo", key); }

        // The value after "key:" on the first line of a "key : value" file that names the key.
        static string ProcField(string path, string key)
        {
            try
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0 && line.Substring(0, colon).Trim() == key) return line.Substring(colon + 1).Trim();
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return null;
        }

        static string ReadFirstLine(string path)
        {
            try
            {
                if (!File.Exists(path)) return null;
                using (var r = new StreamReader(path)) return (r.ReadLine() ?? "").Trim();
            }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }
    }
}
