/*
 * Checks uComun and xComun helpers: date and decimal conversion under the program's culture
 * settings, string cutting and splitting, image comparison and resizing, error messages on the
 * console, and the display text of uCItem and uCentro. The decimal and error-message tests change
 * static uSistema settings and restore them in finally blocks, because every test in the assembly
 * shares those statics.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace xCore.Tests
{
    public class ComunTests
    {
        [Fact]
        public void DatesAndDecimalsFollowTheProgramCultures()
        {
            DateTime d = new DateTime(2024, 3, 5, 10, 20, 30);
            Assert.Equal(Convert.ToString(d, uSistema.cultureProgram), uComun.FechaTOstring(d));
            // The test expects month before day, so "03/05/2024" reads as 5 March.
            Assert.Equal(d, uComun.stringTOfecha("03/05/2024 10:20:30"));
            // Text that is not a date gives uSistema.FechaCERO instead of throwing.
            Assert.Equal(uSistema.FechaCERO, uComun.stringTOfecha("no es fecha"));

            string host = uSistema.separadorDecimalHOST;
            try
            {
                // With the host separator set to a dot, a comma in the input must still be read as
                // the decimal mark, giving 1.5; text that is no number gives 0.
                uSistema.separadorDecimalHOST = ".";
                Assert.Equal(1.5m, uComun.parseDecimal("1,5"));
                Assert.Equal(0m, uComun.parseDecimal("abc"));
            }
            finally { uSistema.separadorDecimalHOST = host; }
        }

        [Fact]
        public void StringHelpersCutPadAndSplit()
        {
            // The text is cut to the length given; shorter text comes back as it is, and null
            // comes back as "".
            Assert.Equal("abc", xComun.ajuste_String2Row("abcdef", 3));
            Assert.Equal("ab", xComun.ajuste_String2Row("ab", 3));
            Assert.Equal("", xComun.ajuste_String2Row(null, 3));
            // Leading, trailing and repeated spaces produce no empty pieces.
            Assert.Equal(new[] { "uno", "dos" }, xComun.partirStringEnXpedazosPorEspacios("  uno   dos "));
        }

        [Fact]
        public void ImagesCompareByContentAndResizeKeepingTheAspect()
        {
            Assert.True(uComun.CompareByteArray(new byte[0], new byte[0]));
            // Two nulls count as different, while two empty arrays count as equal.
            Assert.False(uComun.CompareByteArray(null, null));
            Assert.False(uComun.CompareByteArray(new byte[] { 1 }, new byte[] { 2 }));

            Bitmap a = new Bitmap(8, 8), b = new Bitmap(8, 8);
            // Two blank bitmaps of the same size are equal by pixels; one changed pixel is enough
            // to make them differ.
            Assert.True(uComun.imagesEquals(a, b));
            b.SetPixel(3, 3, Color.Red);
            Assert.False(uComun.imagesEquals(a, b));

            Image grande = new Bitmap(800, 600);
            // Fitting 800x600 into 200x200 with the aspect kept scales by min(200/800, 200/600) =
            // 0.25, giving 200x150.
            Image reducida = uComun.imageTransform(grande, 200, 200, true, true, "marca");
            Assert.Equal(new Size(200, 150), reducida.Size);
            // The two calls differ only in the last two arguments, and the test expects different
            // pixels.
            Assert.False(uComun.imagesEquals(reducida, uComun.imageTransform(grande, 200, 200, true, false, "")));
            // With the third argument false the image is stretched to the exact 50x40.
            Assert.Equal(new Size(50, 40), uComun.imageTransform(grande, 50, 40, false, false, "").Size);
        }

        [Fact]
        public void ErrorMessagesReachTheConsoleOnlyOutsideProduction()
        {
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                uComun.mensaje_error("fallo", new uClassSign("cModulo", DateTime.Today), xComun.enum_errores.dataBASE, "detalle");
                // With productivo set, the second message must not reach the console, so the
                // captured output holds only the first line.
                uSistema.productivo = true;
                uComun.mensaje_error("oculto", "cModulo", xComun.enum_errores.NULO, "detalle");
            }
            finally
            {
                uSistema.productivo = false;
                Console.SetOut(consola);
            }
            // The line reads detail, then the text for the error kind, the module name and the
            // message.
            Assert.Equal("detalle --> Excepcion controlada de Base de Datos, en modulo: cModulo -->fallo" + Environment.NewLine, salida.ToString());
        }

        [Fact]
        public void ItemsAndCentresShowTheirFields()
        {
            // The description is trimmed of its spaces.
            Assert.Equal("Madrid", new uCItem(5, " Madrid ").ToString());
            // In descripCodigoSTR mode the text is the description, then " - ", then the code.
            Assert.Equal("Madrid - M1", new uCItem("M1", "Madrid").ToString(uCItem.enum_modo_visualizacion.descripCodigoSTR));

            uCentro centro = new uCentro("001", "Central", "C/ Uno", "", "ES", "911", "Ana", "600", "B123", "Razon", "Comercial", "28001", "a@b.es", "lateral", "u1", "u2", true, "EUR", "site", false);
            Assert.Equal("001", centro[0]);
            Assert.Equal("Central", centro["Descripcion"]);
            Assert.Equal("B123", centro["CIF"]);
            // Field names are matched by case, so "cif" finds nothing and gives "".
            Assert.Equal("", centro["cif"]);
            // A centre built from only a code has empty fields.
            Assert.Equal("", new uCentro("002")["Descripcion"]);
        }
    }
}
