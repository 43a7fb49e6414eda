// Stand-in for the System.Management (WMI) members that detectRadioPort calls; Mono's own
// throws NotImplementedException there. It lists the entries of one folder as serial ports.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    /// <summary>
    /// The serial ports are the entries of SERIALPORT_DIR, or of /dev/serial/by-id when it is unset.
    /// </summary>
    public class ManagementClass
    {
        public ManagementClass(string path)
        {
        }

        public ManagementObject[] GetInstances()
        {
            string dir = Environment.GetEnvironmentVariable("SERIALPORT_DIR");
            if (string.IsNullOrEmpty(dir))
            {
                dir = "/dev/serial/by-id";
            }

            List<ManagementObject> ports = new List<ManagementObject>();
            if (Directory.Exists(dir))
            {
                foreach (string entry in Directory.GetFileSystemEntries(dir))
                {
                    ports.Add(new ManagementObject(Path.GetFullPath(entry), Path.GetFileName(entry)));
                }
            }
            return ports.ToArray();
        }
    }

    /// <summary>
    /// One serial port: DeviceID is the path that opens it, Caption its name.
    /// </summary>
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementObject(string deviceId, string caption)
        {
            properties["DeviceID"] = deviceId;
            properties["Caption"] = caption;
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName];
        }
    }
}
