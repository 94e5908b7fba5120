/*
 * Draws uImpresionBase's report pieces on an 800x1100 bitmap whose Graphics works in millimetres,
 * then checks pixel colours at millimetre points. Each drawing call gets the PrintPageEventArgs
 * built in the constructor, so the coordinates the tests pass are millimetres on a 210x297 page.
 * Pixel turns those millimetres into bitmap pixels; Cerca and ColorEn build their checks on it.
 */
using System.Drawing;
using System.Linq;
using System.Drawing.Printing;
using Xunit;
using xCore.ucFuncionales;

namespace xCore.Tests
{
    public class ImpresionTests
    {
        private readonly Bitmap hoja = new Bitmap(800, 1100);
        private PrintPageEventArgs pagina;

        public ImpresionTests()
        {
            Graphics g = Graphics.FromImage(hoja);
            g.Clear(Color.White);
            g.PageUnit = GraphicsUnit.Millimeter;
            // Both rectangles are 210x297, matching millimetre units on an A4 page.
            pagina = new PrintPageEventArgs(g, new Rectangle(0, 0, 210, 297), new Rectangle(0, 0, 210, 297), new PageSettings());
        }

        /// <summary>The pixel at a point given in millimetres.</summary>
        private Color Pixel(float x, float y)
        {
            // Flush makes pending drawing reach the bitmap before a pixel is read.
            pagina.Graphics.Flush();
            // Millimetres to pixels is mm x dpi / 25.4; at 96 dpi, 40 mm gives 151 px.
            return hoja.GetPixel((int)(x * pagina.Graphics.DpiX / 25.4f), (int)(y * pagina.Graphics.DpiY / 25.4f));
        }

        /// <summary>The pixels within 0.3 mm of a point: thin lines fall on one of them.</summary>
        private Color[] Cerca(float x, float y) =>
            (from i in Enumerable.Range(-3, 7) from j in Enumerable.Range(-3, 7) select Pixel(x + i * 0.1f, y + j * 0.1f)).ToArray();

        /// <summary>Asserts the colour at a point given in millimetres.</summary>
        private void ColorEn(Color esperado, float x, float y) => Assert.Equal(esperado.ToArgb() & 0xFFFFFF, Pixel(x, y).ToArgb() & 0xFFFFFF);

        [Fact]
        public void ThePageIsDrawnWithHeaderSectionsTotalsAndFooter()
        {
            using (Carpeta c = new Carpeta())
            {
                DiccionarioTests.Escribir(c, "P1", "<translations><frase idFrase=\"Pagado\" value=\"Paid\" /><frase idFrase=\"Detalle\" value=\"Detail\" /></translations>");
                DiccionarioTests.Escribir(c, "P2", "<translations><frase idFrase=\"Pagado\" value=\"Pagado\" /><frase idFrase=\"Detalle\" value=\"Detalle\" /></translations>");
                uSistema.diccionarios.RemoveAll(d => d.IdIdioma == "P1" || d.IdIdioma == "P2");
                // Once loaded, the dictionaries stay in the static list, so the rest of the test
                // can use them after the folder is deleted.
                Assert.True(uSistema.cargarDiccionario("P1").Correcto);
                Assert.True(uSistema.cargarDiccionario("P2").Correcto);
            }
            // Brocha is the fill the test later expects in the section header.
            uImpresionBase impresion = new uImpresionBase { idIdioma1 = "P1", idIdioma2 = "P2", Brocha = Brushes.LightBlue };
            Bitmap logo = new Bitmap(300, 100);
            using (Graphics g = Graphics.FromImage(logo)) g.Clear(Color.Red);
            uCentro empresa = new uCentro("001", "Central", "C/ Uno", "C/ Dos", "ES", "911", "Ana", "600", "B123", "Razon", "Comercial", "28001", "a@b.es", "", "u", "u", true, "EUR", "", false);

            // The logo is plain red, so red pixels at (40,20) and (112,36) show that it was drawn
            // across that span.
            impresion.generate_cabecera(ref pagina, ref empresa, logo, new PointF(20, 10));
            ColorEn(Color.Red, 40, 20);
            ColorEn(Color.Red, 112, 36);
            // The test expects dark blue 39 mm below the header origin.
            ColorEn(Color.DarkBlue, 60, 10 + 39);

            impresion.generate_cabeceraSeccion(ref pagina, "Detalle", new PointF(20, 60), new SizeF(170, 10));
            // The section box spans x 20 to 190 and y 60 to 70, so (185,68) falls inside it and
            // must carry the LightBlue Brocha.
            ColorEn(Color.LightBlue, 185, 68);
            impresion.generate_subtotalSECCION(ref pagina, new PointF(20, 80), "Total", 12.345m);
            ColorEn(Color.LightGray, 40, 83);
            impresion.generate_piePaginaSite(ref pagina, "www.ejemplo.es", new PointF(20, 270));
            ColorEn(Color.LightGray, 22, 272);

            impresion.generate_cuadroSello(ref pagina, new PointF(100, 150));
            // A dark pixel near (120,162) with white at (125,162) means the stamp box is an
            // outline, not a filled area.
            Assert.Contains(Cerca(120, 162), x => x.GetBrightness() < 0.8f);
            ColorEn(Color.White, 125, 162);
            impresion.makePoint(ref pagina, new uImpresionElemento { Contenido = Color.Green, Posicion = new PointF(50, 200), Apartado = "A" });
            // Anti-aliasing blurs thin strokes, so the check only asks for some nearby pixel whose
            // green exceeds red and blue by more than 50.
            Assert.Contains(Cerca(69.5f, 210), x => x.G > x.R + 50 && x.G > x.B + 50);

            impresion.generate_textoLateral(ref pagina, new Font("Arial", 8), new PointF(5, 0), "Texto lateral");
            // The side text is drawn rotated, and the transform must be reset to identity
            // afterwards, or every later drawing would come out rotated.
            Assert.True(pagina.Graphics.Transform.IsIdentity);
            Assert.Equal("Paid", impresion.Traducir("Pagado", "P1"));

            // A long value in a horizontal cell is cut to the cell's 150 pixels.
            Bitmap celda = new Bitmap(400, 30);
            using (Graphics g = Graphics.FromImage(celda))
            {
                g.Clear(Color.White);
                PrintPageEventArgs pc = new PrintPageEventArgs(g, new Rectangle(0, 0, 400, 30), new Rectangle(0, 0, 400, 30), new PageSettings());
                Font f = new Font("Arial", 10);
                // This Graphics keeps its default units, so the 150x30 cell is measured in pixels
                // of the 400x30 bitmap.
                impresion.makeCuadroMultiLanguageHorizontal("Pagado", "P1", null, new string('W', 40), new SizeF(150, 30), new PointF(0, 0), ref pc, f, f, f, 0,
                    StringAlignment.Near, StringAlignment.Near, 2, 2, false, "", true);
            }
            // Dark pixels at x = 100 show that the text starts inside the cell.
            Assert.Contains(Enumerable.Range(0, 30).Select(y => celda.GetPixel(100, y)), x => x.GetBrightness() < 0.5f);
            // Range(160, 240) covers x 160 to 399, which must stay white, since the forty Ws are
            // cut at the cell's 150 pixels.
            Assert.All(from x in Enumerable.Range(160, 240) from y in Enumerable.Range(0, 30) select celda.GetPixel(x, y), x => Assert.True(x.GetBrightness() > 0.9f));
            Assert.Equal("Cant Translate: Sello -> P1", impresion.Traducir("Sello", "P1"));
        }

        [Fact]
        public void LongTextIsCutToTheWidth()
        {
            uImpresionBase impresion = new uImpresionBase();
            Font fuente = new Font("Arial", 10);
            string largo = "Un texto bastante largo que no cabe en el ancho del cuadro";
            // The page works in millimetres, so the limit is 30 mm.
            string corto = impresion.cortarCadenaXAnchoMaximo(ref pagina, largo, fuente, 30);
            Assert.StartsWith(corto, largo);
            Assert.True(corto.Length < largo.Length);
            Assert.True(pagina.Graphics.MeasureString(corto, fuente).Width <= 30);
            // The result is the longest prefix that fits, because one more character already
            // measures wider than 30.
            Assert.True(pagina.Graphics.MeasureString(largo.Substring(0, corto.Length + 1), fuente).Width > 30);
            // A width of 0 leaves room for nothing and gives "".
            Assert.Equal("", impresion.cortarCadenaXAnchoMaximo(ref pagina, largo, fuente, 0));
        }
    }
}
