using System.Text;
using System;
using System.IO;
using System.Windows;
using System.Collections;
using Microsoft.Win32;


namespace xCore.SecurityManage
{
    /// <summary>
    /// Builds and checks license keys of the form "mac&amp;hd&amp;producto&amp;yyyyMMdd", encrypted
    /// with a key derived from the product string by getEncrytKey.
    /// </summary>
    public class cActivacion
    {
        /*  Clase de activacion
         *  Manage la activacion del producto
         *  
         *  Requerimientos:
         *      Cadena de registro y versión de esta clase
         */
        
        cEncrypt encriptSEED = new cEncrypt(cEncrypt.SymmProvEnum.Rijndael);
        xCore.Manage.cWMI wmi = new xCore.Manage.cWMI();

        private string _producto;

        /// <summary>
        /// Inicializa la clase de activacion con el producto
        /// </summary>
        /// <param name="producto_"> Es el path de acceso al registro del producto</param>
        public cActivacion(string producto_)
        {
            _producto = producto_;
        }

        /// <summary>
        /// Desencriptado con llave prefijada del producto
        /// </summary>
        /// <param name="encrypted_"></param>
        /// <returns></returns>
        public string decrypt(string encrypted_)
        {
            // The raw product string is the key here, not getEncrytKey, so this overload does not
            // open keys made by generarLlaveProducto.
            return encriptSEED.Decrypt(encrypted_, _producto);
        }

        /// <summary>
        /// Desencriptado con llave parametrizada
        /// </summary>
        /// <param name="encrypted_"></param>
        /// <param name="key_"></param>
        /// <returns></returns>
        public string decrypt(string encrypted_, string key_)
        {
            return encriptSEED.Decrypt(encrypted_, key_);
        }

        /// <summary>
        /// Recupera la llave con un 'tratamiento' PROPIO de la clase.
        /// </summary>
        /// <param name="producto"></param>
        /// <returns></returns>
        public static string getEncrytKey(string producto)
        {
            // The result never exceeds 26 characters, so a long product name cuts the suffix
            // short: a 20-character product keeps only 6 suffix characters. stringToBytePASS then
            // zero-pads it to 32 bytes.
            if ((producto + "&ACTIVATION_KEY_PLACEHOLDER").Length > 26)
                return (producto + "&ACTIVATION_KEY_PLACEHOLDER").Substring(0, 26);
            else
                return producto + "&ACTIVATION_KEY_PLACEHOLDER";
        }

        /// <summary>
        /// Método para verificar la clave insertada es correcta y verígica. 
        /// Lo hace en base al producto insertado. Los parámeteros son:
        /// Desencryptado del producto.
        /// Saca mac del pc. ene. Si no hay ninguna ==> produce error.
        /// Hd del pc. Si no hay ninguna ==> sistema no valido.
        /// 
        /// </summary>
        /// <param name="encrypted_">Encryptado de la clave a verificar</param>
        /// <returns>Si la vigencia esta akll de fecha</returns>
        public bool verificarVigenciaClave(string encrypted_)
        {
            
            // The key matches if its MAC field equals any entry in this list.
            ArrayList maclst = wmi.MAC_GET_ArrayList();

            if (maclst.Count == 0)
            {
                MessageBox.Show("El sistema necesita conexion a internet valida para activarse");
                System.Windows.Application.Current.Shutdown();
            }

            
            ArrayList hdlst = wmi.HD_GET_SerialsNOs();
            if (hdlst.Count == 0)
            {
                MessageBox.Show("El sistema no ha sido capaz de identificar la firma de hardware de su ordenador, comuniquese con el soporte técnico de Calrevo informatica.");
                System.Windows.Application.Current.Shutdown();
            }

            try
            {
                // Any failure while decrypting, splitting or parsing the date falls to the catch
                // and returns false.
                string desencrypted = encriptSEED.Decrypt(encrypted_, getEncrytKey(_producto));

                DateTime dtMAC = DateTime.Now;

                // Fields are [0] MAC, [1] disk serial, [2] product, [3] expiry as yyyyMMdd. MAC
                // and serial must equal a list entry exactly, and the product must equal
                // _producto.
                if (maclst.IndexOf(trocearLlave(desencrypted)[0]) > -1)
                    if (hdlst.IndexOf(trocearLlave(desencrypted)[1]) > -1)
                        if (trocearLlave(desencrypted)[2] == _producto)
                        {
                            // Reads characters 0-3 as the year, 4-5 as the month and 6-7 as the
                            // day. The time is midnight.
                            DateTime dtCaducidad = new DateTime(Convert.ToInt32(trocearLlave(desencrypted)[3].Substring(0, 4)), Convert.ToInt32(trocearLlave(desencrypted)[3].Substring(4, 2)), Convert.ToInt32(trocearLlave(desencrypted)[3].Substring(6, 2)));
                            // Compared with the current time, so the key stops being valid at
                            // 00:00 on its expiry date.
                            if (dtCaducidad > dtMAC)
                                return true;
                            else
                                return false;
                        }
            }
            catch (Exception)
            {
                return false;
            }
            // Reached when the MAC, serial or product check fails.
            return false;
        }

        /// <summary>
        /// Salida de dias disponibles restantes para el uso
        /// </summary>
        /// <param name="llave"></param>
        /// <returns></returns>
        public int calcularDiasActivacion(string llave)
        {
            // There is no try here, so a malformed key throws. GetDiasValidezLicencia calls this
            // only after verificarVigenciaClave has returned true.
            string desencrypted = encriptSEED.Decrypt(llave, getEncrytKey(_producto));
            DateTime dtCaducidad = new DateTime(Convert.ToInt32(trocearLlave(desencrypted)[3].Substring(0, 4)), Convert.ToInt32(trocearLlave(desencrypted)[3].Substring(4, 2)), Convert.ToInt32(trocearLlave(desencrypted)[3].Substring(6, 2)));
            // Days truncates toward zero: 36 hours left gives 1.
            return dtCaducidad.Subtract(DateTime.Now).Days;
        }

        /// <summary>
        /// Optiene de un fichero la llave encryptada de licencia
        /// </summary>
        /// <param name="producto"></param>
        /// <returns></returns>
        public string getKeyFromFile(string producto)
        {
            string key = "";
            // Reads <RutaSistema>\<_producto>.key and ignores the producto parameter. Lines are
            // joined without separators. A missing file gives "".
            if (File.Exists(xCore.uSistema.coreConfig.RutaSistema + "\\" + _producto + ".key"))
            {
                using (StreamReader sr = File.OpenText(xCore.uSistema.coreConfig.RutaSistema + "\\" + _producto + ".key"))
                {
                    string s = "";
                    while ((s = sr.ReadLine()) != null)
                    {
                        key += s;
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Guarda en un fichero la llave encryptada de licencia
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool putKeyOnFile(string key)
        {
            bool bret = true;

            // File.Create overwrites any existing key. ASCII encoding turns non-ASCII characters
            // into '?'.
            using (FileStream fileStream = File.Create(xCore.uSistema.coreConfig.RutaSistema + "\\" + _producto + ".key"))
            {
                Byte[] Info = new ASCIIEncoding().GetBytes(key);
                fileStream.Write(Info, 0, Info.Length);                
            }
            // Always true. IO errors propagate as exceptions.
            return bret;
        }

        /// <summary>
        /// Separador de la cadena desencritada
        /// </summary>
        /// <param name="desencrypted"></param>
        /// <returns></returns>
        public string[] trocearLlave(string desencrypted)
        {
            // A field that contains '&' shifts every later index.
            string[] datos = desencrypted.Split(new char[] { '&' });
            return datos;
        }
        /// <summary>
        /// Genera la clave de productocon la llave encryptada de seguridad
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="hd"></param>
        /// <param name="dias"></param>
        /// <returns></returns>
        public string generarLlaveProducto(string mac, string hd, int dias)
        {
            // Ya tengo la firma, como tengo los datos desencrytados guardados puedo re-encryptar con la clave que quiera
            // Aqui encryptánmos con una clave que tiene la propia clase y que se han guardado el punto en el que se inicializa la clase
            // Con esto garantizamos la llava se podrá encryptar/desencryptar unicamente cuando la tengas bien escrita
            return encriptSEED.Encrypt(mac + "&" + hd + "&" + _producto + "&" + DateTime.Now.AddDays(dias).ToString("yyyyMMdd"), getEncrytKey(_producto));
        }

        /// <summary>
        /// Retorno de un "Integer" con el número de dias que faltan para la caducidad de la licencia
        /// </summary>
        /// <param name="_producto"></param>
        /// <returns></returns>
        public static int GetDiasValidezLicencia(string _producto)
        {
            cActivacion ca = new cActivacion(_producto);
            // Trim lets a key file with surrounding blanks still verify.
            string key = ca.getKeyFromFile(_producto).Trim();
            // -999 marks a missing or invalid key. A verified key always gives 0 or more days, so
            // -999 is the only negative result.
            if (key != "" && ca.verificarVigenciaClave(key))
            {
                int dias = ca.calcularDiasActivacion(key);
                return dias;
            }
            else
                return -999;
        }

        /// <summary>
        /// Método para calcula la llave de activación en función de la semilla
        /// </summary>
        /// <param name="semilla"></param>
        /// <returns></returns>
        public static string calcular_clave(ulong semilla)
        {
            // Unchecked ulong arithmetic, left to right: the division truncates and large seeds
            // wrap silently. For example, 317 gives 17457507, then 55071, then 434620332, then
            // "434620388".
            return ((semilla * 55071 / 317 * 7892 + 56).ToString());
        }


        /// <summary>
        /// Método para calcula la semilla a partir de la MAC
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public static string semilla(string elem)
        {
            string returnedValue = "";

            // Takes hex pairs at offsets 0, 3, 6, 9, 12 and 15, so the separator character is
            // irrelevant. Each octet becomes 3 decimal digits ("0A" gives "010", "FF" gives
            // "255"), for 18 digits in total. A shorter string throws.
            returnedValue += int.Parse(elem.Substring(0, 2), System.Globalization.NumberStyles.HexNumber).ToString("0##").Trim();
            returnedValue += int.Parse(elem.Substring(3, 2), System.Globalization.NumberStyles.HexNumber).ToString("0##").Trim();
            returnedValue += int.Parse(elem.Substring(6, 2), System.Globalization.NumberStyles.HexNumber).ToString("0##").Trim();
            returnedValue += int.Parse(elem.Substring(9, 2), System.Globalization.NumberStyles.HexNumber).ToString("0##").Trim();
            returnedValue += int.Parse(elem.Substring(12, 2), System.Globalization.NumberStyles.HexNumber).ToString("0##").Trim();
            returnedValue += int.Parse(elem.Substring(15, 2), System.Globalization.NumberStyles.HexNumber).ToString("0##").Trim();

            return returnedValue;
        }


        /// <summary>
        /// Método para comprobar si alguna de las MACS del PC es válida.
        /// </summary>
        /// <param name="maclst"></param>
        /// <param name="maclstBUSCADO"></param>
        /// <returns></returns>
        public bool is_anyMAC_inArrayList(ArrayList maclst, ArrayList maclstBUSCADO)
        {
            // Comparison ignores surrounding whitespace and stops at the first match. An empty
            // list on either side gives false.
            bool returnedValue = false;

            foreach (string str1 in maclst)
            {
                foreach (string str2 in maclstBUSCADO)
                {

                    if (str1.Trim() == str2.Trim())
                    {
                        returnedValue = true;
                        break;
                    }

                }

                if (returnedValue)
                {
                    break;
                }

            }

            return returnedValue;
        }

        /// <param name="clave_"></param>
        /// <returns></returns>
        public static bool grabar_clave_en_registro(string clave_)
        {
            bool bret = false;

            try
            {
              
                bret = true;

            }
            catch (Exception)
            {
                
            }

            return bret;
        }

        /// <returns></returns>
        public static bool verificar_si_programa_registrado()
        {
            bool bRet = true;

          
            return bRet;
        }

    }
}
