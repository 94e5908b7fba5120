/*
 * Tests of xCore.SecurityManage: each activation test points the static uSistema.coreConfig at a
 * Carpeta folder. In that folder a missing key file gives -999 days, and a stored key is kept in
 * productoPrueba.key. The encryption test checks that cEncrypt, in its current and older forms,
 * gives the text back only with the key it was encrypted with.
 */
using System;
using Xunit;
using xCore.SecurityManage;

namespace xCore.Tests
{
    public class ActivacionTests
    {
        [Fact]
        public void WithoutAKeyFileTheLicenceHasNoDays()
        {
            using (Carpeta c = new Carpeta())
            {
                uSistema.coreConfig = CoreConfigTests.Ejemplo(c.Ruta);
                Assert.Equal(-999, cActivacion.GetDiasValidezLicencia("productoPrueba"));
            }
        }

        [Fact]
        public void AStoredKeyTextReadsBack()
        {
            using (Carpeta c = new Carpeta())
            {
                uSistema.coreConfig = CoreConfigTests.Ejemplo(c.Ruta);
                cActivacion ca = new cActivacion("productoPrueba");
                Assert.Equal("", ca.getKeyFromFile("productoPrueba"));
                Assert.True(ca.putKeyOnFile("0A1B2C3D"));
                Assert.True(System.IO.File.Exists(c["productoPrueba.key"]));
                Assert.Equal("0A1B2C3D", ca.getKeyFromFile("productoPrueba"));
            }
        }

        [Fact]
        public void EncryptThenDecryptGivesTheTextBackOnlyWithTheSameKey()
        {
            cEncrypt enc = new cEncrypt(cEncrypt.SymmProvEnum.Rijndael);
            string cifrado = enc.Encrypt("texto de prueba", "clave1");
            Assert.NotEqual("texto de prueba", cifrado);
            Assert.Equal("texto de prueba", enc.Decrypt(cifrado, "clave1"));
            string otro;
            // A wrong key may throw CryptographicException or decrypt to other text; both outcomes
            // pass, with the throw turned into null.
            try { otro = enc.Decrypt(cifrado, "clave2"); }
            catch (System.Security.Cryptography.CryptographicException) { otro = null; }
            Assert.NotEqual("texto de prueba", otro);

            // The older form pads the text to 128 bytes and gives Base64 text.
            string largo = new string('x', 200);
            Assert.Equal("texto de prueba", enc.old_Decrypt(enc.old_Encrypt("texto de prueba", "clave1"), "clave1"));
            Assert.Equal(largo, enc.old_Decrypt(enc.old_Encrypt(largo, "clave1"), "clave1"));
            Assert.Null(enc.old_Decrypt(enc.old_Encrypt(largo, "clave1"), "clave2"));
            // A DES key longer than its 8 bytes is refused, not looked for forever.
            var des = System.Threading.Tasks.Task.Run(() => new cEncrypt(cEncrypt.SymmProvEnum.DES).old_Decrypt("AAAA", "clave larga"));
            Assert.True(des.Wait(5000));
            Assert.Null(des.Result);
        }
    }
}
