/*
 * Runs SQL Server database administration tasks: checking that a database exists, and creating,
 * dropping, detaching, attaching, backing up and restoring databases. Most methods open their own
 * connection to master, run one or a few commands in a fixed order, and close the connection in a
 * finally block. The plain ADO.NET methods report failure with a message box and a false result,
 * while the two SMO methods return a uRetorno with Correcto and Mensaje. Database names that go
 * inside DDL text pass through QuoteName, and values the server accepts as parameters are sent as
 * parameters. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace xCore.Clase
{
  public class uOperaciones_BDD
  {
    /// <summary>
    /// Wraps a name as a bracketed SQL Server identifier so it can be placed in DDL text, where a
    /// database name can't be a parameter. Each closing bracket is doubled, so "a]b" becomes
    /// "[a]]b]", and null gives "[]".
    /// </summary>
    private static string QuoteName(string name)
    {
      return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
    }
    /// <summary>
    /// Looks the name up in master's sysdatabases. A false result means either that there was no
    /// match or that a failure was already shown in a message box, so callers can't tell the two
    /// apart.
    /// </summary>
    public bool verificar_si_BDD_Existe_cnn(string bdd, string servidor, string login, string pass)
    {
      string cmdText = "SELECT Name FROM master.dbo.sysdatabases WHERE Name = @name";
      System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection("Server=" + servidor + "; database=master; integrated security=yes;User ID=" + login + ";Password=" + pass + ";");
      System.Data.SqlClient.SqlCommand selectCommand = new System.Data.SqlClient.SqlCommand(cmdText, sqlConnection);
      selectCommand.Parameters.AddWithValue("@name", bdd ?? string.Empty);
      try
      {
        sqlConnection.Open();
        System.Data.SqlClient.SqlDataReader sqlDataReader = selectCommand.ExecuteReader();
        // Any returned row counts as found; the reader's values are never read.
        if (sqlDataReader.HasRows)
        {
          return true;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error al verificar la base", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      finally
      {
        // The finally block also runs after a return inside try, so the connection is closed on
        // success, on failure and on the not-found path.
        if (sqlConnection.State == System.Data.ConnectionState.Open)
        {
          sqlConnection.Close();
        }
      }
      return false;
    }
    /// <summary>
    /// Creates an empty database with the server's defaults while connected to master. Returns true
    /// only when CREATE DATABASE ran without error.
    /// </summary>
    public bool crear_BDD_cnn(string bdd, string servidor, string login, string pass)
    {
      System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection("Server=" + servidor + "; database=master; integrated security=yes;User ID=" + login + ";Password=" + pass + ";");
      string cmdText = "CREATE DATABASE " + QuoteName(bdd);
      System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, sqlConnection);
      try
      {
        sqlConnection.Open();
        sqlCommand.ExecuteNonQuery();
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error al crear la base", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      finally
      {
        if (sqlConnection.State == System.Data.ConnectionState.Open)
        {
          sqlConnection.Close();
        }
      }
      return false;
    }
    /// <summary>
    /// Restores bdd from the backup file fichero over one connection to master, in this order:
    /// register a disk dump device for the file, run RESTORE, then set the database back to
    /// multi-user. Returns true only when both the restore and the ALTER succeed.
    /// </summary>
    public bool restaurar_BDD_de_Backup_cnn(string bdd, string fichero, string servidor, string login, string pass)
    {
      string cnnString = "Data Source = " + servidor + "; Initial Catalog=master ;Integrated Security = True;";
      System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(cnnString);
      try
      {
        sqlConnection.Open();
        // Keeps this session's context in master, because RESTORE fails while the target database
        // is in use, including by this session.
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("use master", sqlConnection);
        sqlCommand.ExecuteNonQuery();
        try
        {
          // Registers the file as a dump device whose logical name is the database name. This step
          // has its own catch, so a failure here, such as the device already existing, does not
          // stop the restore.
          sqlCommand = new System.Data.SqlClient.SqlCommand("exec sp_addumpdevice 'disk', @logicalname, @physicalname", sqlConnection);
          sqlCommand.Parameters.AddWithValue("@logicalname", bdd ?? string.Empty);
          sqlCommand.Parameters.AddWithValue("@physicalname", fichero ?? string.Empty);
          sqlCommand.ExecuteNonQuery();
        }
        catch (System.Data.SqlClient.SqlException sqlEx)
        {
          // Error 15026 gets an information-style message box and every other SqlException gets an
          // error box; in both cases control falls through to the restore.
          if (sqlEx.Number == 15026)
          {
            MessageBox.Show(sqlEx.Message, "Dipositivo externo de respaldo ya Existe...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
          else
          {
            MessageBox.Show(sqlEx.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }
        }
        // FILE=1 restores the first backup set in the file, and REPLACE lets it overwrite an
        // existing database with the same name. The path goes as a parameter and the name goes
        // through QuoteName.
        sqlCommand = new System.Data.SqlClient.SqlCommand("restore database " + QuoteName(bdd) + " from disk = @fichero WITH FILE=1, REPLACE;", sqlConnection);
        sqlCommand.Parameters.AddWithValue("@fichero", fichero ?? string.Empty);
        sqlCommand.ExecuteNonQuery();
        // Returns the database to multi-user mode in case it came back from the backup in
        // single-user mode. NO_WAIT makes the ALTER fail at once instead of waiting for locks.
        sqlCommand = new System.Data.SqlClient.SqlCommand("ALTER DATABASE " + QuoteName(bdd) + " SET MULTI_USER WITH NO_WAIT", sqlConnection);
        sqlCommand.ExecuteNonQuery();
        return true;
      }
      catch (Exception ex)
      {
        // Any failure in the open, the restore or the ALTER lands here and the method returns
        // false; by then the dump device may already be registered.
        MessageBox.Show(ex.Message, "Error al restaurar backup en la base", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      finally
      {
        if (sqlConnection.State == System.Data.ConnectionState.Open)
        {
          sqlConnection.Close();
        }
      }
      return false;
    }
    /// <summary>
    /// Writes a full backup of bdd to the file fichero over a connection to master that uses
    /// integrated security. WITH INIT overwrites any backup sets already in the file, and STATS=10
    /// makes the server report progress every ten percent.
    /// </summary>
    public bool command_backup_BDD_to_FILE_cnn(string bdd, string fichero, string servidor, string logink, string pass)
    {
      string cnnString = "Data Source = " + servidor + "; Initial Catalog=master ;Integrated Security = True;";
      System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(cnnString);
      try
      {
        sqlConnection.Open();
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("backup database " + QuoteName(bdd) + " to disk = @fichero with init,stats=10", sqlConnection);
        sqlCommand.Parameters.AddWithValue("@fichero", fichero ?? string.Empty);
        sqlCommand.ExecuteNonQuery();
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error al sacar backup en la base", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      finally
      {
        if (sqlConnection.State == System.Data.ConnectionState.Open)
        {
          sqlConnection.Close();
        }
      }
      return false;
    }
    /// <summary>
    /// Backs up bdd through SMO to the logical backup device backupDeviceName. With createDEVICE
    /// false the device must already exist, or the method returns at once with Correcto false. With
    /// createDEVICE true, any device of that name is dropped and recreated as a disk device at
    /// rutaFichero. Only the backup itself is inside the try, so errors from connecting or from
    /// looking up, dropping or creating the device reach the caller as exceptions.
    /// </summary>
    public uRetorno backup_BDD_to_FILE(string bdd, string rutaFichero, string backupDeviceName, string cadenaConexion, bool createDEVICE)
    {
      uRetorno uRetorno = new uRetorno();
      uRetorno.Correcto = true;
      System.Data.SqlClient.SqlConnection conexion = new System.Data.SqlClient.SqlConnection(cadenaConexion);
      Microsoft.SqlServer.Management.Common.ServerConnection connection = new Microsoft.SqlServer.Management.Common.ServerConnection(conexion);
      Microsoft.SqlServer.Management.Smo.Server server = new Microsoft.SqlServer.Management.Smo.Server(connection);
      Microsoft.SqlServer.Management.Smo.BackupDevice backupDevice;
      if (server.BackupDevices[backupDeviceName] == null && !createDEVICE)
      {
        uRetorno.Mensaje = "Error el Dispositivo de Backup no existe";
        uRetorno.Correcto = false;
        return uRetorno;
      }
      if (server.BackupDevices[backupDeviceName] != null && !createDEVICE)
      {
        backupDevice = server.BackupDevices[backupDeviceName];
      }
      if (createDEVICE)
      {
        if (server.BackupDevices[backupDeviceName] != null)
        {
          backupDevice = server.BackupDevices[backupDeviceName];
          // Dropping first ensures that afterwards a device of this name points at rutaFichero,
          // even if it pointed somewhere else before.
          backupDevice.Drop();
        }
        backupDevice = new Microsoft.SqlServer.Management.Smo.BackupDevice();
        backupDevice.Parent = server;
        backupDevice.Name = backupDeviceName;
        backupDevice.BackupDeviceType = Microsoft.SqlServer.Management.Smo.BackupDeviceType.Disk;
        backupDevice.PhysicalLocation = rutaFichero;
        backupDevice.Create();
      }
      Microsoft.SqlServer.Management.Smo.Backup backup = new Microsoft.SqlServer.Management.Smo.Backup();
      // The backup targets the device by its logical name, so the file written is whatever the
      // device points to; when createDEVICE is false, that is not necessarily rutaFichero.
      backup.Devices.AddDevice(backupDeviceName, Microsoft.SqlServer.Management.Smo.DeviceType.LogicalDevice);
      backup.Database = bdd;
      try
      {
        backup.SqlBackup(server);
        uRetorno.Mensaje = "Backup Bdd Ok";
        uRetorno.Correcto = true;
      }
      catch (Exception ex)
      {
        uRetorno.Mensaje = ex.Message;
        uRetorno.Mensaje = "Backup Bdd Error: " + ex.Message;
        uRetorno.Correcto = false;
      }
      return uRetorno;
    }
    /// <summary>
    /// Restores bdd through SMO from backup set number fileNumer in rutaFichero, replacing any
    /// existing database of that name. If a device named backupDeviceName exists it is dropped,
    /// then it is recreated as a disk device at rutaFichero, so it never keeps an old location.
    /// Every step is inside the try, so any failure comes back as Correcto false with the exception
    /// message.
    /// </summary>
    public uRetorno restore_File_Backup_to_BDD(string bdd, string rutaFichero, string backupDeviceName, string cadenaConexion, int fileNumer)
    {
      uRetorno uRetorno = new uRetorno(false);
      try
      {
        System.Data.SqlClient.SqlConnection conexion = new System.Data.SqlClient.SqlConnection(cadenaConexion);
        Microsoft.SqlServer.Management.Common.ServerConnection connection = new Microsoft.SqlServer.Management.Common.ServerConnection(conexion);
        Microsoft.SqlServer.Management.Smo.Server server = new Microsoft.SqlServer.Management.Smo.Server(connection);
        if (server.BackupDevices[backupDeviceName] != null)
        {
          server.BackupDevices[backupDeviceName].Drop();
        }
        Microsoft.SqlServer.Management.Smo.BackupDevice backupDevice = new Microsoft.SqlServer.Management.Smo.BackupDevice();
        backupDevice.Parent = server;
        backupDevice.Name = backupDeviceName;
        backupDevice.BackupDeviceType = Microsoft.SqlServer.Management.Smo.BackupDeviceType.Disk;
        backupDevice.PhysicalLocation = rutaFichero;
        backupDevice.Create();
        Microsoft.SqlServer.Management.Smo.Restore restore = new Microsoft.SqlServer.Management.Smo.Restore();
        restore.Devices.AddDevice(backupDeviceName, Microsoft.SqlServer.Management.Smo.DeviceType.LogicalDevice);
        restore.Database = bdd;
        // FileNumber picks which backup set in the file to restore, counting from 1; for example,
        // 2 selects the second backup appended to the file.
        restore.FileNumber = fileNumer;
        restore.ReplaceDatabase = true;
        restore.SqlRestore(server);
        uRetorno.Mensaje = "Restauracion Bdd Ok";
        uRetorno.Correcto = true;
      }
      catch (Exception ex)
      {
        uRetorno.Correcto = false;
        uRetorno.Mensaje = ex.Message;
      }
      return uRetorno;
    }
    public uRetorno killSQLConections(string BDD, string user)
    {
      uRetorno retorn = new uRetorno();
      List<int> list = new List<int>();
      using (System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(uConexion.cadena_conexion))
      {
        sqlConnection.Open();
        string cmdText = "SELECT spid, uid=rtrim(loginame), Program_name=rtrim(Program_name),  dbname=db_name(dbid), status=rtrim(status) FROM master.dbo.sysprocesses  Where db_name(dbid)=@BDD and Program_name='.Net SqlClient Data Provider'";
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, sqlConnection);
        sqlCommand.Parameters.AddWithValue("@BDD", BDD);
        System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
        while (sqlDataReader.Read())
        {
          list.Add(Convert.ToInt32(sqlDataReader["spid"]));
        }
        sqlConnection.Close();
      }
      return retorn;
    }
    /// <summary>
    /// Detaches bdd from the server by running sp_detach_db in master. A failure is shown in a
    /// message box and the method returns false.
    /// </summary>
    public bool detach_BDD_cnn(string bdd, string servidor, string login, string pass)
    {
      string cmdText = "exec sp_detach_db @dbname";
      System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection("Server=" + servidor + "; database=master; integrated security=yes;User ID=" + login + ";Password=" + pass + ";");
      System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, sqlConnection);
      sqlCommand.Parameters.AddWithValue("@dbname", bdd ?? string.Empty);
      try
      {
        sqlConnection.Open();
        sqlCommand.ExecuteNonQuery();
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error al restaurar backup en la base", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      finally
      {
        if (sqlConnection.State == System.Data.ConnectionState.Open)
        {
          sqlConnection.Close();
        }
      }
      return false;
    }
    /// <summary>
    /// Attaches the data file fichero as database bdd through uConexion.cadena_conexion. A failure
    /// is shown in a message box and gives false.
    /// </summary>
    public bool attach_BDD_cnn(string bdd, string fichero)
    {
      string cmdText = "exec sp_attach_db @dbname, @filename1";
      System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(uConexion.cadena_conexion);
      System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, sqlConnection);
      sqlCommand.Parameters.AddWithValue("@dbname", bdd ?? string.Empty);
      sqlCommand.Parameters.AddWithValue("@filename1", fichero ?? string.Empty);
      try
      {
        sqlConnection.Open();
        sqlCommand.ExecuteNonQuery();
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error al adjuntar la base", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      finally
      {
        if (sqlConnection.State == System.Data.ConnectionState.Open)
        {
          sqlConnection.Close();
        }
      }
      return false;
    }
    /// <summary>
    /// Drops bdd after first forcing it into single-user mode so that other sessions don't hold it
    /// open. If the DROP then fails, the database stays in single-user mode.
    /// </summary>
    public bool eliminar_BDD_cnn(string bdd, string servidor, string login, string pass)
    {
      string cnnString = "Data Source = " + servidor + "; Initial Catalog=master ;Integrated Security = True;";
      System.Data.SqlClient.SqlConnection sqlConnection = new System.Data.SqlClient.SqlConnection(cnnString);
      try
      {
        sqlConnection.Open();
        System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand("use master", sqlConnection);
        sqlCommand.ExecuteNonQuery();
        // ROLLBACK IMMEDIATE rolls back other sessions' open transactions and disconnects them at
        // once. DROP DATABASE needs this because it fails while the database is in use.
        sqlCommand = new System.Data.SqlClient.SqlCommand("ALTER DATABASE " + QuoteName(bdd) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE ", sqlConnection);
        sqlCommand.ExecuteNonQuery();
        sqlCommand = new System.Data.SqlClient.SqlCommand("drop database " + QuoteName(bdd), sqlConnection);
        sqlCommand.ExecuteNonQuery();
        return true;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error al eliminar BDD", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      finally
      {
        if (sqlConnection.State == System.Data.ConnectionState.Open)
        {
          sqlConnection.Close();
        }
      }
      return false;
    }
  }
}
