// Stand-in for WMI (System.Management), which Mono does not implement. It answers the four
// queries that xCore makes, "SELECT * FROM <class>", from this machine:
// Win32_Printer, Win32_DiskDrive, Win32_PhysicalMedia and Win32_NetworkAdapterConfiguration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(query ?? "", @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            string wmiClass = m.Success ? m.Groups[1].Value.ToLowerInvariant() : "";
            switch (wmiClass)
            {
                case "win32_printer":
                    return new ManagementObjectCollection(PrinterSettings.InstalledPrinters.Cast<string>()
                        .Select(name => Objeto("Name", name)));
                case "win32_diskdrive":
                    return new ManagementObjectCollection(Discos().Select(d => Objeto("Model", Modelo(d), "InterfaceType", Interfaz(d))));
                case "win32_physicalmedia":
                    return new ManagementObjectCollection(Discos().Select(d => Objeto("SerialNumber", Serie(d))));
                case "win32_networkadapterconfiguration":
                    return new ManagementObjectCollection(NetworkInterface.GetAllNetworkInterfaces()
                        .Select(n => Objeto("MACAddress", Mac(n))));
                default:
                    throw new ManagementException("Invalid query: " + query);
            }
        }

        private static ManagementObject Objeto(params object[] pares)
        {
            ManagementObject mo = new ManagementObject();
            for (int i = 0; i < pares.Length; i += 2)
                mo.Properties.Add(new PropertyData((string)pares[i], pares[i + 1]));
            return mo;
        }

        /// <summary>Whole disks: the entries of /sys/block backed by a device.</summary>
        private static IEnumerable<string> Discos()
        {
            // Without /sys/block, as on Windows or macOS, no disks are listed, whereas WMI lists
            // the machine's drives.
            if (!Directory.Exists("/sys/block")) return Enumerable.Empty<string>();
            return Directory.GetDirectories("/sys/block").Where(d => Directory.Exists(Path.Combine(d, "device"))).OrderBy(d => d);
        }

        private static string Leer(string fichero)
        {
            try { return File.Exists(fichero) ? File.ReadAllText(fichero).Trim() : null; }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        private static string Modelo(string disco)
        {
            return Leer(Path.Combine(disco, "device", "model")) ?? Leer(Path.Combine(disco, "device", "vendor")) ?? Path.GetFileName(disco);
        }

        private static string Interfaz(string disco)
        {
            string nombre = Path.GetFileName(disco);
            // The interface type is guessed from the Linux block device here, whereas WMI reports
            // what Windows knows of the drive.
            if (Leer(Path.Combine(disco, "removable")) == "1") return "USB";
            if (nombre.StartsWith("nvme")) return "NVMe";
            if (nombre.StartsWith("hd")) return "IDE";
            return "SCSI";
        }

        private static string Serie(string disco)
        {
            return Leer(Path.Combine(disco, "device", "serial")) ?? Leer(Path.Combine(disco, "serial"));
        }

        private static string Mac(NetworkInterface n)
        {
            byte[] b = n.GetPhysicalAddress().GetAddressBytes();
            if (b.Length == 0 || b.All(x => x == 0)) return null;
            return string.Join(":", b.Select(x => x.ToString("X2")));
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objetos;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objetos_)
        {
            objetos = objetos_.ToList();
        }

        public IEnumerator GetEnumerator()
        {
            return objetos.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private readonly PropertyDataCollection properties = new PropertyDataCollection();

        public PropertyDataCollection Properties { get { return properties; } }

        public object this[string propertyName]
        {
            get
            {
                PropertyData p = properties.FirstOrDefault(x => string.Equals(x.Name, propertyName, StringComparison.OrdinalIgnoreCase));
                if (p == null) throw new ManagementException("Not found: " + propertyName);
                return p.Value;
            }
        }
    }

    public class PropertyDataCollection : List<PropertyData>
    {
    }

    public class PropertyData
    {
        public PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }
}
