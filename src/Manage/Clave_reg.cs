/*
 * Describes one registry value for cRegistro to read, write or delete: which base key, which
 * subkey path under it, which value name, what data and what value kind.
 */
using Microsoft.Win32;

namespace xCore.Manage
{
    /// <summary>
    /// Summary descripción de Clave_reg
    /// </summary>
    public class Clave_reg
    {

        private string descripcion;
        /// <summary>
        /// Base key that Ruta is opened or created under. cRegistro calls OpenSubKey on it outside
        /// any try block, so it must be set before Read.
        /// </summary>
        private Microsoft.Win32.RegistryKey key;
        private Microsoft.Win32.RegistryValueKind tipo;
        private string ruta;
        private object valor;
        private string clave;

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public Microsoft.Win32.RegistryKey Key
        {
            get { return key; }
            set { key = value; }
        }
        public Microsoft.Win32.RegistryValueKind Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }
        public string Ruta
        {
            get { return ruta; }
            set { ruta = value; }
        }
        public object Valor
        {
            get { return valor; }
            set { valor = value; }
        }
        public string Clave
        {
            get { return clave; }
            set { clave = value; }
        }


    }//eof class
}
