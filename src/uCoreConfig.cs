/*
 * Reads and writes the core settings as an XML file and exposes them for editing in a
 * PropertyGrid. Creating a uCoreConfig queries the machine's printers through WMI and hands their
 * names to ImpresoraPredeterminadaDisponibleTypeConverter. That converter's static list then feeds
 * the dropdown of all four printer properties. SaveCoreConfig builds a CoreConfig document with
 * Version, Settings and an empty User_Params element from the instance passed in, keeping one .bak
 * copy of the previous file. LoadCoreConfig walks the same elements and copies the Settings
 * attributes back by name. Errors from reading or writing the file come back as text in a
 * uRetorno.
 */
using System.IO;
using System.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace xCore
{
    /// <summary>
    /// Clase para gestionar los parametros de configuración
    /// se carga en cada aplicación al arranque
    /// </summary>
    /// 
    [DefaultPropertyAttribute("Core Config")]
    public class uCoreConfig
    {
        /// <summary>
        /// Constructor que inicializa la lista de impresoras disponibles que servirá como datasource para que el usuario seleccione una impresora estableciendo la "Impresora Predeterminada"
        /// </summary>
        public uCoreConfig()
        {
            // The shared printer list is refilled on every construction, so LoadCoreConfig with a
            // null target also runs the WMI query.
            getPrinterList();
        }

        /// <summary>
        /// Metodo que recupera la lista completa de impresoras instalas y disponibles para el pc local.
        /// Esta lista la utilizará el campo "Impresora Predeterminada" de uCoreConfig y su PropertyGrid para poder selecionar una
        /// impresora que estará disponible para el usuario actual, ya que la impresora es un dispositivo local.
        /// </summary>
        public void getPrinterList()
        {
            // The WMI query returns one management object per printer installed on this machine.
            string query = "SELECT * from Win32_Printer";
            System.Management.ManagementObjectSearcher searcher =
                new System.Management.ManagementObjectSearcher(query);
            System.Management.ManagementObjectCollection coll = searcher.Get();
            List<String> printerList = new List<string>();
            foreach   (System.Management.ManagementObject printers in coll)
            {
                // Each printer object carries all of its properties; only the one called Name is
                // kept, so each printer adds one entry.
                foreach (System.Management.PropertyData printer in printers.Properties)
                {
                    if (printer.Name == "Name")
                    {
                        printerList.Add(printer.Value.ToString());
                    }
                }
            }
            // Replaces the converter's static list as a whole, so every grid showing a printer
            // property, for any instance, offers the latest list.
            ImpresoraPredeterminadaDisponibleTypeConverter.SetList(printerList);
        }
        /// <summary>
        /// Método que permite modificar y/o Crear la configuración del Core
        /// </summary>
        public uRetorno SaveCoreConfig(string FilePath_, string Filename_, uCoreConfig ccf_)
        {
            // Starts as success, and only the catch below turns it false. The values written come
            // from ccf_, not from this instance. FilePath_ is a folder and Filename_ a name
            // without extension; the backslash and ".xml" are added here, whereas LoadCoreConfig
            // takes a full path.
            uRetorno ret = new uRetorno(true);

            try
            {
                XmlDocument doc = new XmlDocument();

                //si el fichero existe guardar backup y eliminar el actual
                if (File.Exists(FilePath_ + @"\" + Filename_ + ".xml"))
                {
                    // Only one backup is kept: the previous .bak is deleted before the current
                    // .xml is copied to it.
                    if (File.Exists(FilePath_ + @"\" + Filename_ + ".bak")) File.Delete(FilePath_ + @"\" + Filename_ + ".bak");
                    // The .xml stays in place until the new one is written over it, so a step
                    // below that fails leaves the last good settings in both files.
                    File.Copy(FilePath_ + @"\" + Filename_ + ".xml", FilePath_ + @"\" + Filename_ + ".bak");
                }

                XmlDeclaration xmldecl;
                XmlElement root;
                XmlElement item;
                XmlElement element;

                xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                root = doc.CreateElement("CoreConfig");
                // DocumentElement is still null at this point, so the declaration becomes the
                // first node and root, appended next, follows it.
                doc.InsertBefore(xmldecl, doc.DocumentElement);
                doc.AppendChild(root);

                //version del config
                item = doc.CreateElement("Version");
                // These version values are fixed text; LoadCoreConfig accepts these three
                // attributes but reads nothing from them.
                item.SetAttribute("Core_Version", "1.0");
                item.SetAttribute("Core_Build", "100");
                // Records the date of this save in the current culture's short date format; it is
                // not parsed on load.
                item.SetAttribute("CoreReleaseDate",DateTime.Now.ToShortDateString());
                root.AppendChild(item);

                //settings
                item = doc.CreateElement("Settings");
                // An unset string is written as an empty attribute.
                item.SetAttribute("RutaSistema", ccf_.RutaSistema);
                item.SetAttribute("Servidor", ccf_.Servidor);
                item.SetAttribute("BaseDATOS", ccf_.BaseDATOS);
                item.SetAttribute("BaseDATOS_Integracion", ccf_._BaseDATOS_Integracion);
                item.SetAttribute("Login", ccf_.Login);
                item.SetAttribute("Pass", ccf_.Pass);
                // Numbers are written with ToString and read back with Convert.ToInt16 or
                // Convert.ToInt32. A hand-edited value that does not parse therefore stops the
                // whole load.
                item.SetAttribute("Mandt", ccf_.Mandt.ToString());
                item.SetAttribute("ImpresoraPredeterminada", ccf_.ImpresoraPredeterminada);
                item.SetAttribute("ImpresoraPDF", ccf_.ImpresoraPDF);
                item.SetAttribute("ImpresoraTickets", ccf_.ImpresoraTickets);
                item.SetAttribute("ImpresoraAlbaranes", ccf_.ImpresoraAlbaranes);
                item.SetAttribute("IdIdioma1", ccf_.IdIdioma1);
                item.SetAttribute("IdIdioma2", ccf_.IdIdioma2);
                item.SetAttribute("Ruta_gsLite", ccf_.Ruta_gsLite);
                item.SetAttribute("DirectorioCopiasSeguridad", ccf_.DirectorioCopiasSeguridad);
                item.SetAttribute("ImageAdquireDeviceID", ccf_.ImageAdquireDeviceID.ToString());
                root.AppendChild(item);

                //parametros de cada usuario
                element = doc.CreateElement("User_Params");
                // Written empty; LoadCoreConfig accepts this element without reading anything from
                // it.
                root.AppendChild(element);


                // Writes over the .xml. A missing folder or a denied write throws here and ends in
                // the catch below.
                doc.Save(FilePath_ + @"\" + Filename_ + ".xml");

                ret.Mensaje = "Valores de la configuracion de Nuclero Grabados Ok";

            }
            catch (Exception ex)
            {
                ret.Correcto = false;
                ret.Mensaje = ex.Message;
            }


            return ret;

        }


        /// <summary>
        /// Método que permite cargar la configuración del Core para toda la aplicación
        /// </summary>
        public uRetorno LoadCoreConfig(string filename_, ref uCoreConfig ccf_)
        {
            // ccf_ is passed by ref, so a null argument is replaced by a new instance that the
            // caller gets back. A non-null one is updated in place, and any attribute missing from
            // the file leaves its current value.
            if (ccf_ == null) ccf_ = new uCoreConfig();

            XmlDocument doc = new XmlDocument();

            uRetorno ret = new uRetorno(true);
            try
            {

                // filename_ must be the full path with extension. A missing or malformed file
                // throws here and reaches the catch with ccf_ unchanged.
                doc.Load(filename_);

                XmlNode root = doc.DocumentElement;
                // Only the element children are read; comments and text between them are skipped.
                foreach (XmlElement Item in root.SelectNodes("*"))
                {
                    // Element names are compared case-sensitively, so "settings" falls into the
                    // unknown-element branch below.
                    if (Item.Name == "Version")
                    {
                        foreach (XmlAttribute attr in Item.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "Core_Version":
                                    // The known version attributes are accepted and discarded.
                                    break;
                                case "Core_Build":
                                    break;
                                case "CoreReleaseDate":
                                    break;
                                default:
                                    // Marks failure but does not stop: the remaining attributes
                                    // and elements are still loaded, and each message is appended
                                    // to the earlier ones with no separator.
                                    ret.Correcto = false;
                                    ret.Mensaje += "Loading config... Atributo Desconocido: " + attr.Name + " en item: " + (attr.ParentNode != null ? attr.ParentNode.Name : "Not identificado");
                                    break;
                            }
                        }
                    }
                    else if (Item.Name == "Settings")
                    {
                        foreach (XmlAttribute attr in Item.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "Servidor":
                                    ccf_.Servidor = attr.Value;
                                    break;
                                case "BaseDATOS":
                                    ccf_.BaseDATOS = attr.Value;
                                    break;
                                case "Login":
                                    ccf_.Login = attr.Value;
                                    break;
                                case "Pass":
                                    ccf_.Pass = attr.Value;
                                    break;
                                case "Mandt":
                                    // Convert.ToInt16 throws on empty text, on non-numbers, or on
                                    // values outside -32768 to 32767, such as "40000". The catch
                                    // then ends the load, and attributes earlier in document order
                                    // stay copied while later ones are skipped.
                                    ccf_.Mandt = Convert.ToInt16(attr.Value);
                                    break;
                                case "RutaSistema":
                                    ccf_.RutaSistema = attr.Value;
                                    break;
                                case "ImpresoraPredeterminada":
                                    ccf_.ImpresoraPredeterminada = attr.Value;
                                    break;
                                case "ImpresoraPDF":
                                    ccf_.ImpresoraPDF = attr.Value;
                                    break;
                                case "ImpresoraTickets":
                                    ccf_.ImpresoraTickets = attr.Value;
                                    break;
                                case "ImpresoraAlbaranes":
                                    ccf_.ImpresoraAlbaranes = attr.Value;
                                    break;
                                case "IdIdioma1":
                                    ccf_.IdIdioma1 = attr.Value;
                                    break;
                                case "IdIdioma2":
                                    ccf_.IdIdioma2 = attr.Value;
                                    break;
                                case "DirectorioCopiasSeguridad":
                                    ccf_.DirectorioCopiasSeguridad = attr.Value;
                                    break;
                                case "BaseDATOS_Integracion":
                                    ccf_.BaseDATOS_Integracion = attr.Value;
                                    break;
                                case "Ruta_gsLite":
                                    ccf_.Ruta_gsLite = attr.Value;
                                    break;
                                case "ImageAdquireDeviceID":
                                    // Parsed the same way as Mandt, within the Int32 range.
                                    ccf_.ImageAdquireDeviceID = Convert.ToInt32(attr.Value);
                                    break;
                                default:
                                    ret.Correcto = false;
                                    ret.Mensaje += "Loading config... Atributo Desconocido: " + attr.Name + " en item: " + (attr.ParentNode != null ? attr.ParentNode.Name : "Not identificado");
                                    break;
                            }
                        }
                    }
                    else if (Item.Name == "User_Params")
                    {

                    }
                    else
                    {
                        // An unknown element makes the result false, but loading goes on with the
                        // next element.
                        ret.Correcto = false;
                        ret.Mensaje += "Error en fichero de configuracion: " + filename_ + ", contiene un parametro no reconocido: '" + Item.Name + "' que no parece válido";
                    }

                }

            }
            catch (Exception exc)
            {
                ret.Correcto = false;
                // Appended rather than assigned, so messages about unknown attributes or elements
                // from before the exception stay in front.
                ret.Mensaje += "Hubo un error al intentar cargar el fichero de configuracion: " + exc.Message + "config File Not found";
            }

            return ret;

        }
        #region Proiedades
        /// <summary>
        /// Backing fields for the properties below; strings start null and numbers 0 until a load
        /// or the grid sets them.
        /// </summary>
        private string _Servidor;
        private string _BaseDATOS;
        private string _BaseDATOS_Integracion;
        private string _Login;
        private string _Pass;
        private short _mandt;
        private string _RutaSistema;
        private string _impresoraPredeterminada;
        private string _impresoraPDF;
        private string _impresoraTickets;
        private string _impresoraAlbaranes;
        private string _ruta_gsLite;
        private string _idIdioma1;
        private string _idIdioma2;
        private string _ivaDefaultID;
        private string _directorioCopiasSeguridad;
        private int _ImageAdquireDeviceID;

        /// <summary>
        /// CategoryAttribute groups properties under a heading in the PropertyGrid, and
        /// DescriptionAttribute gives the help text shown for the selected one.
        /// </summary>
        [CategoryAttribute("Database"), DescriptionAttribute("SQL Database Parameters")]
        public string Servidor
        {
            get { return _Servidor; }
            set { _Servidor = value; }
        }
        [CategoryAttribute("Database"), DescriptionAttribute("SQL Database Parameters")]
        public string BaseDATOS
        {
            get { return _BaseDATOS; }
            set { _BaseDATOS = value; }
        }
        [CategoryAttribute("Database"), DescriptionAttribute("SQL Database Parameters")]
        public string BaseDATOS_Integracion
        {
            get { return _BaseDATOS_Integracion; }
            set { _BaseDATOS_Integracion = value; }
        }
        [CategoryAttribute("Data Base Authentication"), DescriptionAttribute("Secutiry")]
        public string Login
        {
            get { return _Login; }
            set { _Login = value; }
        }
        /// <summary>
        /// PasswordPropertyText masks the value in the grid, and DisplayName shows the property as
        /// "Password". Both affect display only; the value is kept and written as plain text.
        /// </summary>
        [CategoryAttribute("Data Base Authentication"), PasswordPropertyTextAttribute(true), DisplayNameAttribute("Password")]
        public string Pass
        {
            get { return _Pass; }
            set { _Pass = value; }
        }
        [CategoryAttribute("Data Base Partition"), DescriptionAttribute("Empresa/Centro: Valor permitido (1-255), determina la empresa en uso.")]
        public short Mandt
        {
            get { return _mandt; }
            set { _mandt = value; }
        }
        [CategoryAttribute("Image Adquire Device"), DescriptionAttribute("Dispositivo de captura de Imagen (WebCam).")]
        public int ImageAdquireDeviceID
        {
            get { return _ImageAdquireDeviceID; }
            set { _ImageAdquireDeviceID = value; }
        }
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        public string RutaSistema
        {
            get { return _RutaSistema; }
            set { _RutaSistema = value; }
        }
        /// <summary>
        /// The converter gives this property a dropdown of the names from getPrinterList; the other
        /// three printer properties share the same list.
        /// </summary>
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        [TypeConverterAttribute(typeof(ImpresoraPredeterminadaDisponibleTypeConverter))]
        [Browsable(true), DisplayNameAttribute("Impresora Predeterminada")]
        public string ImpresoraPredeterminada
        {
            get { return _impresoraPredeterminada; }
            set { _impresoraPredeterminada = value; }
        }
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        [TypeConverterAttribute(typeof(ImpresoraPredeterminadaDisponibleTypeConverter))]
        [Browsable(true), DisplayNameAttribute("Impresora PDF")]
        public string ImpresoraPDF
        {
            get { return _impresoraPDF; }
            set { _impresoraPDF = value; }
        }
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        [TypeConverterAttribute(typeof(ImpresoraPredeterminadaDisponibleTypeConverter))]
        [Browsable(true), DisplayNameAttribute("Impresora Tickets")]
        public string ImpresoraTickets
        {
            get { return _impresoraTickets; }
            set { _impresoraTickets = value; }
        }
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        [TypeConverterAttribute(typeof(ImpresoraPredeterminadaDisponibleTypeConverter))]
        [Browsable(true), DisplayNameAttribute("Impresora Albaranes")]
        public string ImpresoraAlbaranes
        {
            get { return _impresoraAlbaranes; }
            set { _impresoraAlbaranes = value; }
        }
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        public string Ruta_gsLite
        {
            get { return _ruta_gsLite; }
            set { _ruta_gsLite = value; }
        }
        /// <summary>
        /// ReadOnly(true) stops editing in the grid only; code can still set it, as LoadCoreConfig
        /// does.
        /// </summary>
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        [Browsable(true), ReadOnly(true)]
        public string IdIdioma1
        {
            get { return _idIdioma1; }
            set { _idIdioma1 = value; }
        }
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        [Browsable(true)]
        public string IdIdioma2
        {
            get { return _idIdioma2; }
            set { _idIdioma2 = value; }
        }
        /// <summary>
        /// Neither SaveCoreConfig nor LoadCoreConfig reads or writes this property, so its value
        /// lasts only as long as the instance.
        /// </summary>
        [CategoryAttribute("Local Program"), DescriptionAttribute("Parameters for local pc")]
        [Browsable(true)]
        public virtual string IvaDefaultID
        {
            get { return _ivaDefaultID; }
            set { _ivaDefaultID = value; }
        }
        [CategoryAttribute("Compatibility"), DescriptionAttribute("Compatibility parameters")]
        public System.Globalization.CultureInfo CultureProgram
        {
            get { return _cultureProgram; }
            set { _cultureProgram = value; }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so every new instance starts with
        /// es-ES here and en-US below. Save and load do not touch either culture.
        /// </summary>
        private System.Globalization.CultureInfo _cultureProgram = new System.Globalization.CultureInfo("es-ES");
        [CategoryAttribute("Compatibility"), DescriptionAttribute("Compatibility parameters")]
        public System.Globalization.CultureInfo CultureBDDs
        {
            get { return _cultureBDDs; }
            set { _cultureBDDs = value; }
        }
        private System.Globalization.CultureInfo _cultureBDDs = new System.Globalization.CultureInfo("en-US");

        [Browsable(true)]
        [CategoryAttribute("Backup"), DescriptionAttribute("Backup Directory (not avaliable for Oracle)")]
        public string DirectorioCopiasSeguridad
        {
            get { return _directorioCopiasSeguridad; }
            set { _directorioCopiasSeguridad = value; }
        }
        #endregion
    }

    #region PrintersAvaliable
    /// <summary>
    /// Clase que implementa un ComboBox personalizado para el PropertyGrid
    /// que nos permitirá por programa seleccionar una impresora disponible para utilizar.
    /// </summary>
    public class ImpresoraPredeterminadaDisponibleTypeConverter : StringConverter
    {
        /// <summary>
        /// Returning true makes the grid show a dropdown for properties that use this converter.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning false lets the user type a printer name that is not in the list, and the grid
        /// keeps it.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Built from the current static list on each call, so a later SetList shows up the next
        /// time the dropdown opens.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new TypeConverter.StandardValuesCollection(printerList);
        }

        /// <summary>
        /// A single list shared by every converter instance, empty until SetList is first called.
        /// </summary>
        static List<String> printerList = new List<String>();

        public static void SetList(List<String> newList)
        {
            // Keeps the caller's list object itself, not a copy.
            printerList = newList;
        }
    }
    #endregion
}
