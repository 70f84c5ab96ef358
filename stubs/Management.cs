// Stand-in for WMI (System.Management), which this machine lacks: Win32_LogicalDisk answers one
// object per drive that DriveInfo lists, Win32_EncryptableVolume none, and any other class throws.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementBaseObject
    {
        private readonly DriveInfo drive;

        public ManagementBaseObject(DriveInfo drive)
        {
            this.drive = drive;
        }

        // Each property is read from the drive when asked for, so a drive that can't be read fails alone.
        public object this[string propertyName]
        {
            get
            {
                switch (propertyName)
                {
                    case "DeviceID": return drive.Name;
                    case "VolumeName": return drive.VolumeLabel;
                    case "FileSystem": return drive.DriveFormat;
                    // Size and FreeSpace come back as long from DriveInfo in this stub, whereas
                    // WMI gives these Win32_LogicalDisk properties as unsigned 64-bit values.
                    case "Size": return drive.TotalSize;
                    case "FreeSpace": return drive.TotalFreeSpace;
                    // Compressed is fixed to false and VolumeSerialNumber to null in this stub,
                    // whereas WMI reports each volume's own values.
                    case "Compressed": return false;
                    case "VolumeSerialNumber": return null;
                    default: throw new ManagementException($"Not found: {propertyName}");
                }
            }
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string queryString;

        /// <summary>
        /// The scope argument is ignored in this stub; the real searcher queries the WMI namespace
        /// it names.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            var words = queryString.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var className = words.SkipWhile(w => !w.Equals("FROM", StringComparison.OrdinalIgnoreCase)).ElementAtOrDefault(1);
            switch (className)
            {
                case "Win32_LogicalDisk":
                    return new ManagementObjectCollection(DriveInfo.GetDrives().Select(d => new ManagementBaseObject(d)).ToList());
                case "Win32_EncryptableVolume":
                    return new ManagementObjectCollection(new List<ManagementBaseObject>());
                default:
                    throw new ManagementException($"Invalid class: {className}");
            }
        }
    }

    public class ManagementObjectCollection
    {
        private readonly List<ManagementBaseObject> objects;

        public ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            this.objects = objects;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects.GetEnumerator());
        }

        public class ManagementObjectEnumerator
        {
            private List<ManagementBaseObject>.Enumerator objects;

            public ManagementObjectEnumerator(List<ManagementBaseObject>.Enumerator objects)
            {
                this.objects = objects;
            }

            public ManagementBaseObject Current => objects.Current;

            public bool MoveNext()
            {
                return objects.MoveNext();
            }
        }
    }
}
