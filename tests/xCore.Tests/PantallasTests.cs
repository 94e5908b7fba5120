/*
 * Opens the library's WinForms screens without showing them to a user: configuration, the
 * expired-program wait, webcam and file image capture. Each test finds controls by name, clicks
 * them with Dialogos.Pulsar, and pumps the message loop with Esperar until the expected state
 * appears. Dialogos answers the message boxes and file dialogs that open meanwhile. Each form
 * reports its close through the callback in uParametroForm, which the tests collect in a list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using xCore.Formulario;
using xCore.Formulario.Funcionales;

namespace xCore.Tests
{
    public class PantallasTests
    {
        /// <summary>Runs the message loop until the condition holds, for a few seconds at most.</summary>
        internal static bool Esperar(Func<bool> condicion, int milisegundos = 5000)
        {
            DateTime limite = DateTime.Now.AddMilliseconds(milisegundos);
            while (!condicion() && DateTime.Now < limite)
            {
                Application.DoEvents();
                // The short sleep keeps the loop from spinning while timers and the camera feed
                // run.
                System.Threading.Thread.Sleep(20);
            }
            return condicion();
        }

        private sealed class ModuloPrueba : uModuleConfig
        {
            public string Ruta;
            /// <summary>
            /// It keeps the path it was given, so the test can check where the module saved its
            /// settings.
            /// </summary>
            public override uRetorno saveConfig(string ruta_) { Ruta = ruta_; return new uRetorno(true); }
        }

        /// <summary>
        /// Single throws when no control, or more than one, has that name.
        /// </summary>
        private static T Control<T>(Form f, string nombre) where T : Control => (T)f.Controls.Find(nombre, true).Single();

        private static IEnumerable<string> Filas(GridItem item) =>
            item.GridItems.Cast<GridItem>().SelectMany(i => i.GridItemType == GridItemType.Property ? new[] { i.PropertyDescriptor.Name } : Filas(i));

        [Fact]
        public void TheConfigurationScreenHidesFieldsSavesReloadsAndReportsItsClose()
        {
            using (Carpeta c = new Carpeta())
            {
                List<uParametroForm> retornos = new List<uParametroForm>();
                // A different Servidor in the global config proves later that saving replaced it
                // with the edited one.
                uSistema.coreConfig = new uCoreConfig { Servidor = "viejo" };
                uCoreConfig cfg = CoreConfigTests.Ejemplo(c.Ruta);
                ModuloPrueba modulo = new ModuloPrueba();
                string[] ocultos = { "IdIdioma1", "IdIdioma2", "DirectorioCopiasSeguridad", "IvaDefaultID" };
                // The fields are shown again, as they are before the first screen opens.
                foreach (string n in ocultos) new uGridPropertyManage(cfg).changeBrowsableAttribute(n, true);
                // The callback adds each uParametroForm the screen reports when it closes.
                ufConfig f = new ufConfig(new uParametroForm(0, "Config", false, true, retornos.Add), cfg, modulo);
                f.Show();
                PropertyGrid grid = Control<PropertyGrid>(f, "propertyGrid_Core");
                GridItem raiz = grid.SelectedGridItem;
                while (raiz.Parent != null) raiz = raiz.Parent;
                List<string> filas = Filas(raiz).ToList();
                Assert.Contains("Servidor", filas);
                // The screen must hide these fields when it opens, even though they were made
                // browsable just before.
                Assert.Empty(filas.Intersect(ocultos));
                Assert.Same(cfg, grid.SelectedObject);
                Assert.Equal(3, Control<TabControl>(f, "tab_ConfigPages").TabPages.Count);

                using (Dialogos d = new Dialogos(DialogResult.OK))
                {
                    Dialogos.Pulsar(f, "btn_Guardar");
                    Assert.Equal(new[] { "Valores Guardados correctamente" }, d.Textos);
                }
                Assert.True(File.Exists(c["coreConfig.xml"]));
                // Saving also sets uSistema.coreConfig from the edited object, so the server
                // changes from "viejo".
                Assert.Equal("127.0.0.1,1433", uSistema.coreConfig.Servidor);
                Assert.Equal(c.Ruta, modulo.Ruta);
                Assert.True(f.IsDisposed);
                // Even after a save, the screen reports its close with Cancelo set.
                Assert.True(Assert.Single(retornos).Cancelo);

                ufConfig sinModulo = new ufConfig(new uParametroForm(0, "Config", false, true, retornos.Add), cfg);
                sinModulo.Show();
                Assert.Equal(2, Control<TabControl>(sinModulo, "tab_ConfigPages").TabPages.Count);
                Dialogos.Pulsar(sinModulo, "btn_Cancelar");
                Assert.Equal(2, retornos.Count);
                // Cancel saves nothing, so no second write happens and no .bak appears.
                Assert.False(File.Exists(c["coreConfig.bak"]));

                sinModulo = new ufConfig(new uParametroForm(0, "Config", false, true, retornos.Add), cfg);
                sinModulo.Show();
                using (Dialogos d = new Dialogos(DialogResult.OK))
                {
                    Dialogos.Pulsar(sinModulo, "btn_Guardar");
                    Assert.Equal(new[] { "Valores Guardados correctamente" }, d.Textos);
                }
            }
        }

        [Fact]
        public void TheExpiredProgramScreenLetsTheUserGoOnWhenTheCountEnds()
        {
            bool corrio = false;
            // A count of 0 lets the user go on at once; the button is enabled once the timer
            // updates the screen.
            ufEsperaProgramaCaducado f = new ufEsperaProgramaCaducado(0, () => corrio = true);
            f.Show();
            Button continuar = Control<Button>(f, "btn_Continuar");
            Assert.True(Esperar(() => continuar.Enabled));
            Assert.Equal("Puede Continuar", Control<Label>(f, "lbl_Conteo").Text);
            // Clicking Continuar runs the callback and closes the form.
            continuar.PerformClick();
            Assert.True(corrio);
            Assert.True(f.IsDisposed);

            // With -17 the screen must refuse to continue; after 1.2 s of pumping the label and
            // the disabled button show it.
            ufEsperaProgramaCaducado bloqueada = new ufEsperaProgramaCaducado(-17, () => corrio = false);
            bloqueada.Show();
            Esperar(() => false, 1200);
            Assert.Equal("Imposible continuar...", Control<Label>(bloqueada, "lbl_Conteo").Text);
            Assert.False(Control<Button>(bloqueada, "btn_Continuar").Enabled);
            bloqueada.Close();
        }

        [Fact]
        public void AWebcamShotReachesTheCallerCroppedToAPortrait()
        {
            List<uParametroForm> retornos = new List<uParametroForm>();
            // The test needs a working camera, since it waits for a live frame.
            ufImageAdquire f = new ufImageAdquire(new uParametroForm(-1, "Foto", false, true, retornos.Add));
            f.Show();
            Dialogos.Pulsar(f, "btn_WebCam");
            Form camara = Application.OpenForms.OfType<ufWebCamCapture>().Single();
            PictureBox video = Control<PictureBox>(camara, "picBox_Imagen");
            // A photo can be taken only after the first frame reaches the picture box.
            Assert.True(Esperar(() => video.Image != null));
            Dialogos.Pulsar(camara, "btn_TomarFoto");
            ListView vistas = Control<ListView>(camara, "listView_VistasImagenes");
            Assert.Single(vistas.Items);
            vistas.Items[0].Selected = true;
            Dialogos.Pulsar(camara, "btn_Seleccionar");
            Assert.True(Esperar(() => f.IsDisposed && camara.IsDisposed));
            Image foto = Assert.IsAssignableFrom<Image>(retornos.First().Objeto);
            // The shot is cropped to a 3:4 portrait at full height: a 480 px tall frame gives 480
            // x 3 / 4 = 360 px of width.
            Assert.Equal(new Size(360, 480), foto.Size);
            Assert.False(retornos.First().Cancelo);
            // The first report carries the photo with Cancelo false, and the last one has Cancelo
            // set.
            Assert.True(retornos.Last().Cancelo);
        }

        [Fact]
        public void AShotAtAnotherSizeIsCroppedToItsPortrait()
        {
            List<uParametroForm> retornos = new List<uParametroForm>();
            ufWebCamCapture camara = new ufWebCamCapture(new uParametroForm(0, "Foto", false, true, retornos.Add), 320, 240, 0);
            camara.Show();
            Assert.True(Esperar(() => Control<PictureBox>(camara, "picBox_Imagen").Image != null));
            Dialogos.Pulsar(camara, "btn_Seleccionar");
            Assert.True(Esperar(() => camara.IsDisposed));
            Image foto = Assert.IsAssignableFrom<Image>(retornos.First().Objeto);
            Assert.Equal(new Size(180, 240), foto.Size);
            // A pixel near the right edge of the crop must hold picture content, not black.
            Assert.NotEqual(Color.FromArgb(0, 0, 0).ToArgb(), ((Bitmap)foto).GetPixel(175, 120).ToArgb());
        }

        [Fact]
        public void APictureChosenFromAFileReachesTheCaller()
        {
            using (Carpeta c = new Carpeta())
            using (Dialogos d = new Dialogos { Fichero = c["foto.jpg"] })
            {
                new Bitmap(120, 90).Save(c["foto.jpg"], System.Drawing.Imaging.ImageFormat.Jpeg);
                List<uParametroForm> retornos = new List<uParametroForm>();
                ufImageAdquire f = new ufImageAdquire(new uParametroForm(-1, "Foto", false, true, retornos.Add));
                f.Show();
                Dialogos.Pulsar(f, "btn_Browse");
                Assert.True(Esperar(() => f.IsDisposed));
                // A picture from a file arrives at its own 120x90 size, with no portrait crop.
                Assert.Equal(new Size(120, 90), Assert.IsAssignableFrom<Image>(retornos.First().Objeto).Size);
                Assert.True(retornos.Last().Cancelo);
            }
        }

        [Fact]
        public void WithoutACameraTheCaptureSaysSoAndCloses()
        {
            using (Dialogos d = new Dialogos(DialogResult.OK))
            {
                // The test expects the last argument, 1, to select no existing camera, so the
                // screen shows its message and closes.
                ufWebCamCapture f = new ufWebCamCapture(new uParametroForm(0, "Foto"), 640, 480, 1);
                f.Show();
                // With no frame there is no photo to take.
                Control<Button>(f, "btn_TomarFoto").PerformClick();
                Assert.Empty(Control<ListView>(f, "listView_VistasImagenes").Items);
                Assert.True(Esperar(() => f.IsDisposed));
                // Only one message box appears, with the no-camera text.
                Assert.Equal(new[] { "No hay ninguna camara instalada" }, d.Textos);
            }
        }
    }
}
