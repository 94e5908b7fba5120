// Part of the SQL Server stand-in: one client connection, from PRELOGIN and LOGIN7 (SQL login or an
// SSPI token, accepted) to SQL batches and RPC calls, whose statements Motor runs.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class Sesion
    {
        private readonly TcpClient cliente;
        private readonly Motor motor;
        private CanalTds canal;
        public readonly int Spid;
        public string BaseDatos = "master";
        public string Login = "";
        public string Programa = "";
        public SqliteConnection Conexion;

        public Sesion(TcpClient cliente_, Motor motor_, int spid_)
        {
            cliente = cliente_;
            motor = motor_;
            Spid = spid_;
        }

        /// <summary>Ends the session from another one (ROLLBACK IMMEDIATE).</summary>
        public void Cerrar() => cliente.Close();

        public void Atender()
        {
            try
            {
                canal = new CanalTds(cliente.GetStream());
                while (true)
                {
                    var msg = canal.Leer();
                    if (msg == null) break;
                    (byte tipo, byte[] datos) = msg.Value;
                    switch (tipo)
                    {
                        case 0x12: canal.Escribir(0x04, PreLogin()); break;
                        case 0x10: if (!Login7(datos)) return; break;
                        case 0x01: canal.Escribir(0x04, Lote(datos)); break;
                        case 0x03: canal.Escribir(0x04, Rpc(datos)); break;
                        case 0x06:
                            Respuesta a = new Respuesta();
                            a.Done(0xFD, 0x20, 0);
                            canal.Escribir(0x04, a.ToArray());
                            break;
                        default:
                            Respuesta r = new Respuesta();
                            r.Done(0xFD, 0, 0);
                            canal.Escribir(0x04, r.ToArray());
                            break;
                    }
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (Exception ex) { Console.Error.WriteLine("session " + Spid + ": " + ex); }
            finally
            {
                motor.Salir(this);
                Conexion?.Dispose();
                cliente.Dispose();
            }
        }

        /// <summary>VERSION, ENCRYPTION = not supported (the login and all after it go in the clear), INSTOPT, THREADID, MARS off.</summary>
        private static byte[] PreLogin()
        {
            byte[][] datos = { new byte[] { 16, 0, 0x10, 0x00, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            MemoryStream ms = new MemoryStream();
            int pos = datos.Length * 5 + 1;
            for (int i = 0; i < datos.Length; i++)
            {
                ms.WriteByte((byte)i);
                ms.WriteByte((byte)(pos >> 8)); ms.WriteByte((byte)pos);
                ms.WriteByte(0); ms.WriteByte((byte)datos[i].Length);
                pos += datos[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] d in datos) ms.Write(d);
            return ms.ToArray();
        }

        private static string Campo(byte[] d, int pos)
        {
            int ib = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(pos)), cch = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(pos + 2));
            return Encoding.Unicode.GetString(d, ib, cch * 2);
        }

        /// <summary>
        /// Any SQL login name is accepted here without looking at the password, and an SSPI
        /// exchange succeeds without the NTLM response being checked, unlike SQL Server, which
        /// fails the login with error 18456 in either case.
        /// </summary>
        private bool Login7(byte[] d)
        {
            int paquete = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8));
            bool integrada = (d[25] & 0x80) != 0;
            Login = Campo(d, 40);
            Programa = Campo(d, 48);
            string bdd = Campo(d, 68);
            if (integrada)
            {
                int ib = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(78)), cb = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(80));
                if (cb == 0) cb = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(90));
                byte[] reto = Sspi.Reto(d.AsSpan(ib, cb).ToArray());
                Respuesta rs = new Respuesta();
                rs.Sspi(reto);
                canal.Escribir(0x04, rs.ToArray());
                var auth = canal.Leer();
                if (auth == null || auth.Value.tipo != 0x11) return false;
                Login = Sspi.Usuario(auth.Value.datos) ?? Environment.UserName;
            }
            Respuesta r = new Respuesta();
            if (string.IsNullOrEmpty(bdd)) bdd = "master";
            string nombre = motor.NombreBase(bdd);
            if (nombre == null)
            {
                r.Mensaje(true, 4060, 11, "Cannot open database \"" + bdd + "\" requested by the login. The login failed.", motor.Servidor);
                r.Mensaje(true, 18456, 14, "Login failed for user '" + Login + "'.", motor.Servidor);
                r.Done(0xFD, Respuesta.DoneError, 0);
                canal.Escribir(0x04, r.ToArray());
                return false;
            }
            BaseDatos = nombre;
            Conexion = motor.Abrir(nombre);
            motor.Entrar(this);
            r.EnvChange(1, nombre, "master");
            r.Mensaje(false, 5701, 0, "Changed database context to '" + nombre + "'.", motor.Servidor);
            // The collation and the us_english language are fixed here whatever the LOGIN7 asked
            // for, while SQL Server uses the language named in the login when one is given.
            r.EnvIntercalacion();
            r.EnvChange(2, "us_english", "");
            r.Mensaje(false, 5703, 0, "Changed language setting to us_english.", motor.Servidor);
            r.LoginAck();
            if (paquete >= 512 && paquete <= 32767) r.EnvChange(4, paquete.ToString(), "4096");
            r.Done(0xFD, 0, 0);
            canal.Escribir(0x04, r.ToArray());
            if (paquete >= 512 && paquete <= 32767) canal.TamPaquete = paquete;
            return true;
        }

        private static int SaltarCabeceras(byte[] d)
        {
            return d.Length >= 4 ? BinaryPrimitives.ReadInt32LittleEndian(d) : 0;
        }

        private byte[] Lote(byte[] d)
        {
            int ini = SaltarCabeceras(d);
            string sql = Encoding.Unicode.GetString(d, ini, d.Length - ini);
            Respuesta r = new Respuesta();
            motor.Ejecutar(this, sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), r, false);
            return r.ToArray();
        }

        private byte[] Rpc(byte[] d)
        {
            LectorRpc l = new LectorRpc(d, SaltarCabeceras(d));
            string proc = l.Procedimiento();
            List<(string nombre, object valor)> pars = l.Parametros();
            Respuesta r = new Respuesta();
            bool ok;
            if (proc == "sp_executesql" && pars.Count > 0)
            {
                var valores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in pars.Skip(2)) valores[p.nombre] = p.valor;
                ok = motor.Ejecutar(this, Convert.ToString(pars[0].valor), valores, r, true);
            }
            else
            {
                var valores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                List<string> args = new List<string>();
                for (int i = 0; i < pars.Count; i++)
                {
                    string n = string.IsNullOrEmpty(pars[i].nombre) ? "@p__" + i : pars[i].nombre;
                    valores[n] = pars[i].valor;
                    args.Add(n);
                }
                ok = motor.Ejecutar(this, "EXEC " + proc + " " + string.Join(", ", args), valores, r, true);
            }
            // The return status is only 0 or 1, from whether Motor succeeded, unlike SQL Server,
            // which sends the value the procedure itself returns.
            r.EstadoRetorno(ok ? 0 : 1);
            r.Done(0xFE, ok ? (ushort)0 : Respuesta.DoneError, 0);
            return r.ToArray();
        }
    }

    /// <summary>Reads an RPC request: the procedure, then each parameter's name, TYPE_INFO and value.</summary>
    public sealed class LectorRpc
    {
        private static readonly string[] Procs = { null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec",
            "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql", "sp_prepare", "sp_execute",
            "sp_prepexec", "sp_prepexecrpc", "sp_unprepare" };
        private readonly byte[] d;
        private int p;

        public LectorRpc(byte[] d_, int inicio) { d = d_; p = inicio; }

        private byte B() => d[p++];
        private int U16() { int v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(p)); p += 2; return v; }
        private int I32() { int v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(p)); p += 4; return v; }
        private byte[] Tomar(int n) { byte[] b = d.AsSpan(p, n).ToArray(); p += n; return b; }

        public string Procedimiento()
        {
            int n = U16();
            string nombre = n == 0xFFFF ? Procs[U16()] : Encoding.Unicode.GetString(Tomar(n * 2));
            U16();
            return nombre;
        }

        public List<(string, object)> Parametros()
        {
            var lista = new List<(string, object)>();
            while (p < d.Length && d[p] != 0x80 && d[p] != 0xFF)
            {
                string nombre = Encoding.Unicode.GetString(Tomar(B() * 2));
                B();
                lista.Add((nombre, Valor()));
            }
            return lista;
        }

        private object Valor()
        {
            byte tipo = B();
            switch (tipo)
            {
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                {
                    int max = U16();
                    Tomar(5);
                    bool unicode = tipo == 0xE7 || tipo == 0xEF;
                    byte[] b;
                    if (max == 0xFFFF)
                    {
                        long total = BinaryPrimitives.ReadInt64LittleEndian(d.AsSpan(p)); p += 8;
                        if (total == -1) return DBNull.Value;
                        MemoryStream ms = new MemoryStream();
                        for (int n = I32(); n > 0; n = I32()) ms.Write(Tomar(n));
                        b = ms.ToArray();
                    }
                    else
                    {
                        int n = U16();
                        if (n == 0xFFFF) return DBNull.Value;
                        b = Tomar(n);
                    }
                    return unicode ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
                case 0x23: case 0x63:
                {
                    I32(); Tomar(5);
                    int n = I32();
                    if (n == -1) return DBNull.Value;
                    byte[] b = Tomar(n);
                    return tipo == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
                case 0xA5: case 0xAD:
                {
                    U16();
                    int n = U16();
                    return n == 0xFFFF ? DBNull.Value : Tomar(n);
                }
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                {
                    B();
                    int n = B();
                    if (n == 0) return DBNull.Value;
                    byte[] b = Tomar(n);
                    switch (tipo)
                    {
                        case 0x68: return b[0] != 0;
                        case 0x26: return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b) : n == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
                        case 0x6D: return n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                        case 0x6F:
                            if (n == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2));
                            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddTicks(BitConverter.ToUInt32(b, 4) * TimeSpan.TicksPerSecond / 300);
                        case 0x6E:
                            long dinero = n == 4 ? BitConverter.ToInt32(b) : ((long)BitConverter.ToInt32(b) << 32) | BitConverter.ToUInt32(b, 4);
                            return dinero / 10000m;
                        default: return new Guid(b);
                    }
                }
                case 0x6A: case 0x6C:
                {
                    B(); B(); int escala = B();
                    int n = B();
                    if (n == 0) return DBNull.Value;
                    byte signo = B();
                    byte[] b = Tomar(n - 1);
                    decimal v = (decimal)new System.Numerics.BigInteger(b.Concat(new byte[] { 0 }).ToArray());
                    for (int i = 0; i < escala; i++) v /= 10;
                    return signo == 1 ? v : -v;
                }
                default:
                    // Any other parameter type, such as date, time, datetime2 or a table-valued
                    // parameter, throws here, so Atender logs it and drops the connection; SQL
                    // Server accepts these types and reports bad input as an error message on the
                    // open session.
                    throw new NotSupportedException("TDS type 0x" + tipo.ToString("X2") + " in an RPC parameter");
            }
        }
    }
}
