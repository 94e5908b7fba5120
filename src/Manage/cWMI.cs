/*
 * Gathers hardware identifiers of the local machine into untyped ArrayLists. Disk model and
 * interface type come from WMI Win32_DiskDrive, and disk serial numbers come from
 * Win32_PhysicalMedia. MAC addresses come either from the .NET NetworkInterface list or from WMI
 * Win32_NetworkAdapterConfiguration. Each method runs its own query, and the class keeps no state
 * between calls. HardDrive is the element type of the disk list.
 */
using System;
using System.Collections;
using System.Management;
using System.Net.NetworkInformation;

namespace xCore.Manage
{
    //    SCSI, IDE (all IDE types), System Floppy Disk, Memory Technology, PCMCIA, USB, 1394, NVMe

    // This Class only returns Hard Disk drive Model, Type and serial Num.  



    public class cWMI
    {
        // Win32_DiskDrive:  http://msdn.microsoft.com/library/default.asp?url=/library/en-us/wmisdk/wmi/win32_diskdrive.asp

        /// <summary>
        /// regresa un arraylist de los discos duros que tengo instalados en el sistema
        /// </summary>
        /// <returns></returns>
        public ArrayList HD_GET_ArraysList_FEATURES()
            {
            ArrayList result = new ArrayList();
            ManagementObjectSearcher mosDisks = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

            foreach (ManagementObject moDisk in mosDisks.Get())
                {
                // Only Model and Type are set here, so SerialNo stays null in every returned
                // HardDrive.
                HardDrive Drive = new HardDrive();
                // A null Model or InterfaceType gives an empty string.
                Drive.Model = Convert.ToString(moDisk["Model"]);
                Drive.Type = Convert.ToString(moDisk["InterfaceType"]);
                result.Add(Drive);
                }
            return result;
            }


        public ArrayList HD_GET_SerialsNOs()
        {
            ArrayList result = new ArrayList();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
            foreach (ManagementObject mo in searcher.Get())
            {
                // Every Win32_PhysicalMedia row adds exactly one entry. A trimmed serial longer
                // than 5 characters is kept and cut to its first 10, so "  ABCDEFGHIJKL " gives
                // "ABCDEFGHIJ". A null, empty or too short serial such as "12345" adds the fixed
                // string on the else branch instead.
                if (mo["SerialNumber"] != null && mo["SerialNumber"].ToString().Trim() != "" && mo["SerialNumber"].ToString().Trim().Length > 5)
                    if (mo["SerialNumber"].ToString().Trim().Length > 10)
                        result.Add(mo["SerialNumber"].ToString().Trim().Substring(0, 10));
                    else
                        result.Add(mo["SerialNumber"].ToString().Trim());
                else
                    result.Add("sn12345678");
            }


            return result;
        }

        public ArrayList MAC_GET_ArrayList()
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            ArrayList nicaddrs = new ArrayList();
            foreach (NetworkInterface unanic in interfaces)
            {
                // PhysicalAddress.ToString gives hex digits with no separators. Interfaces without
                // a hardware address give an empty string, which the check below skips.
                string Result = unanic.GetPhysicalAddress().ToString();
                if (Result != null && Result.Trim() != "")
                    nicaddrs.Add(Result.Trim());
            }
            return nicaddrs;
        }

        public ArrayList MAC_GET_ArrayListActive_Interfaces()
        {
            ArrayList nicaddrs = new ArrayList();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = searcher.Get();
            foreach (ManagementObject mo in moc)
            {
                // Configurations with no address return null and are skipped. These entries come
                // from WMI, so their format can differ from the separator-free strings of
                // MAC_GET_ArrayList.
                string dats = (string)mo["MACAddress"];
                if (dats != null) nicaddrs.Add(dats.Trim());
            }
            return nicaddrs;
        }
    } // eof cWMI

    /// <summary>
    /// Plain holder for one disk's details. All three fields start as null.
    /// </summary>
    public class HardDrive
    {
        private string model = null;
        public string Model
        {
            get { return model; }
            set { model = value; }
        }
        private string type = null;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        private string serialNo = null;
        public string SerialNo
        {
            get { return serialNo; }
            set { serialNo = value; }
        }

    } // eof HardDrive
}
