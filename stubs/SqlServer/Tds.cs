// Part of the SQL Server stand-in: TDS packets and the tokens of a server's reply (MS-TDS 7.4).
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Reads whole TDS messages (every packet up to end-of-message) and writes replies in packets.</summary>
    public sealed class CanalTds
    {
        private readonly Stream flujo;
        public int TamPaquete = 4096;

        public CanalTds(Stream flujo_) { flujo = flujo_; }

        /// <summary>The type and payload of the next message, or null when the client has gone.</summary>
        public (byte tipo, byte[] datos)? Leer()
        {
            MemoryStream ms = new MemoryStream();
            byte tipo = 0;
            byte[] cab = new byte[8];
            while (true)
            {
                if (!LeerExacto(cab)) return null;
                tipo = cab[0];
                int largo = BinaryPrimitives.ReadUInt16BigEndian(cab.AsSpan(2));
                byte[] cuerpo = new byte[largo - 8];
                if (!LeerExacto(cuerpo)) return null;
                ms.Write(cuerpo);
                if ((cab[1] & 0x01) != 0) return (tipo, ms.ToArray());
            }
        }

        private bool LeerExacto(byte[] b)
        {
            int n = 0;
            while (n < b.Length)
            {
                int r = flujo.Read(b, n, b.Length - n);
                if (r <= 0) return false;
                n += r;
            }
            return true;
        }

        public void Escribir(byte tipo, byte[] datos)
        {
            int max = TamPaquete - 8, pos = 0, id = 1;
            do
            {
                int n = Math.Min(max, datos.Length - pos);
                byte[] p = new byte[n + 8];
                p[0] = tipo;
                p[1] = (byte)(pos + n >= datos.Length ? 1 : 0);
                BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(n + 8));
                // Bytes 4-5 and 7 of the header stay zero here, whereas SQL Server sends the
                // session's SPID in bytes 4-5.
                p[6] = (byte)id++;
                Array.Copy(datos, pos, p, 8, n);
                flujo.Write(p);
                pos += n;
            } while (pos < datos.Length);
            flujo.Flush();
        }
    }

    /// <summary>The tokens of a reply, written little-endian as MS-TDS lays them out.</summary>
    public sealed class Respuesta
    {
        public const ushort DoneMas = 0x01, DoneError = 0x02, DoneCuenta = 0x10;
        public static readonly byte[] Intercalacion = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        private readonly MemoryStream ms = new MemoryStream();

        public byte[] ToArray() => ms.ToArray();

        public void Byte(byte b) => ms.WriteByte(b);
        public void Bytes(byte[] b) => ms.Write(b);
        public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); ms.Write(s); }
        public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); ms.Write(s); }
        public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); ms.Write(s); }
        public void BVarchar(string s) { s ??= ""; Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void UsVarchar(string s) { s ??= ""; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>A token with a 2-byte length before its body.</summary>
        private void ConLargo(byte token, Action<Respuesta> cuerpo)
        {
            Respuesta r = new Respuesta();
            cuerpo(r);
            byte[] b = r.ToArray();
            Byte(token); U16(b.Length); Bytes(b);
        }

        public void EnvChange(byte tipo, string nuevo, string viejo) => ConLargo(0xE3, r => { r.Byte(tipo); r.BVarchar(nuevo); r.BVarchar(viejo); });

        public void EnvIntercalacion() => ConLargo(0xE3, r => { r.Byte(7); r.Byte(5); r.Bytes(Intercalacion); r.Byte(0); });

        public void LoginAck() => ConLargo(0xAD, r =>
        {
            r.Byte(1);
            // The TDS version and the program version are fixed here, whatever the client's login
            // asked for, whereas SQL Server answers with the TDS version it agrees on.
            r.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            r.BVarchar("Microsoft SQL Server");
            r.Bytes(new byte[] { 16, 0, 0x10, 0x00 });
        });

        public void Mensaje(bool error, int numero, byte clase, string texto, string servidor) => ConLargo(error ? (byte)0xAA : (byte)0xAB, r =>
        {
            // State and line number are always 1 and the procedure name is empty, whereas SQL
            // Server reports the real ones for each message.
            r.I32(numero); r.Byte(1); r.Byte(clase); r.UsVarchar(texto); r.BVarchar(servidor); r.BVarchar(""); r.I32(1);
        });

        /// <summary>DONE, DONEPROC or DONEINPROC; orden is the statement's command code (SELECT 0xC1, INSERT 0xC3, DELETE 0xC4, UPDATE 0xC5).</summary>
        public void Done(byte token, ushort estado, long filas, int orden = 0)
        {
            Byte(token); U16(estado); U16(orden); I64(filas);
        }

        public void EstadoRetorno(int v) { Byte(0x79); I32(v); }

        public void Sspi(byte[] token) { Byte(0xED); U16(token.Length); Bytes(token); }

        public void Columnas(IList<Columna> cols)
        {
            Byte(0x81); U16(cols.Count);
            foreach (Columna c in cols)
            {
                I32(0); U16(0x0009);
                Byte((byte)c.Tipo);
                switch (c.Tipo)
                {
                    // Every string column is declared as nvarchar of 8000 bytes with one fixed
                    // collation, and a longer value is cut to 4000 characters further down. SQL
                    // Server gives each column its own length and collation and sends
                    // nvarchar(max) values in parts.
                    case TipoTds.NVarChar: U16(8000); Bytes(Intercalacion); break;
                    case TipoTds.DecimalN: Byte(17); Byte(38); Byte((byte)c.Escala); break;
                    default: Byte((byte)c.Largo); break;
                }
                BVarchar(c.Nombre);
            }
        }

        public void Fila(IList<Columna> cols, object[] valores)
        {
            Byte(0xD1);
            for (int i = 0; i < cols.Count; i++) Valor(cols[i], valores[i]);
        }

        private void Valor(Columna c, object v)
        {
            bool nulo = v == null || v is DBNull;
            switch (c.Tipo)
            {
                case TipoTds.NVarChar:
                    if (nulo) { U16(0xFFFF); break; }
                    string s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                    if (s.Length > 4000) s = s.Substring(0, 4000);
                    U16(s.Length * 2); Bytes(Encoding.Unicode.GetBytes(s));
                    break;
                case TipoTds.IntN:
                    if (nulo) { Byte(0); break; }
                    Byte((byte)c.Largo);
                    if (c.Largo == 4) I32(Convert.ToInt32(v)); else I64(Convert.ToInt64(v));
                    break;
                case TipoTds.BitN:
                    if (nulo) { Byte(0); break; }
                    Byte(1); Byte(Convert.ToBoolean(v) ? (byte)1 : (byte)0);
                    break;
                case TipoTds.FltN:
                    if (nulo) { Byte(0); break; }
                    Byte(8); I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v)));
                    break;
                case TipoTds.DateTimN:
                    if (nulo) { Byte(0); break; }
                    DateTime d = (DateTime)v;
                    Byte(8);
                    I32((d.Date - new DateTime(1900, 1, 1)).Days);
                    I32((int)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                    break;
                case TipoTds.DecimalN:
                    if (nulo) { Byte(0); break; }
                    decimal m = Math.Round(Convert.ToDecimal(v), c.Escala);
                    System.Numerics.BigInteger n = new System.Numerics.BigInteger(Math.Abs(m) * (decimal)Math.Pow(10, c.Escala));
                    byte[] b = new byte[16];
                    n.ToByteArray().AsSpan(0, Math.Min(16, n.GetByteCount())).CopyTo(b);
                    Byte(17); Byte(m < 0 ? (byte)0 : (byte)1); Bytes(b);
                    break;
            }
        }
    }

    public enum TipoTds : byte { IntN = 0x26, BitN = 0x68, FltN = 0x6D, DateTimN = 0x6F, DecimalN = 0x6A, NVarChar = 0xE7 }

    public sealed class Columna
    {
        public string Nombre;
        public TipoTds Tipo = TipoTds.NVarChar;
        public int Largo;
        public int Escala;
        public string Origen;       // declared type of a table column
        public string Expresion;    // text of a computed column
    }
}
