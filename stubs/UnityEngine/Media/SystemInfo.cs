// Stand-in for UnityEngine's SystemInfo (Unity engine API), read from the real machine; there is no graphics device.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4 }
}

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64bit" : "");

        public static string processorType =>
            ProcLine("/proc/cpuinfo", "model name") ?? Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "Unknown";

        // Nothing is drawn, so the device is the null one Unity reports when run without graphics.
        public static string graphicsDeviceName => "Null Device";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;

        /// <summary>Physical memory in megabytes (0 when the machine does not tell).</summary>
        public static int systemMemorySize
        {
            get
            {
                string kb = ProcLine("/proc/meminfo", "MemTotal");
                return kb == null ? 0 : (int)(long.Parse(kb.Split(' ')[0]) / 1024);
            }
        }

        public static int maxTextureSize => 16384;

        private static string ProcLine(string file, string key)
        {
            if (!File.Exists(file)) return null;
            string line = File.ReadLines(file).FirstOrDefault(l => l.StartsWith(key));
            return line?.Substring(line.IndexOf(':') + 1).Trim();
        }
    }
}
