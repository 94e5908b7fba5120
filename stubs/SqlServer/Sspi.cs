// Part of the SQL Server stand-in: Windows (integrated) sign-in. It is not a Windows domain: it answers
// the client's NTLM NEGOTIATE (raw or inside SPNEGO) with a CHALLENGE so that the client can make its
// AUTHENTICATE message, and then accepts that message, taking the user name from it.
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;

namespace SqlServerStandIn
{
    public static class Sspi
    {
        private static readonly byte[] Firma = Encoding.ASCII.GetBytes("NTLMSSP\0");
        private static readonly byte[] OidNtlm = { 0x06, 0x0A, 0x2B, 0x06, 0x01, 0x04, 0x01, 0x82, 0x37, 0x02, 0x02, 0x0A };

        private static int Buscar(byte[] d)
        {
            return d.AsSpan().IndexOf(Firma);
        }

        /// <summary>The reply to the client's first token: an NTLM CHALLENGE, wrapped in SPNEGO when the client used SPNEGO.</summary>
        public static byte[] Reto(byte[] token)
        {
            int i = Buscar(token);
            if (i < 0) throw new InvalidDataException("The SSPI token holds no NTLM message");
            uint flagsCliente = BinaryPrimitives.ReadUInt32LittleEndian(token.AsSpan(i + 12));
            byte[] reto = Desafio(flagsCliente);
            if (i == 0) return reto;
            byte[] contenido = Concat(new byte[] { 0xA0, 0x03, 0x0A, 0x01, 0x01 }, Der(0xA1, OidNtlm), Der(0xA2, Der(0x04, reto)));
            return Der(0xA1, Der(0x30, contenido));
        }

        /// <summary>The user name in the client's AUTHENTICATE message, or null.</summary>
        public static string Usuario(byte[] d)
        {
            int i = Buscar(d);
            if (i < 0 || d.Length < i + 44 || BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(i + 8)) != 3) return null;
            int largo = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(i + 36));
            int pos = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(i + 40));
            return Encoding.Unicode.GetString(d, i + pos, largo);
        }

        private static byte[] Desafio(uint flagsCliente)
        {
            const uint aceptados = 0x00000001 | 0x00000010 | 0x00000020 | 0x00000200 | 0x00008000 | 0x00080000 | 0x02000000 | 0x20000000 | 0x40000000 | 0x80000000;
            uint flags = (flagsCliente & aceptados) | 0x00000001 | 0x00000004 | 0x00000200 | 0x00010000 | 0x00800000;
            // The target, NetBIOS and DNS names are fixed strings here rather than the machine's
            // and domain's own names that a Windows server puts in its CHALLENGE.
            byte[] destino = Encoding.Unicode.GetBytes("XCORE");
            MemoryStream info = new MemoryStream();
            void Av(int id, byte[] v) { info.Write(BitConverter.GetBytes((ushort)id)); info.Write(BitConverter.GetBytes((ushort)v.Length)); info.Write(v); }
            Av(2, destino);
            Av(1, Encoding.Unicode.GetBytes("SQLSERVER"));
            Av(4, Encoding.Unicode.GetBytes("xcore"));
            Av(3, Encoding.Unicode.GetBytes("sqlserver"));
            Av(7, BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()));
            Av(0, new byte[0]);
            byte[] av = info.ToArray();

            byte[] m = new byte[56 + destino.Length + av.Length];
            Firma.CopyTo(m, 0);
            BinaryPrimitives.WriteUInt32LittleEndian(m.AsSpan(8), 2);
            Campo(m, 12, destino.Length, 56);
            BinaryPrimitives.WriteUInt32LittleEndian(m.AsSpan(20), flags);
            RandomNumberGenerator.Fill(m.AsSpan(24, 8));
            Campo(m, 40, av.Length, 56 + destino.Length);
            new byte[] { 10, 0, 0x61, 0x4A, 0, 0, 0, 15 }.CopyTo(m, 48);
            destino.CopyTo(m, 56);
            av.CopyTo(m, 56 + destino.Length);
            return m;
        }

        private static void Campo(byte[] m, int pos, int largo, int desplazamiento)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(m.AsSpan(pos), (ushort)largo);
            BinaryPrimitives.WriteUInt16LittleEndian(m.AsSpan(pos + 2), (ushort)largo);
            BinaryPrimitives.WriteInt32LittleEndian(m.AsSpan(pos + 4), desplazamiento);
        }

        private static byte[] Der(byte etiqueta, byte[] contenido)
        {
            int n = contenido.Length;
            byte[] largo = n < 0x80 ? new[] { (byte)n } : n < 0x100 ? new byte[] { 0x81, (byte)n } : new byte[] { 0x82, (byte)(n >> 8), (byte)n };
            return Concat(new[] { etiqueta }, largo, contenido);
        }

        private static byte[] Concat(params byte[][] partes) => partes.SelectMany(x => x).ToArray();
    }
}
