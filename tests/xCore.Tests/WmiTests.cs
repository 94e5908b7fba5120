/*
 * Checks what cWMI reports against the Linux machine it runs on. Disks are counted from /sys/block
 * entries that have a device folder, and each disk must have a model and a serial of 6 to 10
 * characters. Active MAC addresses must match, in order, the non-zero addresses .NET reports, and
 * the full MAC list must include them all.
 */
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Xunit;
using xCore.Manage;

namespace xCore.Tests
{
    public class WmiTests
    {
        [Fact]
        public void DisksSerialsAndAddressesComeFromThisMachine()
        {
            cWMI wmi = new cWMI();
            // Entries without a device subfolder, such as loop devices, are not counted as disks.
            int discos = Directory.GetDirectories("/sys/block").Count(d => Directory.Exists(Path.Combine(d, "device")));
            var hd = wmi.HD_GET_ArraysList_FEATURES().Cast<HardDrive>().ToList();
            Assert.Equal(discos, hd.Count);
            Assert.All(hd, d => Assert.False(string.IsNullOrEmpty(d.Model)));

            var series = wmi.HD_GET_SerialsNOs().Cast<string>().ToList();
            Assert.Equal(discos, series.Count);
            Assert.All(series, s => Assert.InRange(s.Length, 6, 10));

            var macs = wmi.MAC_GET_ArrayListActive_Interfaces().Cast<string>().ToList();
            Assert.All(macs, m => Assert.Matches("^([0-9A-F]{2}:){5}[0-9A-F]{2}$", m));
            var esperadas = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => a.Trim('0') != "").ToList();
            // The colons are removed so cWMI's upper-case colon format can be compared with
            // PhysicalAddress's plain hex, including order.
            Assert.Equal(esperadas, macs.Select(m => m.Replace(":", "")));
            Assert.Superset(new System.Collections.Generic.HashSet<string>(wmi.MAC_GET_ArrayList().Cast<string>()), new System.Collections.Generic.HashSet<string>(esperadas));
        }
    }
}
