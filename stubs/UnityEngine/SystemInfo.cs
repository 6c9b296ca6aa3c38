// Part of the Unity engine stand-in: UnityEngine.SystemInfo, this machine's facts. The device identifier
// is stable for the machine: a hash of its machine id (or of its host and user name).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName + "/" + Environment.UserName;
                using (var sha = SHA1.Create())
                {
                    return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(machine))).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        /// <summary>The memory this process may use, in megabytes.</summary>
        public static int systemMemorySize => (int) (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        public static int processorCount => Environment.ProcessorCount;

        /// <summary>The processor's speed in MHz, where the system tells it (0 where it does not).</summary>
        public static int processorFrequency
        {
            get
            {
                const string cpuinfo = "/proc/cpuinfo";
                if (File.Exists(cpuinfo))
                {
                    foreach (var line in File.ReadLines(cpuinfo))
                    {
                        if (line.StartsWith("cpu MHz") && float.TryParse(line.Substring(line.IndexOf(':') + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var mhz))
                        {
                            return (int) mhz;
                        }
                    }
                }

                return 0;
            }
        }
    }
}
