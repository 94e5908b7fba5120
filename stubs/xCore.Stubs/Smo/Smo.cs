// Stand-in for SQL Server Management Objects (Microsoft.SqlServer.Management.Common / .Smo): only
// the members that xCore's uOperaciones_BDD calls. Each does its work with T-SQL through the
// given System.Data.SqlClient connection: sys.backup_devices, sp_addumpdevice, sp_dropdevice,
// BACKUP DATABASE ... TO [device] and RESTORE DATABASE ... FROM [device].
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        public ServerConnection(SqlConnection sqlConnection)
        {
            SqlConnectionObject = sqlConnection;
        }

        public SqlConnection SqlConnectionObject { get; private set; }

        /// <summary>Runs a statement with its parameters (name, value pairs); opens and closes the connection when it was closed.</summary>
        internal object Ejecutar(string sql, bool escalar, params object[] parametros)
        {
            SqlConnection cn = SqlConnectionObject;
            bool abrir = cn.State != ConnectionState.Open;
            if (abrir) cn.Open();
            try
            {
                using (SqlCommand cmd = new SqlCommand(sql, cn))
                {
                    cmd.CommandTimeout = 0;
                    for (int i = 0; i < parametros.Length; i += 2)
                        cmd.Parameters.AddWithValue((string)parametros[i], parametros[i + 1] ?? DBNull.Value);
                    if (escalar) return cmd.ExecuteScalar();
                    cmd.ExecuteNonQuery();
                    return null;
                }
            }
            finally
            {
                if (abrir) cn.Close();
            }
        }
    }
}

namespace Microsoft.SqlServer.Management.Smo
{
    using Microsoft.SqlServer.Management.Common;

    public enum BackupDeviceType { Disk, Tape }

    public enum DeviceType { LogicalDevice, File, Tape, Url }

    internal static class Sql
    {
        internal static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }

    public class Server
    {
        public Server(ServerConnection serverConnection)
        {
            ConnectionContext = serverConnection;
            BackupDevices = new BackupDeviceCollection(this);
        }

        public ServerConnection ConnectionContext { get; private set; }

        public BackupDeviceCollection BackupDevices { get; private set; }
    }

    public class BackupDeviceCollection
    {
        private readonly Server server;

        internal BackupDeviceCollection(Server server_)
        {
            server = server_;
        }

        /// <summary>The device of that name in sys.backup_devices, or null.</summary>
        public BackupDevice this[string name]
        {
            get
            {
                object fisico = server.ConnectionContext.Ejecutar(
                    "SELECT physical_name FROM sys.backup_devices WHERE name = @name", true, "@name", name ?? string.Empty);
                if (fisico == null || fisico == DBNull.Value) return null;
                // The type is always given as Disk here, whatever kind of device
                // sys.backup_devices holds, whereas SMO reports the device's own type.
                return new BackupDevice { Parent = server, Name = name, BackupDeviceType = BackupDeviceType.Disk, PhysicalLocation = Convert.ToString(fisico) };
            }
        }
    }

    public class BackupDevice
    {
        public Server Parent { get; set; }
        public string Name { get; set; }
        public BackupDeviceType BackupDeviceType { get; set; }
        public string PhysicalLocation { get; set; }

        public void Create()
        {
            Parent.ConnectionContext.Ejecutar("exec sp_addumpdevice @devtype, @logicalname, @physicalname", false,
                "@devtype", BackupDeviceType == BackupDeviceType.Disk ? "disk" : "tape",
                "@logicalname", Name ?? string.Empty, "@physicalname", PhysicalLocation ?? string.Empty);
        }

        public void Drop()
        {
            Parent.ConnectionContext.Ejecutar("exec sp_dropdevice @logicalname", false, "@logicalname", Name ?? string.Empty);
        }
    }

    public class BackupDeviceItem
    {
        public BackupDeviceItem(string name, DeviceType deviceType)
        {
            Name = name;
            DeviceType = deviceType;
        }

        public string Name { get; private set; }
        public DeviceType DeviceType { get; private set; }
    }

    public class BackupDeviceList : List<BackupDeviceItem>
    {
        public void AddDevice(string name, DeviceType deviceType)
        {
            Add(new BackupDeviceItem(name, deviceType));
        }

        /// <summary>The devices as T-SQL: [logical] or DISK = @devN.</summary>
        internal string ToSql(List<object> parametros)
        {
            List<string> partes = new List<string>();
            foreach (BackupDeviceItem d in this)
            {
                if (d.DeviceType == DeviceType.LogicalDevice)
                    partes.Add(Sql.QuoteName(d.Name));
                else
                {
                    // File, Tape and Url items all become DISK = here, whereas SMO writes TAPE =
                    // for tape devices and URL = for URL devices.
                    string p = "@dev" + partes.Count;
                    partes.Add("DISK = " + p);
                    parametros.Add(p);
                    parametros.Add(d.Name);
                }
            }
            if (partes.Count == 0) throw new InvalidOperationException("No backup device was given");
            return string.Join(", ", partes);
        }
    }

    public class Backup
    {
        public Backup()
        {
            Devices = new BackupDeviceList();
        }

        public BackupDeviceList Devices { get; private set; }
        public string Database { get; set; }

        /// <summary>A full backup of Database, appended to the devices' media.</summary>
        public void SqlBackup(Server srv)
        {
            List<object> parametros = new List<object>();
            string sql = "BACKUP DATABASE " + Sql.QuoteName(Database) + " TO " + Devices.ToSql(parametros);
            srv.ConnectionContext.Ejecutar(sql, false, parametros.ToArray());
        }
    }

    public class Restore
    {
        public Restore()
        {
            Devices = new BackupDeviceList();
            FileNumber = 1;
        }

        public BackupDeviceList Devices { get; private set; }
        public string Database { get; set; }
        public int FileNumber { get; set; }
        public bool ReplaceDatabase { get; set; }

        /// <summary>Restores set FileNumber of the devices into Database.</summary>
        public void SqlRestore(Server srv)
        {
            List<object> parametros = new List<object> { "@file", FileNumber };
            string sql = "RESTORE DATABASE " + Sql.QuoteName(Database) + " FROM " + Devices.ToSql(parametros) +
                " WITH FILE = @file" + (ReplaceDatabase ? ", REPLACE" : "");
            srv.ConnectionContext.Ejecutar(sql, false, parametros.ToArray());
        }
    }
}
