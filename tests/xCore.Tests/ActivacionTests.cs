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
            try { otro = enc.Decrypt(cifrado, "clave2"); }
            catch (System.Security.Cryptography.CryptographicException) { otro = null; }
            Assert.NotEqual("texto de prueba", otro);
        }
    }
}
