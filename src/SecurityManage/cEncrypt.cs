/*
 * Turns strings into ciphertext and back with symmetric ciphers. Encrypt and Decrypt each build a
 * new Rijndael object, take the key from the password's ASCII bytes zero-padded to 32 bytes and
 * use SALT as the IV, so the same password and text always give the same hex output. The algorithm
 * chosen in the constructor is used only by old_Encrypt and old_Decrypt, which derive the key with
 * GetLegalKey and the IV with GetLegalIV, produce Base64, and overwrite that shared object's Key,
 * IV and Mode on every call.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;


namespace xCore.SecurityManage
{
    public class cEncrypt
    {


        private string msIV;

        /// <summary>
        /// Set once at construction; old_Encrypt and old_Decrypt reconfigure it in place, so the
        /// instance keeps the key and IV of its latest call.
        /// </summary>
        private SymmetricAlgorithm mobjCryptoService;

        public string IV
        {
            set { msIV = value; }
        }

        public enum SymmProvEnum { DES, RC2, Rijndael }

        /// <summary>
        /// Sixteen bytes, matching the default Rijndael block size, passed as the IV to both
        /// EncryptStringToBytes and DecryptStringFromBytes; changing it makes every stored
        /// ciphertext undecryptable.
        /// </summary>
        private static readonly byte[] SALT = new byte[] {
                0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a,
                0x0b, 0x0c, 0x0d, 0x0e, 0x0f };


        /// <summary>
        /// An enum value outside the three cases leaves mobjCryptoService null, so old_Encrypt then
        /// throws and old_Decrypt returns null.
        /// </summary>
        public cEncrypt(SymmProvEnum NetSelected)
        {
            switch (NetSelected)
            {
                case SymmProvEnum.DES:
                    mobjCryptoService = new DESCryptoServiceProvider();
                    break;
                case SymmProvEnum.RC2:
                    mobjCryptoService = new RC2CryptoServiceProvider();
                    break;
                case SymmProvEnum.Rijndael:
                    mobjCryptoService = new RijndaelManaged();
                    break;
            }
        }

        /// <summary>
        /// The given object is stored as is, so the old_ methods change the caller's Key, IV and
        /// Mode.
        /// </summary>
        public cEncrypt(SymmetricAlgorithm ServiceProvider)
        {
            mobjCryptoService = ServiceProvider;
        }

        /// <summary>
        /// Walks the first legal size range up from MinSize by SkipSize until it covers the key's
        /// bit length or reaches MaxSize, then space-pads the key to that many bytes. For Rijndael
        /// (128 to 256 in steps of 64) a 3-character key stays at 128 bits and becomes 16 bytes; a
        /// 20-character key needs 160 bits, so the loop moves to 192 and pads it to 24 bytes.
        /// </summary>
        private byte[] GetLegalKey(string Key)
        {
            string sTemp;

            if (mobjCryptoService.LegalKeySizes.Length > 0)
            {
                int lessSize = 0, moreSize = mobjCryptoService.LegalKeySizes[0].MinSize;

                while (Key.Length * 8 > moreSize && moreSize < mobjCryptoService.LegalKeySizes[0].MaxSize) // Ajustar el tamaño del Array
                {
                    lessSize = moreSize;
                    moreSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
                }
                sTemp = Key.PadRight(moreSize / 8, ' ');
            }
            else
                sTemp = Key;
            return Encoding.ASCII.GetBytes(sTemp);
        }

        /// <summary>
        /// BitConverter gives pairs like 0A-1B; dropping the dashes gives the uppercase hex 0A1B
        /// that Encrypt returns and StringToByteArray reads back.
        /// </summary>
        private string ByteArrayToString(byte[] ba)
        {
            string hex = BitConverter.ToString(ba);
            return hex.Replace("-", "");
        }

        /// <summary>
        /// Reads two hex characters per byte, so "0A1B" becomes {0x0A, 0x1B}; an odd-length string
        /// throws on its last Substring, and a non-hex pair throws FormatException.
        /// </summary>
        private byte[] StringToByteArray(string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);

            return bytes;
        }

        /// <summary>
        /// The hex result can only be read back by Decrypt with the same Key string, since the key
        /// bytes come from that string alone.
        /// </summary>
        public string Encrypt(string Source, string Key)
        {
            byte[] encrypted;

            using (Rijndael rijAlg = Rijndael.Create())
            {
                encrypted =
                    EncryptStringToBytes(Source, stringToBytePASS(Key), SALT);
                string dectext =
                    DecryptStringFromBytes(encrypted, stringToBytePASS(Key), SALT);
            }

            return ByteArrayToString(encrypted);
        }

        /// <summary>
        /// Characters outside ASCII become '?', and the bytes are then zero-filled to 32, a 256-bit
        /// key.
        /// </summary>
        public byte[] stringToBytePASS(string key)
        {
            return paddByte(System.Text.Encoding.ASCII.GetBytes(key), 32);
        }

        /// <summary>
        /// Copies byteIn to the start of a zeroed array of the given length; input longer than
        /// length makes CopyTo throw ArgumentException, so Encrypt and Decrypt reject keys over 32
        /// characters.
        /// </summary>
        public byte[] paddByte(byte[] byteIn, int length)
        {
            //add padding
            byte[] newBit = new byte[length];

            byteIn.CopyTo(newBit, 0);
            return newBit;
        }

        /// <summary>
        /// A wrong key usually fails the padding check and throws CryptographicException, which is
        /// not caught here.
        /// </summary>
        public string Decrypt(string encrypted, string Key)
        {

            string desencrypted;
            using (Rijndael rijAlg = Rijndael.Create())
            {
               desencrypted = DecryptStringFromBytes( StringToByteArray(encrypted), stringToBytePASS(Key), SALT);
            }
            
            return desencrypted;
        }

        public string old_Encrypt(string Source, string Key)
        {
            //padding the entropy file

            #region nuevo string

            byte[] ts = System.Text.Encoding.ASCII.GetBytes(Source);
            // Plaintext shorter than 128 bytes is zero-filled to 128, so every ciphertext from
            // this method is at least that long.
            byte[] temp = new byte[Math.Max(128, ts.Length)];
            ts.CopyTo(temp, 0);

            ts = temp;

            #endregion

            using MemoryStream ms = new MemoryStream();

            byte[] bytes = GetLegalKey(Key);
            // CreateEncryptor captures the Key, Mode and IV set just before it; old_Decrypt must
            // derive the same values from the same Key string.
            mobjCryptoService.Key = bytes;
            mobjCryptoService.Mode = CipherMode.CBC;
            mobjCryptoService.IV = GetLegalIV();
            using ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor();
            using CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);

            cs.Write(ts, 0, ts.Length);
            // FlushFinalBlock writes the padded last block; reading ms before it would lose the
            // tail of the ciphertext.
            cs.FlushFinalBlock();
            byte[] encryptedBytes = ms.ToArray();
            int totalLen = encryptedBytes.Length;
            string prova = old_Decrypt(Convert.ToBase64String(encryptedBytes, 0, totalLen), Key);

            return Convert.ToBase64String(encryptedBytes, 0, totalLen);
        }

        public string old_Decrypt(string Source, string Key)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(Source);
                MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length);
                byte[] RealKey = GetLegalKey(Key);
                mobjCryptoService.Key = RealKey;
                mobjCryptoService.IV = GetLegalIV();
                mobjCryptoService.Mode = CipherMode.CBC;
                using ICryptoTransform decrypto = mobjCryptoService.CreateDecryptor();
                using CryptoStream cs = new CryptoStream(ms, decrypto, CryptoStreamMode.Read);
                using StreamReader sr = new StreamReader(cs);
                // old_Encrypt pads the text with zero bytes up to 128
                return sr.ReadToEnd().TrimEnd('\0');
            }
            catch (Exception e)
            {
                // Bad Base64, a wrong key or a padding error all yield null instead of an
                // exception.
                return null;
            }
        }

        /// <summary>
        /// Encodes the text as UTF-8 through StreamWriter and encrypts it with Rijndael's default
        /// CBC mode and PKCS7 padding; null or empty text throws, so an empty string cannot be
        /// encrypted.
        /// </summary>
        static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");

            byte[] encrypted;

            // Create a Rijndael object
            // with the specified key and IV.
            using (Rijndael rijAlg = Rijndael.Create())
            {
                rijAlg.Key = Key;
                rijAlg.IV = IV;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt,
                        encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }
                        // Read after the StreamWriter is disposed, which flushes it and closes the
                        // CryptoStream so the final block is written; ToArray still works on a
                        // closed MemoryStream.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            return encrypted;
        }

        static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (cipherText == null || cipherText.Length <= 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length <= 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length <= 0)
                throw new ArgumentNullException("Key");

            // Declare the string used to hold
            // the decrypted text.
            string plaintext = null;

            // Create an Rijndael object
            // with the specified key and IV.
            using (Rijndael rijAlg = Rijndael.Create())
            {
                rijAlg.Key = Key;
                rijAlg.IV = IV;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }

            }

            return plaintext;
        }

        /// <summary>
        /// Makes an IV as long as the algorithm's current IV, its block size in bytes (16 for
        /// Rijndael by default, 8 for DES and RC2), by cutting or space-padding a fixed text, so
        /// every call returns the same bytes.
        /// </summary>
        private byte[] GetLegalIV()
        {
            string sTemp = "marranada!";
            byte[] bytes = mobjCryptoService.IV;

            KeySizes[] replacements = mobjCryptoService.LegalKeySizes;

            List<KeySizes> b = replacements.ToList<KeySizes>();

            int moreSize = bytes.Length;

            if (sTemp.Length > moreSize)
                sTemp = sTemp.Substring(0, moreSize);
            else
                if (sTemp.Length < moreSize)
                    sTemp = sTemp.PadRight(moreSize, ' ');

            return Encoding.ASCII.GetBytes(sTemp);
        }
    }
}
