// Part of the SQL Server stand-in: the administration statements - system procedures (backup devices,
// detach and attach), BACKUP DATABASE and RESTORE DATABASE. A backup file holds backup sets one after
// another, each a copy of the database's SQLite file; a backup device is a name for such a file.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed partial class Motor
    {
        /// <summary>The values of "a, @b, N'c', @x = 1": literals and parameters.</summary>
        private static List<object> Argumentos(string texto, Dictionary<string, object> pars)
        {
            List<object> lista = new List<object>();
            foreach (Match m in Regex.Matches(texto, @"(?:@\w+\s*=\s*)?(?:N?'(?<s>(?:[^']|'')*)'|(?<p>@\w+)|(?<n>-?\d+(?:\.\d+)?)|(?<w>\w+))"))
            {
                if (m.Groups["s"].Success) lista.Add(m.Groups["s"].Value.Replace("''", "'"));
                else if (m.Groups["p"].Success) lista.Add(pars.TryGetValue(m.Groups["p"].Value, out object v) ? v : null);
                else if (m.Groups["n"].Success) lista.Add(long.TryParse(m.Groups["n"].Value, out long l) ? l : (object)double.Parse(m.Groups["n"].Value, Inv));
                else lista.Add(m.Groups["w"].Value);
            }
            return lista;
        }

        private static string Ruta(object f) => Convert.ToString(f ?? "").Replace('\\', '/');

        private long? Procedimiento(Sesion s, string proc, List<object> a, Respuesta r)
        {
            string Arg(int i) => i < a.Count ? Convert.ToString(a[i], Inv) : null;
            lock (cerrojo)
            {
                using SqliteConnection cn = Conectar(master);
                switch (proc.ToLowerInvariant())
                {
                    // The device type in the first argument is not checked; every device is stored
                    // as DISK, type 2, whatever was passed.
                    case "sp_addumpdevice":
                        if (Escalar(cn, "SELECT name FROM backup_devices WHERE name = @n", ("@n", Arg(1))) != null)
                            throw new ErrorSql(15026, "Logical device '" + Arg(1) + "' already exists.");
                        Lanzar(cn, "INSERT INTO backup_devices VALUES(@n, @f, 2, 'DISK')", ("@n", Arg(1)), ("@f", Ruta(Arg(2))));
                        r.Mensaje(false, 0, 0, "'Disk' device added.", Servidor);
                        return null;
                    case "sp_dropdevice":
                        if (Lanzar(cn, "DELETE FROM backup_devices WHERE name = @n", ("@n", Arg(0))) == 0)
                            throw new ErrorSql(15012, "The device '" + Arg(0) + "' does not exist. Use sys.backup_devices to show available devices.");
                        r.Mensaje(false, 0, 0, "Device dropped.", Servidor);
                        return null;
                    case "sp_detach_db":
                    {
                        string bdd = NombreBase(Arg(0)) ?? throw new ErrorSql(15010, "The database '" + Arg(0) + "' does not exist. Supply a valid database name. To see available databases, use sys.databases.");
                        if (Otras(s, bdd).Count > 0 || s.BaseDatos.Equals(bdd, StringComparison.OrdinalIgnoreCase))
                            throw new ErrorSql(3703, "Cannot detach the database '" + bdd + "' because it is currently in use.");
                        Descatalogar(bdd);
                        return null;
                    }
                    case "sp_attach_db":
                    {
                        if (NombreBase(Arg(0)) != null) throw new ErrorSql(1801, "Database '" + Arg(0) + "' already exists. Choose a different database name.");
                        string fichero = Ruta(Arg(1));
                        if (!File.Exists(fichero))
                            throw new ErrorSql(5120, "Unable to open the physical file \"" + fichero + "\". Operating system error 2: \"2(The system cannot find the file specified.)\".");
                        Catalogar(Arg(0), Path.GetFullPath(fichero));
                        return null;
                    }
                    default:
                        // Only these four procedures exist here; any other name, including system
                        // procedures that SQL Server has, fails with error 2812.
                        throw new ErrorSql(2812, "Could not find stored procedure '" + proc + "'.");
                }
            }
        }

        /// <summary>The file of "DISK = 'f' | @f" or of a backup device "[name]".</summary>
        private string Destino(Match m, Dictionary<string, object> pars)
        {
            if (m.Groups["disco"].Success)
            {
                string d = m.Groups["disco"].Value.Trim();
                return Ruta(d.StartsWith("@") ? (pars.TryGetValue(d, out object v) ? v : null) : Regex.Replace(d, @"^N?'(.*)'$", "$1"));
            }
            lock (cerrojo)
            {
                using SqliteConnection cn = Conectar(master);
                string dev = m.Groups["dev"].Value;
                return Escalar(cn, "SELECT physical_name FROM backup_devices WHERE name = @n", ("@n", dev)) as string
                    ?? throw new ErrorSql(3206, "No entry in sysdevices for backup device '" + dev + "'. Update sysdevices and rerun statement.");
            }
        }

        private const string Medio = @"(?:DISK\s*=\s*(?<disco>N?'[^']*'|@\w+)|(?:\[(?<dev>[^\]]+)\]|(?<dev>\w+)))";

        private static object Opcion(string opciones, string nombre, Dictionary<string, object> pars)
        {
            Match m = Regex.Match(opciones, @"\b" + nombre + @"\s*=\s*(?<v>@\w+|\d+)", Ri);
            if (!m.Success) return null;
            return m.Groups["v"].Value.StartsWith("@") ? pars.GetValueOrDefault(m.Groups["v"].Value) : long.Parse(m.Groups["v"].Value);
        }

        /// <summary>BACKUP DATABASE [db] TO DISK = f | [device] [WITH INIT, STATS = n]: a new set is appended unless INIT.</summary>
        private void Copia(Sesion s, string sql, Dictionary<string, object> pars, Respuesta r)
        {
            Match m = Regex.Match(sql, @"^BACKUP\s+DATABASE\s+" + Nombre + @"\s+TO\s+" + Medio + @"(?:\s+WITH\s+(?<op>.*))?$", Ri);
            if (!m.Success) throw new ErrorSql(102, "Incorrect syntax near 'BACKUP'.", 15);
            try
            {
                string bdd = NombreBase(m.Groups["n"].Value) ?? throw NoExiste(m.Groups["n"].Value);
                string fichero = Destino(m, pars);
                // Only INIT is read from the WITH list; STATS and the other options are ignored,
                // so no percentage progress messages are sent, unlike SQL Server.
                bool init = Regex.IsMatch(m.Groups["op"].Value, @"\bINIT\b", Ri);
                string tmp = Path.Combine(datos, Guid.NewGuid().ToString("N") + ".tmp");
                try
                {
                    using (SqliteConnection origen = Conectar(Fichero(bdd)))
                    using (SqliteConnection copia = Conectar(tmp))
                        origen.BackupDatabase(copia);
                    byte[] contenido = File.ReadAllBytes(tmp);
                    using (FileStream fs = new FileStream(fichero, init ? FileMode.Create : FileMode.Append))
                    using (BinaryWriter w = new BinaryWriter(fs))
                    {
                        w.Write(Encoding.ASCII.GetBytes("XBAK"));
                        w.Write(bdd);
                        w.Write((long)contenido.Length);
                        w.Write(contenido);
                    }
                    // The page count is worked out from the SQLite file size, one page per 8192
                    // bytes plus one, e.g. 20000 bytes gives 3.
                    r.Mensaje(false, 3014, 0, "BACKUP DATABASE successfully processed " + (contenido.Length / 8192 + 1) + " pages.", Servidor);
                }
                finally { File.Delete(tmp); }
            }
            catch (ErrorSql e) { e.Data["terminando"] = "BACKUP DATABASE is terminating abnormally."; throw; }
            catch (IOException e) { throw Terminando(3201, "Cannot open backup device '" + m.Groups["disco"].Value + "'. Operating system error: " + e.Message, "BACKUP"); }
            catch (UnauthorizedAccessException e) { throw Terminando(3201, "Cannot open backup device. Operating system error 5(Access is denied.): " + e.Message, "BACKUP"); }
        }

        private static ErrorSql Terminando(int numero, string mensaje, string orden)
        {
            ErrorSql e = new ErrorSql(numero, mensaje);
            e.Data["terminando"] = orden + " DATABASE is terminating abnormally.";
            return e;
        }

        /// <summary>The backup sets of a file, in order: database name and SQLite bytes.</summary>
        private static List<(string bdd, byte[] datos)> Conjuntos(string fichero)
        {
            var lista = new List<(string, byte[])>();
            using BinaryReader rd = new BinaryReader(File.OpenRead(fichero));
            while (rd.BaseStream.Position < rd.BaseStream.Length)
            {
                if (Encoding.ASCII.GetString(rd.ReadBytes(4)) != "XBAK") throw Terminando(3241, "The media family on device '" + fichero + "' is incorrectly formed. SQL Server cannot process this media family.", "RESTORE");
                string bdd = rd.ReadString();
                lista.Add((bdd, rd.ReadBytes((int)rd.ReadInt64())));
            }
            return lista;
        }

        /// <summary>RESTORE DATABASE [db] FROM DISK = f | [device] [WITH FILE = n, REPLACE]: the n-th set of the file replaces the database.</summary>
        private void Restaurar(Sesion s, string sql, Dictionary<string, object> pars, Respuesta r)
        {
            Match m = Regex.Match(sql, @"^RESTORE\s+DATABASE\s+" + Nombre + @"\s+FROM\s+" + Medio + @"(?:\s+WITH\s+(?<op>.*))?$", Ri);
            if (!m.Success) throw new ErrorSql(102, "Incorrect syntax near 'RESTORE'.", 15);
            try
            {
                string nombre = m.Groups["n"].Value;
                string fichero = Destino(m, pars);
                // Of the WITH options only FILE and REPLACE are read; MOVE and the rest are
                // ignored, and the data goes to the existing database's file or to name.mdf in the
                // data folder.
                int n = Convert.ToInt32(Opcion(m.Groups["op"].Value, "FILE", pars) ?? 1L);
                bool reemplazar = Regex.IsMatch(m.Groups["op"].Value, @"\bREPLACE\b", Ri);
                if (!File.Exists(fichero))
                    throw new ErrorSql(3201, "Cannot open backup device '" + fichero + "'. Operating system error 2(The system cannot find the file specified.).");
                var sets = Conjuntos(fichero);
                if (n < 1 || n > sets.Count) throw new ErrorSql(4038, "Cannot find file ID " + n + " on device '" + fichero + "'.");
                lock (cerrojo)
                {
                    string bdd = NombreBase(nombre);
                    if (bdd != null && !reemplazar && !bdd.Equals(sets[n - 1].bdd, StringComparison.OrdinalIgnoreCase))
                        throw new ErrorSql(3154, "The backup set holds a backup of a database other than the existing '" + bdd + "' database.");
                    if (bdd != null && (Otras(s, bdd).Count > 0 || s.BaseDatos.Equals(bdd, StringComparison.OrdinalIgnoreCase)))
                        throw new ErrorSql(3101, "Exclusive access could not be obtained because the database is in use.");
                    string destino = bdd != null ? Fichero(bdd) : Path.Combine(datos, nombre + ".mdf");
                    string tmp = Path.Combine(datos, Guid.NewGuid().ToString("N") + ".tmp");
                    try
                    {
                        File.WriteAllBytes(tmp, sets[n - 1].datos);
                        using (SqliteConnection origen = Conectar(tmp))
                        using (SqliteConnection dest = Conectar(destino))
                            origen.BackupDatabase(dest);
                    }
                    finally { File.Delete(tmp); }
                    if (bdd == null) Catalogar(nombre, destino);
                }
                r.Mensaje(false, 3014, 0, "RESTORE DATABASE successfully processed.", Servidor);
            }
            catch (ErrorSql e) { e.Data["terminando"] ??= "RESTORE DATABASE is terminating abnormally."; throw; }
        }
    }
}
