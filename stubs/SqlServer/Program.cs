// Stand-in for SQL Server: a small server that speaks TDS 7.4 on 127.0.0.1 to System.Data.SqlClient
// and hands the work on to SQLite (Microsoft.Data.Sqlite), one file a database in a data folder.
// Usage: dotnet SqlServer.dll <port> <data folder>
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int puerto))
            {
                Console.Error.WriteLine("usage: SqlServer <port> <data folder>");
                return 2;
            }
            Motor motor = new Motor(Path.GetFullPath(args[1]));
            TcpListener listener = new TcpListener(IPAddress.Loopback, puerto);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            int spid = 50;
            while (true)
            {
                TcpClient cliente = listener.AcceptTcpClient();
                Sesion sesion = new Sesion(cliente, motor, Interlocked.Increment(ref spid));
                new Thread(sesion.Atender) { IsBackground = true }.Start();
            }
        }
    }
}
