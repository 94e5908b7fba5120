/*
 * Gives each test its own empty temporary folder and points the shared uSistema.masterPath at it,
 * so the library's files land there.
 */
using System;
using System.IO;

namespace xCore.Tests
{
    /// <summary>A fresh temporary folder, set as uSistema.masterPath, deleted on Dispose.</summary>
    public sealed class Carpeta : IDisposable
    {
        public string Ruta { get; } = Path.Combine(Path.GetTempPath(), "xcore-" + Guid.NewGuid().ToString("N"));

        public Carpeta()
        {
            Directory.CreateDirectory(Ruta);
            uSistema.masterPath = Ruta;
        }

        public string this[string nombre] => Path.Combine(Ruta, nombre);

        public void Dispose()
        {
            // A folder still in use is left in place so cleanup never fails the test.
            try { Directory.Delete(Ruta, true); } catch (IOException) { }
        }
    }
}
