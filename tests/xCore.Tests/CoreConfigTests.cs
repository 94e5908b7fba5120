/*
 * Checks that uCoreConfig writes its settings to an XML file and reads them back. Saving again
 * keeps the previous file as a .bak copy. Loading reports unknown attributes and missing files
 * through uRetorno. The constructor refills the printer list that the property grid offers.
 * Ejemplo builds a config whose settings all differ, so a swapped field shows up; PantallasTests
 * reuses it.
 */
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Xunit;

namespace xCore.Tests
{
    public class CoreConfigTests
    {
        internal static uCoreConfig Ejemplo(string rutaSistema)
        {
            return new uCoreConfig
            {
                RutaSistema = rutaSistema, Servidor = "127.0.0.1,1433", BaseDATOS = "miniERP", BaseDATOS_Integracion = "integra",
                Login = "sa", Pass = "secreto", Mandt = 7, ImpresoraPredeterminada = "PDF", Ruta_gsLite = "/opt/gs",
                DirectorioCopiasSeguridad = "/var/copias", ImageAdquireDeviceID = 2, ImpresoraPDF = "pdf2", ImpresoraTickets = "tk",
                ImpresoraAlbaranes = "alb", IdIdioma1 = "ES", IdIdioma2 = "EN"
            };
        }

        [Fact]
        public void SaveThenLoadReadsEverySettingAndKeepsTheOldFileAsBak()
        {
            using (Carpeta c = new Carpeta())
            {
                uCoreConfig cfg = Ejemplo(c.Ruta);
                // The first save only writes coreConfig.xml; the second finds that file and keeps
                // it as coreConfig.bak, which still holds Login "sa".
                Assert.True(cfg.SaveCoreConfig(c.Ruta, "coreConfig", cfg).Correcto);
                cfg.Login = "otro";
                uRetorno rt = cfg.SaveCoreConfig(c.Ruta, "coreConfig", cfg);
                Assert.True(rt.Correcto, rt.Mensaje);
                Assert.Contains("Login=\"sa\"", File.ReadAllText(c["coreConfig.bak"]));

                uCoreConfig leido = null;
                rt = cfg.LoadCoreConfig(c["coreConfig.xml"], ref leido);
                Assert.True(rt.Correcto, rt.Mensaje);
                // The arrays compare element by element with exact types, so Mandt must come back
                // as a short and ImageAdquireDeviceID as an int.
                Assert.Equal(new object[] { c.Ruta, "127.0.0.1,1433", "miniERP", "integra", "otro", "secreto", (short)7, "PDF", "/opt/gs", "/var/copias", 2,
                        "pdf2", "tk", "alb", "ES", "EN" },
                    new object[] { leido.RutaSistema, leido.Servidor, leido.BaseDATOS, leido.BaseDATOS_Integracion, leido.Login, leido.Pass, leido.Mandt,
                        leido.ImpresoraPredeterminada, leido.Ruta_gsLite, leido.DirectorioCopiasSeguridad, leido.ImageAdquireDeviceID,
                        leido.ImpresoraPDF, leido.ImpresoraTickets, leido.ImpresoraAlbaranes, leido.IdIdioma1, leido.IdIdioma2 });
            }
        }

        [Fact]
        public void AnUnknownAttributeFailsTheLoadButTheKnownOnesAreRead()
        {
            using (Carpeta c = new Carpeta())
            {
                File.WriteAllText(c["raro.xml"], "<?xml version=\"1.0\" encoding=\"utf-8\"?><CoreConfig><Settings Servidor=\"srv\" Color=\"azul\" /></CoreConfig>");
                uCoreConfig leido = new uCoreConfig();
                // leido is both the instance and the ref target, so values read before the failure
                // stay in it.
                uRetorno rt = leido.LoadCoreConfig(c["raro.xml"], ref leido);
                Assert.False(rt.Correcto);
                Assert.Contains("Atributo Desconocido: Color", rt.Mensaje);
                // The unknown attribute fails the load, but Servidor is still read, so reading
                // goes on past the bad attribute.
                Assert.Equal("srv", leido.Servidor);
            }
        }

        [Fact]
        public void AMissingFileGivesAFailedLoad()
        {
            uCoreConfig leido = new uCoreConfig();
            // A fresh Guid in the name makes sure the file does not exist.
            uRetorno rt = leido.LoadCoreConfig(Path.Combine(Path.GetTempPath(), "no-existe-" + System.Guid.NewGuid() + ".xml"), ref leido);
            Assert.False(rt.Correcto);
            Assert.Contains("config File Not found", rt.Mensaje);
        }

        [Fact]
        public void TheConstructorFillsThePrinterDropDownFromWmi()
        {
            // The list is seeded with a value that no printer has, so the test can tell whether
            // the constructor replaced it.
            ImpresoraPredeterminadaDisponibleTypeConverter.SetList(new System.Collections.Generic.List<string> { "vieja" });
            new uCoreConfig();
            var valores = new ImpresoraPredeterminadaDisponibleTypeConverter().GetStandardValues(null).Cast<string>();
            // The drop-down must list the installed printers in the same order; the outcome
            // depends on the printers of the machine running the test.
            Assert.Equal(PrinterSettings.InstalledPrinters.Cast<string>(), valores);
        }
    }
}
