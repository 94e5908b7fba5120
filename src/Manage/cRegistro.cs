using System;
using Microsoft.Win32;


namespace xCore.Manage
{
    /// <summary>
    /// Summary descripción de cRegistro ó registro
    /// </summary>
    public class cRegistro
    {



        #region <Metodos>
        /// <summary>
        /// Actualizar una clave
        /// </summary>
        /// <param name=""></param>
        public string actualizar(ref Clave_reg clave)
        {
            // Read returning null covers both a missing subkey and a missing value, so both are
            // reported as "creada".
            string resultado = "";
            if (this.Read(ref clave) == null)
            {
                // Write's result ("correcto" or the error text) is appended, so the text reports a
                // failure even when the key was not written.
                resultado = "clave: " + clave.Clave + " creada " + this.Write(ref clave);
            }
            else
            {
                resultado = "clave: " + clave.Clave + " actualizada " + this.Write(ref clave);
            }
            return resultado;
        }



        /// <summary>
        /// Property Get or Set for ShowError (default -> true)
        /// </summary>
        public bool ShowError
        {
            get { return showError; }
            set { showError = value; }
        }
        /// <summary>
        /// Property  for SubKey ( to get Value Count )
        /// </summary>
        public string SubKey
        {
            get { return subKey; }
            set { subKey = value; }
        }
        /// <summary>
        /// /Property  for BaseRegistryKey ( to get Subkey Count )
        /// </summary>
        public Microsoft.Win32.RegistryKey BaseRegistryKey
        {
            get
            { return baseRegistryKey; }
            set { baseRegistryKey = value; }
        }

        /// <summary>
        /// apunta a la base en la clave de arranque
        /// </summary>
        /// <param name="clave"></param>
        public void apuntar(ref Clave_reg clave)
        {

            // Sets the base key and subkey that DeleteSubKeyTree and ValueCount use; methods
            // taking a Clave_reg ignore these fields.
            this.baseRegistryKey = clave.Key;
            this.subKey = clave.Ruta;
        }
        /// <summary>
        /// lee la clave del registro asociada a clave_reg
        /// </summary>
        /// <param name="clave"></param>
        /// <returns></returns>
        public object Read(ref Clave_reg clave)
        {

            Microsoft.Win32.RegistryKey rk = clave.Key;
            // OpenSubKey opens read-only and returns null when the path does not exist.
            using Microsoft.Win32.RegistryKey sk1 = rk.OpenSubKey(clave.Ruta);
            if (sk1 == null)
            {
                return null;
            }
            else
            {
                try
                {
                    return sk1.GetValue(clave.Clave);
                }
                catch (Exception e)
                {
                    this.ShowErrorMessage(e, "Reading registry " + clave.Clave.ToUpper());
                    return null;
                }
            }
        }
        /// <summary>
        /// escribe la clave en el registro
        /// </summary>
        /// <param name="clave"></param>
        /// <returns></returns>
        public object Write(ref Clave_reg clave)
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = clave.Key;
                // CreateSubKey opens the path for writing and creates any missing levels, so
                // writing never needs the path beforehand.
                using Microsoft.Win32.RegistryKey sk1 = rk.CreateSubKey(clave.Ruta);
                // clave.Tipo must suit clave.Valor, e.g. DWord needs an integer; a mismatch throws
                // and comes back as the error text.
                sk1.SetValue(clave.Clave, clave.Valor, clave.Tipo);
                return "correcto";
            }
            catch (Exception errores)
            {
                return "error en-> " + errores;
            }


        }

        /// <summary>
        ///  deletes the specified key
        /// </summary>
        /// <param name="clave">parameters: key name</param>
        public string DeleteKey(ref Clave_reg clave)
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = clave.Key;
                // Opened for writing; a missing path gives "inexistente" and is not created.
                using Microsoft.Win32.RegistryKey sk1 = rk.OpenSubKey(clave.Ruta, true);
                if (sk1 == null) return "inexistente";
                // DeleteValue throws when the value does not exist, which lands in the catch.
                sk1.DeleteValue(clave.Clave);
                return "OK";
            }
            catch (Exception e)
            {
                return "error inexistente " + e.Message;
            }
        }

        /// <summary>
        ///  deletes the subkey
        /// </summary>
        public bool DeleteSubKeyTree()
        {

            try
            {
                Microsoft.Win32.RegistryKey rk = baseRegistryKey, sk1;
                sk1 = rk.OpenSubKey(this.subKey);
                // The subkey tree is deleted only after it opens; a missing subkey still returns
                // true.
                if (sk1 != null) using (sk1) rk.DeleteSubKeyTree(this.subKey);
                return true;
            }
            catch (Exception e)
            {
                this.ShowErrorMessage(e, "Deleting SubKey " + this.subKey);
                return false;
            }
        }


        /// <summary>
        /// retorna la cantidad de subclaves de la clave
        /// </summary>
        /// <param name="clave"></param>
        /// <returns></returns>
        public int SubKeyCount(ref Clave_reg clave)
        {

            try
            {
                Microsoft.Win32.RegistryKey rk = clave.Key;
                Microsoft.Win32.RegistryKey sk1;
                sk1 = rk.OpenSubKey(clave.Ruta);
                if (sk1 != null) using (sk1) return sk1.SubKeyCount;
                return 0;
            }
            catch (Exception e)
            {
                // The message uses this.subKey, not clave.Ruta, the path actually read.
                this.ShowErrorMessage(e, "Retriving subkeys of " + this.subKey);
                return 0;
            }


        }


        /// <summary>
        /// retorna la cantidad de registros de la clave
        /// </summary>
        /// <returns></returns>
        public int ValueCount()
        {

            try
            {
                Microsoft.Win32.RegistryKey rk = baseRegistryKey;
                Microsoft.Win32.RegistryKey sk1;
                sk1 = rk.OpenSubKey(this.subKey);
                if (sk1 != null) using (sk1) return sk1.ValueCount;
                return 0;
            }
            catch (Exception e)
            {
                this.ShowErrorMessage(e, "Retriving keys of " + this.subKey);
                return 0;
            }
        }


        /// <summary>
        /// Lista las subclaves de una clave
        /// </summary>
        /// <param name="clave">clave__reg</param>
        public string[] devolver_lista_subclaves(ref Clave_reg clave)
        {
            Microsoft.Win32.RegistryKey rk = clave.Key;
            Microsoft.Win32.RegistryKey sk1;
            sk1 = rk.OpenSubKey(clave.Ruta);
            // A path that does not exist has no subkeys.
            if (sk1 == null) return new string[0];
            using (sk1) return sk1.GetSubKeyNames();

        }

        /// <summary>
        /// Shows the error message
        /// </summary>
        /// <param name="e">e as an Exception</param>
        /// <param name="Title">Title of the messagebar</param>
        private void ShowErrorMessage(Exception e, string Title)
        {
        }


        #endregion
        // whether to show or hide error messages (default is true)
        private bool showError = true;
        // stores the name of the subKey that you want to access
        private string subKey = "";
        // stores the reference to the required base Registry key
        private RegistryKey baseRegistryKey = Microsoft.Win32.Registry.LocalMachine;







    }//eof class
}
