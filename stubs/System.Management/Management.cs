// Stand-in (replacement) for System.Management (WMI): Mono's assembly throws
// NotImplementedException. It answers "SELECT * FROM Win32_LogicalDisk [WHERE Name='...']"
// from the file systems: under Mono a logical disk is a mount point (as DriveInfo names it),
// and its VolumeSerialNumber comes from the mount's device id in /proc/self/mountinfo, so the
// same mount gives the same serial and another mount another one.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class PropertyDataCollection : ReadOnlyCollection<PropertyData>
    {
        internal PropertyDataCollection(IList<PropertyData> list)
            : base(list)
        {
        }
    }

    public class ManagementObject
    {
        internal ManagementObject(params PropertyData[] properties)
        {
            Properties = new PropertyDataCollection(properties);
        }

        public PropertyDataCollection Properties { get; private set; }
    }

    public class ManagementObjectCollection : ReadOnlyCollection<ManagementObject>
    {
        internal ManagementObjectCollection(IList<ManagementObject> list)
            : base(list)
        {
        }
    }

    public class ManagementObjectSearcher
    {
        private static readonly Regex Query = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+Win32_LogicalDisk(\s+WHERE\s+Name\s*=\s*'((?:[^'\\]|\\.)*)')?\s*$", RegexOptions.IgnoreCase);

        private readonly string m_QueryString;

        public ManagementObjectSearcher(string queryString)
        {
            m_QueryString = queryString;
        }

        /// <summary>
        /// One object per mount (the last mount on a path hides the ones below it), with Name and
        /// VolumeSerialNumber; the serial is the device id (major, minor) as 8 hex digits.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match match = Query.Match(m_QueryString);
            if (!match.Success)
                throw new ArgumentException("This stand-in answers only SELECT * FROM Win32_LogicalDisk [WHERE Name='...']: " + m_QueryString);
            string name = match.Groups[1].Success ? Regex.Replace(match.Groups[2].Value, @"\\(.)", "$1") : null;

            Dictionary<string, string> serials = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines("/proc/self/mountinfo"))
            {
                string[] fields = line.Split(' ');
                string[] device = fields[2].Split(':');
                string mountPoint = Regex.Replace(fields[4], @"\\([0-7]{3})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 8)).ToString());
                serials[mountPoint] = ((uint.Parse(device[0]) << 20) | uint.Parse(device[1])).ToString("X8");
            }
            return new ManagementObjectCollection(serials
                .Where(disk => name == null || disk.Key == name || disk.Key == name.TrimEnd('/'))
                .Select(disk => new ManagementObject(new PropertyData("Name", disk.Key), new PropertyData("VolumeSerialNumber", disk.Value)))
                .ToList());
        }
    }
}
