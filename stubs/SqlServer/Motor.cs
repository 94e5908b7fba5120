// Part of the SQL Server stand-in: runs T-SQL on SQLite. Each database is a SQLite file (<name>.mdf) in
// the data folder; master.mdf holds the catalog (sysdatabases) and the backup devices, and is attached
// as schema "master" to every session. Text compares as SQL Server's default collation does: case and
// trailing spaces are ignored. Errors carry SQL Server's numbers.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class ErrorSql : Exception
    {
        public readonly int Numero;
        public readonly byte Clase;
        public ErrorSql(int numero, string mensaje, byte clase = 16) : base(mensaje) { Numero = numero; Clase = clase; }
    }

    public sealed partial class Motor
    {
        public readonly string Servidor = "SQLSTANDIN";
        private readonly string datos;
        private readonly string master;
        private readonly ConcurrentDictionary<int, Sesion> sesiones = new ConcurrentDictionary<int, Sesion>();
        private readonly object cerrojo = new object();
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public Motor(string datos_)
        {
            datos = datos_;
            Directory.CreateDirectory(datos);
            master = Path.Combine(datos, "master.mdf");
            using SqliteConnection cn = Conectar(master);
            Lanzar(cn, "CREATE TABLE IF NOT EXISTS sysdatabases(name nvarchar(128) COLLATE SQLSRV PRIMARY KEY, dbid int, filename nvarchar(260));" +
                       "CREATE TABLE IF NOT EXISTS backup_devices(name nvarchar(128) COLLATE SQLSRV PRIMARY KEY, physical_name nvarchar(260), type int, type_desc nvarchar(60));" +
                       "INSERT OR IGNORE INTO sysdatabases VALUES('master', 1, @f);", ("@f", master));
        }

        // ---------------------------------------------------------------- connections and catalog

        private SqliteConnection Conectar(string fichero)
        {
            SqliteConnection cn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = fichero, Pooling = false, DefaultTimeout = 30 }.ToString());
            cn.CreateCollation("SQLSRV", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
            cn.Open();
            return cn;
        }

        private static int Lanzar(SqliteConnection cn, string sql, params (string, object)[] pars)
        {
            using SqliteCommand cmd = cn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (n, v) in pars) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
            return cmd.ExecuteNonQuery();
        }

        private static object Escalar(SqliteConnection cn, string sql, params (string, object)[] pars)
        {
            using SqliteCommand cmd = cn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var (n, v) in pars) cmd.Parameters.AddWithValue(n, v ?? DBNull.Value);
            return cmd.ExecuteScalar();
        }

        /// <summary>One value from master's catalog.</summary>
        private object Catalogo(string sql, string nombre, object valor)
        {
            lock (cerrojo)
            {
                using SqliteConnection cn = Conectar(master);
                return Escalar(cn, sql, (nombre, valor));
            }
        }

        /// <summary>The catalog's spelling of a database name, or null when there is none.</summary>
        public string NombreBase(string nombre) => Catalogo("SELECT name FROM sysdatabases WHERE name = @n", "@n", nombre) as string;

        private string Fichero(string nombre) => Catalogo("SELECT filename FROM sysdatabases WHERE name = @n", "@n", nombre) as string;

        private string NombrePorId(long id) => Catalogo("SELECT name FROM sysdatabases WHERE dbid = @i", "@i", id) as string;

        private long IdBase(string nombre) => Convert.ToInt64(Catalogo("SELECT dbid FROM sysdatabases WHERE name = @n", "@n", nombre) ?? 0L);

        /// <summary>The session's connection: the database as main, master attached, and the T-SQL functions it needs.</summary>
        public SqliteConnection Abrir(string nombre)
        {
            SqliteConnection cn = Conectar(Fichero(nombre));
            Lanzar(cn, "ATTACH DATABASE @m AS master", ("@m", master));
            // getdate() gives text here, not SQL Server's datetime; a result column is typed
            // datetime only when its whole expression is getdate().
            cn.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv));
            cn.CreateFunction<string, object, object>("sqlsrv_convert", Convertir);
            cn.CreateFunction<long, string>("db_name", id => NombrePorId(id));
            cn.CreateFunction<object, long>("isnumeric", v => v is long || v is double ||
                double.TryParse(Convert.ToString(v, Inv), NumberStyles.Any, Inv, out _) ? 1 : 0);
            return cn;
        }

        public void Entrar(Sesion s) => sesiones[s.Spid] = s;
        public void Salir(Sesion s) => sesiones.TryRemove(s.Spid, out _);

        private List<Sesion> Otras(Sesion s, string bdd) =>
            sesiones.Values.Where(x => x != s && string.Equals(x.BaseDatos, bdd, StringComparison.OrdinalIgnoreCase)).ToList();

        // ---------------------------------------------------------------- batches

        /// <summary>Runs every statement of a batch, writing its tokens; false when one failed (the rest are not run).</summary>
        public bool Ejecutar(Sesion s, string sql, Dictionary<string, object> pars, Respuesta r, bool enProc)
        {
            List<string> sentencias = Partir(sql);
            byte token = enProc ? (byte)0xFF : (byte)0xFD;
            if (sentencias.Count == 0) { if (!enProc) r.Done(token, 0, 0); return true; }
            for (int i = 0; i < sentencias.Count; i++)
            {
                ushort mas = enProc || i < sentencias.Count - 1 ? Respuesta.DoneMas : (ushort)0;
                try
                {
                    long? filas = Sentencia(s, sentencias[i], pars, r);
                    r.Done(token, (ushort)(mas | (filas.HasValue ? Respuesta.DoneCuenta : 0)), filas ?? 0, Orden(sentencias[i]));
                }
                catch (Exception ex)
                {
                    ErrorSql e = Traducir(ex);
                    // The failing statement is also written to standard error, which SQL Server
                    // does not do.
                    Console.Error.WriteLine("error " + e.Numero + " in: " + sentencias[i]);
                    r.Mensaje(true, e.Numero, e.Clase, e.Message, Servidor);
                    if (e.Data["terminando"] is string fin) r.Mensaje(true, 3013, 16, fin, Servidor);
                    r.Done(token, (ushort)(Respuesta.DoneError | (enProc ? Respuesta.DoneMas : 0)), 0);
                    // The batch stops at the first error of any kind, while SQL Server goes on
                    // after statement-level errors such as a key violation.
                    return false;
                }
            }
            return true;
        }

        private static int Orden(string sql)
        {
            switch (Regex.Match(sql, @"^\w+").Value.ToUpperInvariant())
            {
                case "SELECT": return 0xC1;
                case "INSERT": return 0xC3;
                case "DELETE": return 0xC4;
                case "UPDATE": return 0xC5;
                default: return 0;
            }
        }

        /// <summary>The statements of a batch: split at ';' and at GO lines, outside quotes and brackets.</summary>
        private static List<string> Partir(string sql)
        {
            List<string> lista = new List<string>();
            StringBuilder sb = new StringBuilder();
            char cierre = '\0';
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (cierre != '\0') { sb.Append(c); if (c == cierre) cierre = '\0'; continue; }
                if (c == '\'') cierre = '\'';
                else if (c == '[') cierre = ']';
                else if (c == '"') cierre = '"';
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-') { while (i < sql.Length && sql[i] != '\n') i++; sb.Append('\n'); continue; }
                if (c == ';') { lista.Add(sb.ToString()); sb.Clear(); continue; }
                sb.Append(c);
            }
            lista.Add(sb.ToString());
            // T-SQL needs no ';' between statements: SqlClient ends a KeyInfo query with " SET NO_BROWSETABLE OFF".
            return lista.SelectMany(x => Regex.Split(x, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                        .SelectMany(x => Regex.Split(x, @"(?<=\S\s+)(?=SET\s+(?:\w+\s+(?:ON|OFF)|TEXTSIZE\s)\b)", RegexOptions.IgnoreCase))
                        .Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }

        private static readonly RegexOptions Ri = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string Nombre = @"(?:\[(?<n>[^\]]+)\]|(?<n>[\w$#@]+))";

        /// <summary>Runs one statement; the row count for DONE, or null where SQL Server sends none.</summary>
        private long? Sentencia(Sesion s, string sql, Dictionary<string, object> pars, Respuesta r)
        {
            Match m;
            // Every SET statement is accepted and has no effect, whereas in SQL Server options
            // such as NOCOUNT change what later statements send.
            if (Regex.IsMatch(sql, @"^SET\s", Ri)) return null;
            if ((m = Regex.Match(sql, @"^USE\s+" + Nombre + @"$", Ri)).Success) { Usar(s, m.Groups["n"].Value, r); return null; }
            // Only a bare name is accepted; CREATE DATABASE with ON, LOG ON, COLLATE or other
            // clauses misses this match and goes to SQLite as a query.
            if ((m = Regex.Match(sql, @"^CREATE\s+DATABASE\s+" + Nombre + @"$", Ri)).Success) { CrearBase(m.Groups["n"].Value); return null; }
            if ((m = Regex.Match(sql, @"^DROP\s+DATABASE\s+" + Nombre + @"$", Ri)).Success) { BorrarBase(s, m.Groups["n"].Value); return null; }
            // The access mode is not stored, so SINGLE_USER does not keep new sessions out as it
            // does in SQL Server; only ROLLBACK IMMEDIATE acts, closing the other sessions on the
            // database.
            if ((m = Regex.Match(sql, @"^ALTER\s+DATABASE\s+" + Nombre + @"\s+SET\s+(?<modo>SINGLE_USER|MULTI_USER|RESTRICTED_USER)\b(?<resto>.*)$", Ri)).Success)
            {
                string bdd = NombreBase(m.Groups["n"].Value) ?? throw new ErrorSql(5011, "User does not have permission to alter database '" + m.Groups["n"].Value +
                    "', the database does not exist, or the database is not in a state that allows access checks.", 14);
                if (m.Groups["modo"].Value.ToUpperInvariant() == "SINGLE_USER" && Regex.IsMatch(m.Groups["resto"].Value, @"ROLLBACK\s+IMMEDIATE", Ri))
                    foreach (Sesion o in Otras(s, bdd)) o.Cerrar();
                return null;
            }
            if ((m = Regex.Match(sql, @"^EXEC(?:UTE)?\s+(?:\w+\.)*(?<p>\w+)\s*(?<args>.*)$", Ri)).Success)
                return Procedimiento(s, m.Groups["p"].Value, Argumentos(m.Groups["args"].Value, pars), r);
            if (Regex.IsMatch(sql, @"^BACKUP\s", Ri)) { Copia(s, sql, pars, r); return null; }
            if (Regex.IsMatch(sql, @"^RESTORE\s", Ri)) { Restaurar(s, sql, pars, r); return null; }
            return Consulta(s, sql, pars, r);
        }

        private static ErrorSql NoExiste(string bdd) =>
            new ErrorSql(911, "Database '" + bdd + "' does not exist. Make sure that the name is entered correctly.");

        private void Usar(Sesion s, string nombre, Respuesta r)
        {
            string bdd = NombreBase(nombre) ?? throw NoExiste(nombre);
            SqliteConnection nueva = Abrir(bdd);
            s.Conexion?.Dispose();
            s.Conexion = nueva;
            string vieja = s.BaseDatos;
            s.BaseDatos = bdd;
            r.EnvChange(1, bdd, vieja);
            r.Mensaje(false, 5701, 0, "Changed database context to '" + bdd + "'.", Servidor);
        }

        private void CrearBase(string nombre)
        {
            lock (cerrojo)
            {
                if (NombreBase(nombre) != null) throw new ErrorSql(1801, "Database '" + nombre + "' already exists. Choose a different database name.");
                string fichero = Path.Combine(datos, nombre + ".mdf");
                if (File.Exists(fichero)) File.Delete(fichero);
                using (SqliteConnection nueva = Conectar(fichero)) Lanzar(nueva, "PRAGMA user_version = 1");
                Catalogar(nombre, fichero);
            }
        }

        private void Catalogar(string nombre, string fichero)
        {
            using SqliteConnection cn = Conectar(master);
            Lanzar(cn, "INSERT INTO sysdatabases VALUES(@n, (SELECT max(dbid) + 1 FROM sysdatabases), @f)", ("@n", nombre), ("@f", fichero));
        }

        private void Descatalogar(string nombre)
        {
            using SqliteConnection cn = Conectar(master);
            Lanzar(cn, "DELETE FROM sysdatabases WHERE name = @n", ("@n", nombre));
        }

        private void BorrarBase(Sesion s, string nombre)
        {
            lock (cerrojo)
            {
                string bdd = NombreBase(nombre);
                if (bdd == null || bdd.Equals("master", StringComparison.OrdinalIgnoreCase))
                    throw new ErrorSql(3701, "Cannot drop the database '" + nombre + "', because it does not exist or you do not have permission.");
                if (Otras(s, bdd).Count > 0 || s.BaseDatos.Equals(bdd, StringComparison.OrdinalIgnoreCase))
                    throw new ErrorSql(3702, "Cannot drop database \"" + bdd + "\" because it is currently in use.");
                string fichero = Fichero(bdd);
                Descatalogar(bdd);
                File.Delete(fichero);
            }
        }

        // ---------------------------------------------------------------- queries on SQLite

        private long? Consulta(Sesion s, string sql, Dictionary<string, object> pars, Respuesta r)
        {
            string t = TraducirSql(s, sql);
            using SqliteCommand cmd = s.Conexion.CreateCommand();
            cmd.CommandText = t;
            foreach (var p in pars)
                if (Regex.IsMatch(t, Regex.Escape(p.Key) + @"\b", RegexOptions.IgnoreCase)) cmd.Parameters.AddWithValue(p.Key, ValorSqlite(p.Value));

            List<object[]> filas = new List<object[]>();
            List<Columna> cols = null;
            try
            {
                using SqliteDataReader rd = cmd.ExecuteReader();
                if (rd.FieldCount == 0) return rd.RecordsAffected >= 0 ? rd.RecordsAffected : null;
                cols = Columnas(rd);
                while (rd.Read())
                {
                    object[] v = new object[rd.FieldCount];
                    rd.GetValues(v);
                    filas.Add(v);
                }
            }
            catch (SqliteException) when (cols == null && EsConsulta(t))
            {
                cols = Esquema(s, t, cmd);
                if (cols != null) r.Columnas(cols);
                throw;
            }
            Tipar(cols, filas);
            r.Columnas(cols);
            foreach (object[] f in filas) r.Fila(cols, f.Select((v, i) => Valor(cols[i], v)).ToArray());
            return filas.Count;
        }

        private static bool EsConsulta(string sql) => Regex.IsMatch(sql, @"^\s*SELECT\b", Ri);

        /// <summary>The columns of a query that failed while it ran, as SQL Server sends them before the error.</summary>
        private static List<Columna> Esquema(Sesion s, string sql, SqliteCommand original)
        {
            try
            {
                using SqliteCommand cmd = s.Conexion.CreateCommand();
                cmd.CommandText = "SELECT * FROM (" + sql + ") LIMIT 0";
                foreach (SqliteParameter p in original.Parameters) cmd.Parameters.AddWithValue(p.ParameterName, p.Value);
                using SqliteDataReader rd = cmd.ExecuteReader(System.Data.CommandBehavior.SchemaOnly);
                List<Columna> cols = Columnas(rd);
                Tipar(cols, new List<object[]>());
                return cols;
            }
            catch (SqliteException) { return null; }
        }

        private static List<Columna> Columnas(SqliteDataReader rd)
        {
            List<Columna> cols = new List<Columna>();
            var esquema = rd.GetSchemaTable();
            for (int i = 0; i < rd.FieldCount; i++)
            {
                var fila = esquema.Rows[i];
                string decl = fila["DataTypeName"] as string;
                bool base_ = fila["BaseColumnName"] is string bc && bc.Length > 0;
                string nombre = rd.GetName(i);
                Columna c = new Columna { Nombre = nombre, Origen = base_ ? decl : null, Expresion = base_ ? null : nombre };
                if (!base_ && !Regex.IsMatch(nombre, @"^[\w$#@]+$")) c.Nombre = "";
                cols.Add(c);
            }
            return cols;
        }

        /// <summary>The TDS type of each column: from its declared type, else from its expression, else from its values.</summary>
        private static void Tipar(List<Columna> cols, List<object[]> filas)
        {
            for (int i = 0; i < cols.Count; i++)
            {
                Columna c = cols[i];
                string tipo = (c.Origen ?? "").ToLowerInvariant();
                Match conv = Regex.Match(c.Expresion ?? "", @"^sqlsrv_convert\('(?<t>[^']+)'", RegexOptions.IgnoreCase);
                if (tipo.Length == 0 && conv.Success) tipo = conv.Groups["t"].Value.ToLowerInvariant();
                if (tipo.Length == 0 && Regex.IsMatch(c.Expresion ?? "", @"^getdate\(\)$", RegexOptions.IgnoreCase)) tipo = "datetime";
                if (tipo.Length == 0)
                {
                    object v = filas.Select(f => f[i]).FirstOrDefault(x => x != null && x is not DBNull);
                    // A column with no declared type takes its type from its first non-null value,
                    // and an empty or all-null result becomes nvarchar, so the reported type can
                    // change with the data, unlike SQL Server.
                    tipo = v is long l ? (l >= int.MinValue && l <= int.MaxValue ? "int" : "bigint") : v is double ? "float" : "nvarchar";
                }
                if (tipo.StartsWith("bigint")) { c.Tipo = TipoTds.IntN; c.Largo = 8; }
                else if (Regex.IsMatch(tipo, @"^(int|integer|smallint|tinyint)\b")) { c.Tipo = TipoTds.IntN; c.Largo = 4; }
                else if (tipo.StartsWith("bit")) { c.Tipo = TipoTds.BitN; c.Largo = 1; }
                else if (Regex.IsMatch(tipo, @"^(float|real|double)")) { c.Tipo = TipoTds.FltN; c.Largo = 8; }
                else if (tipo.StartsWith("date") || tipo.StartsWith("smalldatetime")) { c.Tipo = TipoTds.DateTimN; c.Largo = 8; }
                else if (Regex.IsMatch(tipo, @"^(decimal|numeric|money)"))
                {
                    c.Tipo = TipoTds.DecimalN;
                    Match e = Regex.Match(tipo, @"\(\s*\d+\s*,\s*(\d+)\s*\)");
                    c.Escala = e.Success ? int.Parse(e.Groups[1].Value) : tipo.StartsWith("money") ? 4 : 0;
                }
                else c.Tipo = TipoTds.NVarChar;
            }
        }

        private static object Valor(Columna c, object v)
        {
            if (v == null || v is DBNull) return null;
            switch (c.Tipo)
            {
                case TipoTds.DateTimN: return v is string s ? DateTime.Parse(s, Inv) : Convert.ToDateTime(v, Inv);
                case TipoTds.BitN: return v is string b ? b == "1" || b.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(v, Inv) != 0;
                case TipoTds.DecimalN: return Convert.ToDecimal(v, Inv);
                default: return v;
            }
        }

        private static object ValorSqlite(object v)
        {
            switch (v)
            {
                case null: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
                case decimal m: return (double)m;
                case Guid g: return g.ToString();
                default: return v;
            }
        }

        /// <summary>T-SQL into SQLite: TOP, CONVERT, N'' literals, owner prefixes, the system tables, and CREATE TABLE's text columns.</summary>
        private string TraducirSql(Sesion s, string sql)
        {
            if (Regex.IsMatch(sql, @"master\s*\.\s*(dbo)?\s*\.\s*sysprocesses", Ri))
            {
                Procesos(s);
                sql = Regex.Replace(sql, @"master\s*\.\s*(dbo)?\s*\.\s*sysprocesses", "temp.sysprocesses", Ri);
            }
            sql = Regex.Replace(sql, @"\bsys\s*\.\s*backup_devices\b", "master.backup_devices", Ri);
            sql = Regex.Replace(sql, @"\bsys\s*\.\s*databases\b", "master.sysdatabases", Ri);
            sql = Regex.Replace(sql, @"\bmaster\s*\.\s*(dbo)?\s*\.", "master.", Ri);
            sql = Regex.Replace(sql, @"(?<![\w.])(\[dbo\]|dbo)\s*\.", "", Ri);
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
            sql = Regex.Replace(sql, @"\bconvert\s*\(\s*(?<t>\w+(\s*\(\s*[\d\s,]+\))?)\s*,", m => "sqlsrv_convert('" + m.Groups["t"].Value + "',", Ri);
            sql = Alias(sql);
            Match top = Regex.Match(sql, @"^\s*SELECT\s+(?<d>DISTINCT\s+)?TOP\s*(\(\s*)?(?<n>\d+)(\s*\))?\s+", Ri);
            if (top.Success) sql = "SELECT " + top.Groups["d"].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups["n"].Value;
            if (Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE\b", Ri))
            {
                sql = Regex.Replace(sql, @"\b(?<t>n?(var)?char|n?text)\b(\s*\(\s*(?<l>\d+|max)\s*\))?",
                    m => m.Groups["t"].Value + (m.Groups["l"].Success && m.Groups["l"].Value.ToLowerInvariant() != "max" ? "(" + m.Groups["l"].Value + ")" : "") + " COLLATE SQLSRV", Ri);
                sql = Regex.Replace(sql, @"\b(NON)?CLUSTERED\b", "", Ri);
            }
            return sql;
        }

        /// <summary>T-SQL's "alias = expression" items of a SELECT list as "expression AS alias".</summary>
        private static string Alias(string sql)
        {
            Match m = Regex.Match(sql, @"^\s*SELECT\s+(?<lista>.*?)\s+FROM\b", Ri);
            if (!m.Success) return sql;
            List<string> items = new List<string>();
            int nivel = 0, ini = 0;
            string lista = m.Groups["lista"].Value;
            for (int i = 0; i <= lista.Length; i++)
            {
                if (i == lista.Length || (lista[i] == ',' && nivel == 0)) { items.Add(lista.Substring(ini, i - ini)); ini = i + 1; continue; }
                if (lista[i] == '(') nivel++;
                else if (lista[i] == ')') nivel--;
            }
            string nueva = string.Join(",", items.Select(x => Regex.Replace(x, @"^\s*(?<a>\w+)\s*=\s*(?<e>.+)$", " ${e} AS ${a}", Ri)));
            return sql.Substring(0, m.Groups["lista"].Index) + nueva + sql.Substring(m.Groups["lista"].Index + m.Groups["lista"].Length);
        }

        private void Procesos(Sesion s)
        {
            // This sysprocesses has only these five columns; a query naming any other SQL Server
            // column fails as an invalid column.
            Lanzar(s.Conexion, "CREATE TEMP TABLE IF NOT EXISTS sysprocesses(spid int, loginame nchar(128) COLLATE SQLSRV, program_name nchar(128) COLLATE SQLSRV, dbid int, status nchar(30) COLLATE SQLSRV); DELETE FROM temp.sysprocesses;");
            foreach (Sesion o in sesiones.Values)
                Lanzar(s.Conexion, "INSERT INTO temp.sysprocesses VALUES(@s, @l, @p, @d, @e)",
                    ("@s", o.Spid), ("@l", o.Login), ("@p", o.Programa), ("@d", IdBase(o.BaseDatos)), ("@e", o == s ? "runnable" : "sleeping"));
        }

        /// <summary>CONVERT(type, value) by SQL Server's rules: text that is not of the type is an error, not a value.</summary>
        private static object Convertir(string tipo, object v)
        {
            if (v == null || v is DBNull) return null;
            string t = tipo.ToLowerInvariant();
            string texto = Convert.ToString(v, Inv).Trim();
            if (Regex.IsMatch(t, @"^(decimal|numeric|money|smallmoney|float|real)"))
            {
                if (v is long || v is double) return Convert.ToDouble(v, Inv);
                if (double.TryParse(texto, NumberStyles.Float, Inv, out double d)) return d;
                throw Fallo(8114, "Error converting data type varchar to " + (t.StartsWith("float") || t.StartsWith("real") ? "float" : "numeric") + ".");
            }
            if (Regex.IsMatch(t, @"^(int|bigint|smallint|tinyint|bit)"))
            {
                if (v is long) return v;
                if (long.TryParse(texto, NumberStyles.Integer, Inv, out long l)) return l;
                throw Fallo(245, "Conversion failed when converting the varchar value '" + texto + "' to data type " + Regex.Match(t, @"^\w+").Value + ".");
            }
            if (t.StartsWith("date") || t.StartsWith("smalldatetime"))
            {
                if (DateTime.TryParse(texto, Inv, DateTimeStyles.None, out DateTime f)) return f.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);
                throw Fallo(241, "Conversion failed when converting date and/or time from character string.");
            }
            return v is double dd ? dd.ToString(Inv) : texto;
        }

        /// <summary>An error inside a SQLite function: SQLite keeps only the text, so the number goes in front of it.</summary>
        private static Exception Fallo(int numero, string mensaje) => new InvalidOperationException(numero + "|" + mensaje);

        /// <summary>A SQLite or .NET failure as the SQL Server error it stands for.</summary>
        private static ErrorSql Traducir(Exception ex)
        {
            if (ex is ErrorSql e) return e;
            if (ex.InnerException is ErrorSql ie) return ie;
            string m = ex.Message;
            Match x;
            if ((x = Regex.Match(m, @"no such table: (?:\w+\.)?([\w#]+)")).Success) return new ErrorSql(208, "Invalid object name '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"no such column: ([\w.]+)")).Success) return new ErrorSql(207, "Invalid column name '" + x.Groups[1].Value + "'.");
            if ((x = Regex.Match(m, @"table ""?([\w#]+)""? already exists")).Success) return new ErrorSql(2714, "There is already an object named '" + x.Groups[1].Value + "' in the database.");
            // Every UNIQUE failure is reported as a primary key violation, error 2627, even where
            // SQL Server would report a unique index with error 2601.
            if ((x = Regex.Match(m, @"UNIQUE constraint failed: (\w+)\.")).Success)
                return new ErrorSql(2627, "Violation of PRIMARY KEY constraint 'PK_" + x.Groups[1].Value + "'. Cannot insert duplicate key in object 'dbo." + x.Groups[1].Value + "'.", 14);
            if ((x = Regex.Match(m, @"NOT NULL constraint failed: (\w+)\.(\w+)")).Success)
                return new ErrorSql(515, "Cannot insert the value NULL into column '" + x.Groups[2].Value + "', table '" + x.Groups[1].Value + "'; column does not allow nulls. INSERT fails.");
            if ((x = Regex.Match(m, @"near ""([^""]*)"": syntax error")).Success) return new ErrorSql(102, "Incorrect syntax near '" + x.Groups[1].Value + "'.", 15);
            if ((x = Regex.Match(m, @"'(\d+)\|(.*)'\.?$")).Success) return new ErrorSql(int.Parse(x.Groups[1].Value), x.Groups[2].Value);
            // Failures not matched above keep SQLite's own message under number 50000.
            return new ErrorSql(50000, m);
        }
    }
}
