/*
 * Drives cRegistro against a fresh key under the current user's registry hive: it writes, updates,
 * reads, counts and deletes a value, then removes the whole tree. Clave_reg carries the hive,
 * path, value name, data and kind for each call. apuntar points the instance at a key so that
 * ValueCount and DeleteSubKeyTree work on it.
 */
using System;
using Microsoft.Win32;
using Xunit;
using xCore.Manage;

namespace xCore.Tests
{
    public class RegistroTests
    {
        [Fact]
        public void ValuesAreWrittenReadCountedAndDeleted()
        {
            // A new Guid per run keeps the test's keys apart from any other.
            string raiz = @"Software\xCoreTests\" + Guid.NewGuid().ToString("N");
            cRegistro reg = new cRegistro();
            Clave_reg clave = new Clave_reg { Key = Registry.CurrentUser, Ruta = raiz + @"\config", Clave = "Servidor", Valor = "srv1", Tipo = RegistryValueKind.String };
            try
            {
                // Reading before anything exists gives null instead of creating the key.
                Assert.Null(reg.Read(ref clave));
                // actualizar reports whether it created the value or replaced it.
                Assert.Equal("clave: Servidor creada correcto", reg.actualizar(ref clave));
                clave.Valor = "srv2";
                Assert.Equal("clave: Servidor actualizada correcto", reg.actualizar(ref clave));
                Assert.Equal("srv2", reg.Read(ref clave));

                Clave_reg padre = new Clave_reg { Key = Registry.CurrentUser, Ruta = raiz };
                Assert.Equal(1, reg.SubKeyCount(ref padre));
                Assert.Equal(new[] { "config" }, reg.devolver_lista_subclaves(ref padre));
                reg.apuntar(ref clave);
                // After apuntar, ValueCount counts the values of that key, here just Servidor.
                Assert.Equal(1, reg.ValueCount());

                Assert.Equal("OK", reg.DeleteKey(ref clave));
                Assert.Null(reg.Read(ref clave));
                // Deleting the value a second time reports an error that starts with "error
                // inexistente".
                Assert.StartsWith("error inexistente", reg.DeleteKey(ref clave));
                // A missing path is reported and not created.
                Clave_reg otra = new Clave_reg { Key = Registry.CurrentUser, Ruta = raiz + @"\otra", Clave = "Servidor" };
                Assert.Equal("inexistente", reg.DeleteKey(ref otra));
                Assert.Empty(reg.devolver_lista_subclaves(ref otra));
                Assert.Equal(new[] { "config" }, reg.devolver_lista_subclaves(ref padre));

                reg.apuntar(ref padre);
                Assert.True(reg.DeleteSubKeyTree());
                // After DeleteSubKeyTree, the test expects the root to have no subkeys left.
                Assert.Equal(0, reg.SubKeyCount(ref padre));
            }
            finally
            {
                // With false, a tree that is already gone raises no error, so cleanup succeeds
                // whether the test passed or failed.
                Registry.CurrentUser.DeleteSubKeyTree(raiz, false);
            }
        }
    }
}
