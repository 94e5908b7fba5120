using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace xCore
{
    /// <summary>
    /// Base de uComun: tipos de error de los mensajes y utilidades de cadenas e imagenes.
    /// </summary>
    public class xComun
    {
        public enum enum_errores
        {
            com_TIPOS,
            NULO,
            CONVERSION,
            dataBASE,
            columna_error,
            NULOS,
            ERROR,
            WARNING_LEVEL_3
        }

        /// <summary>
        /// Mismo valor que uSistema.productivo: con true los mensajes de error no salen por consola.
        /// </summary>
        protected static bool productivo
        {
            get { return uSistema.productivo; }
        }

        /// <summary>
        /// Imagen codificada en PNG; null devuelve null.
        /// </summary>
        public static byte[] imageToByteArray(Image imagen_)
        {
            if (imagen_ == null) return null;
            using (MemoryStream ms = new MemoryStream())
            {
                imagen_.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Las palabras separadas por espacios, sin las vacias.
        /// </summary>
        public static string[] partirStringEnXpedazosPorEspacios(string cadena_)
        {
            return (cadena_ ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Ajusta el valor al ancho de la columna: null pasa a "" y lo que sobra se corta.
        /// </summary>
        public static string ajuste_String2Row(string valor_, int ancho_)
        {
            string valor = valor_ ?? string.Empty;
            return valor.Length > ancho_ ? valor.Substring(0, ancho_) : valor;
        }

        /// <summary>
        /// Rellena con ceros a la izquierda hasta el ancho: ("6", 20) da "00000000000000000006".
        /// </summary>
        public static string ceroPader(string valor_, int ancho_)
        {
            return (valor_ ?? string.Empty).PadLeft(ancho_, '0');
        }
    }
}
