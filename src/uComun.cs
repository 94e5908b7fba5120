/*
 * Static helpers on top of xComun. The date and decimal conversions fall back to
 * uSistema.FechaCERO or 0 instead of throwing. The error-report methods write to the console only
 * when the productivo flag is false. The image helpers compare images and resize them, with an
 * optional text watermark. Dates are formatted with uSistema.cultureProgram but parsed with
 * uSistema.cultureBDDs, so passing a value through both converts between those two cultures. Image
 * comparison checks the bytes from xComun.imageToByteArray, and imageTransform redraws the source
 * into a new bitmap and returns an image decoded from a JPEG memory stream.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace xCore
{
    /// <summary>
    /// Se han aplicado marcas de version de uCore bajo este contexto:
    /// Las marcas de version son gestionadas por el despliegue de la aplicacion concreta.
    /// 0. Nuevas clases para implementar uCore todos los programas tienen que empezar por 'u' para desambiguar en la compilacion los metodos que se repiten a proposito de las dos window de la aplicacion y poder compilar de forma oculta las dos
    /// 1. Instrucciones Comun: De la 1 xx a la 199, 4 Lineas por cada instruccion(appClassName,uCore version, funcName, comment)                
    /// </summary>
    public class uComun : xComun
    {

        #region Static methods

        /// <summary>
        /// Formats with uSistema.cultureProgram; if the conversion throws, returns
        /// uSistema.FechaCERO formatted the same way, so the caller always gets a string.
        /// </summary>
        public static string FechaTOstring(DateTime fecha)
        {
            try
            {
                return Convert.ToString(fecha, uSistema.cultureProgram);
            }
            catch
            {
                return Convert.ToString(uSistema.FechaCERO, uSistema.cultureProgram);
            }
        }
        /// <summary>
        /// Parses with the database culture uSistema.cultureBDDs, not the program culture; text
        /// that cannot be read as a date returns uSistema.FechaCERO instead of an exception.
        /// </summary>
        public static DateTime stringTOfecha(String fecha)
        {
            try
            {
                return Convert.ToDateTime(fecha, uSistema.cultureBDDs);
            }
            catch
            {
                return uSistema.FechaCERO;
            }
        }

        /// <summary>
        /// Makes the separator match the host's before parsing: when separadorDecimalHOST is "."
        /// every comma becomes a point, otherwise every point becomes a comma. Example with host
        /// ".": "12,50" becomes "12.50" and parses to 12.50.
        /// </summary>
        public static decimal parseDecimal(String valor_)
        {
            decimal res;
            res = 0;
            String pasoValor;

            if (uSistema.separadorDecimalHOST == ".") pasoValor = valor_.Replace(",", "."); else pasoValor = valor_.Replace(".", ",");

            // Text that still fails TryParse yields 0, so a real zero and an unreadable value give
            // the same result.
            if (!(Decimal.TryParse(pasoValor, out res)))
                res = 0;

            return res;

        }





        #endregion


        #region mensaje errores tratados, permite una rapida diagnosis de errores

        /// <summary>
        /// Writes nothing when productivo is true. Otherwise the enum_errores value picks a label,
        /// and the line is detalle, the label, the module and the exception text. Any other enum
        /// value uses the "unknown module" wording, which leaves the module out.
        /// </summary>
        public static void _mensaje_error(Exception ex, uClassSign modulo, enum_errores tipoError, String detalle)
        {
            if (!productivo)
                switch (tipoError)
                {
                    case enum_errores.com_TIPOS:
                        Console.WriteLine(detalle + " --> Excepcion controlada Tipos, en modulo: " + modulo + " -->" + ex.ToString());
                        break;
                    case enum_errores.NULO:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Nulo, en modulo: " + modulo + " -->" + ex.ToString());
                        break;
                    case enum_errores.CONVERSION:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Conversion, en modulo: " + modulo + " -->" + ex.ToString());
                        break;
                    case enum_errores.dataBASE:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Base de Datos, en modulo: " + modulo + " -->" + ex.ToString());
                        break;
                    default:
                        Console.WriteLine(detalle + " --> Excepcion controlada en modulo desconocido, revisar por favor -->" + ex.ToString());
                        break;
                }
        }
        /// <summary>
        /// Same output as the Exception overload, but the exception text and module name arrive as
        /// strings and are appended as given.
        /// </summary>
        public static void _mensaje_error(String ex, String modulo, enum_errores tipoError, String detalle)
        {
            if (!productivo)
                switch (tipoError)
                {
                    case enum_errores.com_TIPOS:
                        Console.WriteLine(detalle + " --> Excepcion controlada Tipos, en modulo: " + modulo + " -->" + ex);
                        break;
                    case enum_errores.NULO:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Nulo, en modulo: " + modulo + " -->" + ex);
                        break;
                    case enum_errores.CONVERSION:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Conversion, en modulo: " + modulo + " -->" + ex);
                        break;
                    case enum_errores.dataBASE:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Base de Datos, en modulo: " + modulo + " -->" + ex);
                        break;
                    default:
                        Console.WriteLine(detalle + " --> Excepcion controlada en modulo desconocido, revisar por favor -->" + ex);
                        break;
                }
        }
        /// <summary>
        /// Like the underscore overloads, but the module is any object, shown through
        /// obj.ToString().
        /// </summary>
        public static void mensaje_error(Exception ex, Object obj, enum_errores tipoError, String detalle)
        {
            if (!productivo)
                switch (tipoError)
                {
                    case enum_errores.com_TIPOS:
                        Console.WriteLine(detalle + " --> Excepcion controlada Tipos, en modulo: " + obj.ToString() + " -->" + ex.ToString());
                        break;
                    case enum_errores.NULO:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Nulo, en modulo: " + obj.ToString() + " -->" + ex.ToString());
                        break;
                    case enum_errores.CONVERSION:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Conversion, en modulo: " + obj.ToString() + " -->" + ex.ToString());
                        break;
                    case enum_errores.dataBASE:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Base de Datos, en modulo: " + obj.ToString() + " -->" + ex.ToString());
                        break;
                    default:
                        Console.WriteLine(detalle + " --> Excepcion controlada en modulo desconocido, revisar por favor -->" + ex.ToString());
                        break;
                }
        }
        /// <summary>
        /// Most general overload: both the exception and the module are objects printed with
        /// ToString(). When the first argument is an Exception, overload resolution picks the
        /// Exception overload because it matches more closely.
        /// </summary>
        public static void mensaje_error(Object ex, Object modulo, enum_errores tipoError, String detalle)
        {
            if (!productivo)
                switch (tipoError)
                {
                    case enum_errores.com_TIPOS:
                        Console.WriteLine(detalle + " --> Excepcion controlada Tipos, en modulo: " + modulo.ToString() + " -->" + ex.ToString());
                        break;
                    case enum_errores.NULO:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Nulo, en modulo: " + modulo.ToString() + " -->" + ex.ToString());
                        break;
                    case enum_errores.CONVERSION:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Conversion, en modulo: " + modulo.ToString() + " -->" + ex.ToString());
                        break;
                    case enum_errores.dataBASE:
                        Console.WriteLine(detalle + " --> Excepcion controlada de Base de Datos, en modulo: " + modulo.ToString() + " -->" + ex.ToString());
                        break;
                    default:
                        Console.WriteLine(detalle + " --> Excepcion controlada en modulo desconocido, revisar por favor -->" + ex.ToString());
                        break;
                }
        }


        #endregion


        #region Metodos para comparar imagenes

        /// <summary>
        /// Equal only when both arrays are non-null, have the same length and match byte by byte;
        /// two nulls, or arrays of different lengths, give false. The loop returns at the first
        /// differing byte.
        /// </summary>
        public static bool CompareByteArray(byte[] source, byte[] target)
        {

            if (source != null && target != null && source.Length == target.Length)
            {

                for (long i = 0; i < source.Length; i++)
                {

                    if (source[i] != target[i])
                        return false;
                }

                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Compares the bytes produced by xComun.imageToByteArray, not decoded pixels, so the
        /// result depends on how that method encodes each image.
        /// </summary>
        public static bool imagesEquals(System.Drawing.Image ima1, System.Drawing.Image ima2)
        {
            byte[] imagedata1 = xComun.imageToByteArray(ima1);
            byte[] imagedata2 = xComun.imageToByteArray(ima2);

            if (CompareByteArray(imagedata1, imagedata2)) return true;
            else return false;
        }



        /// <summary>
        /// Returns a new JPEG-encoded image of the requested size. With mantainAspectRario the
        /// image is scaled to fit inside sizeX by sizeY; without it the image is stretched to
        /// exactly that size. In both cases marcaAgua can add a line of text near the bottom.
        /// </summary>
        public static System.Drawing.Image imageTransform(System.Drawing.Image imagen_, int sizeX, int sizeY, bool mantainAspectRario, bool marcaAgua, string textoMarcaAgua)
        {
            float nPercent = 0;

            System.Drawing.Bitmap bmDestino;
            using System.Drawing.Pen myPen = new System.Drawing.Pen(System.Drawing.Brushes.White, 1);

            System.Drawing.Graphics grDestino;
            System.IO.MemoryStream ms = new MemoryStream();
            if (mantainAspectRario)
            {
                // The scale comes from the side that overflows the box most, so the result fits
                // inside it. Example: an 800x600 source into 200x200 gives 800/200 = 4 > 600/200 =
                // 3, so nPercent = 200/800 = 0.25 and the output is 200x150.
                if (((float)imagen_.Width / sizeX) > ((float)imagen_.Height / sizeY)) nPercent = sizeX / (float)imagen_.Size.Width;
                else nPercent = sizeY / (float)imagen_.Size.Height;
                sizeX = (int)(imagen_.Width * nPercent);
                sizeY = (int)(imagen_.Height * nPercent);
                bmDestino = new System.Drawing.Bitmap(sizeX, sizeY);

                grDestino = System.Drawing.Graphics.FromImage(bmDestino);

                grDestino.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                grDestino.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                grDestino.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                grDestino.DrawImage(bmDestino, 0, 0, bmDestino.Width, bmDestino.Height);
                grDestino.DrawImage(imagen_, 0, 0, sizeX, sizeY);

                // Watermark text is drawn 10 px from the left and 30 px above the bottom edge, in
                // Arial 15 with colour (54,60,74); the stretched branch uses size 20 instead.
                if (marcaAgua)
                {
                    using System.Drawing.Brush br = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(54, 60, 74));
                    using System.Drawing.Font fuente = new System.Drawing.Font("Arial", 15);
                    grDestino.DrawString(textoMarcaAgua, fuente, br, 10, sizeY - 30);
                }

                // Encoding to JPEG here means the returned image is always a JPEG-decoded copy,
                // whatever the source format was.
                bmDestino.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            else //Aqui entra cuando hace un Thum de la foto
            {
                // Stretches the source to exactly sizeX by sizeY, ignoring its aspect ratio.
                bmDestino = new System.Drawing.Bitmap(sizeX, sizeY);

                grDestino = System.Drawing.Graphics.FromImage(bmDestino);

                grDestino.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                grDestino.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                grDestino.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                grDestino.DrawImage(bmDestino, 0, 0, bmDestino.Width, bmDestino.Height);
                grDestino.DrawImage(imagen_, 0, 0, sizeX, sizeY);

                if (marcaAgua)
                {
                    using System.Drawing.Brush br = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(54, 60, 74));
                    using System.Drawing.Font fuente = new System.Drawing.Font("Arial", 20);
                    grDestino.DrawString(textoMarcaAgua, fuente, br, 10, sizeY - 30);
                }

                bmDestino.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            }

            // The graphics and bitmap can be released here because the returned image is decoded
            // from ms, not from bmDestino. The stream itself stays open, as Image.FromStream needs
            // it for as long as the image is used.
            grDestino.Dispose();
            bmDestino.Dispose();
            return System.Drawing.Image.FromStream(ms);
        }

        #endregion

        #region nulosGestionados

        private bool call_back_ThumbNail_FAIL() { return true; }
        #endregion


        public enum enumUClase
        {
            uCentro,
            uCentroFactura,
            uGrupo,
            uPais,
            uTipoIva,
            uMoneda,
        }

    }
}
