/*
 * Runs the SQL Server process from stubs/SqlServer for the "SqlServer" test collection and gives
 * it a connection string builder. The constructor picks a free loopback port, starts the process
 * with its own temporary data folder, and blocks until the process reports "listening". Only then
 * does it create miniERP, run Security.sql and set coreConfig and the connection string. Dispose
 * empties the SqlClient pools before killing the process, and then removes the data folder.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace xCore.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a free port with a fresh data folder, creates the
    /// database miniERP with the tables of src/Sql/Security.sql, and points uSistema.coreConfig and
    /// uConexion.cadena_conexion at it.
    /// </summary>
    public sealed class ServidorSql : IDisposable
    {
        public readonly string Servidor;
        /// <summary>
        /// The GUID suffix gives each fixture instance its own data folder, so a run never reuses
        /// files from another run.
        /// </summary>
        public readonly string Datos = Path.Combine(Path.GetTempPath(), "xcore-sql-" + Guid.NewGuid().ToString("N"));
        private readonly Process proceso;

        public ServidorSql()
        {
            // The variable is set only when absent, so a value from the surrounding environment
            // wins. The child process inherits it.
            if (Environment.GetEnvironmentVariable("NTLM_USER_FILE") == null)
                Environment.SetEnvironmentVariable("NTLM_USER_FILE", Path.Combine(Raiz(), "stubs", "SqlServer", "ntlm_user_file"));
            // Port 0 makes the OS pick a free port. The listener is stopped straight away so the
            // server process can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            // Takes the build configuration from the parent of the test output folder, for example
            // Debug from bin/Debug/net10.0, so the matching server build is used.
            string config = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
            string dll = Path.Combine(Raiz(), "stubs", "SqlServer", "bin", config, "net10.0", "SqlServer.dll");
            proceso = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + puerto + " \"" + Datos + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            // Stderr is read asynchronously and echoed, so the process cannot block on a full
            // error pipe.
            proceso.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.WriteLine("[sql] " + e.Data); };
            proceso.BeginErrorReadLine();
            // This blocks until the first stdout line. The server must print "listening" before
            // any connection is attempted.
            string linea = proceso.StandardOutput.ReadLine();
            if (linea == null || !linea.StartsWith("listening")) throw new InvalidOperationException("The SQL Server stand-in did not start: " + linea);
            Servidor = "127.0.0.1," + puerto;

            // coreConfig is set before the scripts run, because InicializarUCore later falls back
            // to it.
            uSistema.coreConfig = new uCoreConfig { Servidor = Servidor, BaseDATOS = "miniERP", Login = "sa", Pass = "sa", RutaSistema = Datos };
            // The database has to exist before Security.sql can run inside it.
            Ejecutar("master", "CREATE DATABASE miniERP");
            Ejecutar("miniERP", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sql", "Security.sql")));
            uConexion.cadena_conexion = Cadena("miniERP");
        }

        public string Cadena(string bdd) => uConexion.definir_cadena_conexion_SQL(Servidor, bdd, "sa", "sa");

        public void Ejecutar(string bdd, string sql)
        {
            using (SqlConnection cn = new SqlConnection(Cadena(bdd)))
            {
                cn.Open();
                new SqlCommand(sql, cn).ExecuteNonQuery();
            }
        }

        private static string Raiz()
        {
            DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "Security.sln"))) d = d.Parent;
            return d.FullName;
        }

        public void Dispose()
        {
            // Clearing the pools drops idle connections before the process is killed.
            SqlConnection.ClearAllPools();
            // Kill throws InvalidOperationException if the process has already exited; that case
            // is ignored.
            try { proceso.Kill(); proceso.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(Datos, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Binds the name "SqlServer" to one ServidorSql instance that every class in the collection
    /// shares.
    /// </summary>
    [CollectionDefinition("SqlServer")]
    public class ColeccionSql : ICollectionFixture<ServidorSql> { }
}
