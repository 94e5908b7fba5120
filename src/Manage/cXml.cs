using System;
using System.Xml;


namespace xCore.Manage
{
    public class cXml
    {
        #region <Create Files>
        /// <summary>
        /// Crea un fichero xml de planificacion de backup
        /// </summary>
        /// <param name="rutaFichero">Ruta completa del fichero .bak</param>
        /// <param name="backupDeviceName">Nombre del backup device para la planificacion en la base de datos</param>
        /// <param name="cadenaConexion">Cadena de conexion a la bdd de la aplicacion a restaurar StoreControl</param>
        /// <param name="rutaFicheroXML">Ruta completa del xml donde se va a escribir</param>
        public uRetorno XML_planificacion_backup(
                                                string rutaFichero,
                                                string backupDeviceName,
                                                string cadenaConexion,
                                                string rutaFicheroXML)
        {
            xCore.uRetorno ret = new xCore.uRetorno();
            // Create dom Document
            try
            {
                // Create dom Document
                XmlDocument doc = new XmlDocument();
                //Create Xml declaration
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                // Add new node to document
                doc.AppendChild(xmldecl);

                //Create root node
                XmlElement root = doc.CreateElement("Planificacion");
                // Add new node to document
                doc.AppendChild(root);


                // The bdd attribute is fixed to "StoreControl" here, unlike generateXMLbackupPlan,
                // which takes it as a parameter.
                XmlElement appElement = doc.CreateElement("RestoreBackup_SC");

                appElement.SetAttribute("bdd", "StoreControl");
                appElement.SetAttribute("rutaFichero", rutaFichero);
                appElement.SetAttribute("backupDeviceName", backupDeviceName);
                appElement.SetAttribute("cadenaConexion", cadenaConexion);

                // Add new node to document
                root.AppendChild(appElement);

                //Creamos el fichero xml
                ret = Save_XML(ref doc, rutaFicheroXML);
            }
            catch (Exception e)
            {
                ret.Correcto = false;
                ret.Mensaje = "Error al Intentar Generar  XML de Planificacion Restauracion Backup: " + e.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Genera un XML "app-settings"
        /// </summary>
        /// <param name="bdd" >bdd Nombre de la base de datos</param>
        /// <param name="rutaFichero">rutaFichero Ruta donde se ejecutan los backups</param>
        /// <param name="backupDeviceName">backupDeviceName Nombre usado en la base para crear el fichero backup</param>
        /// <param name="cadenaConexion">cadenaConexion Cadena de conexion del componente a aplicar el backup</param>
        /// <returns>XmlElement valor</returns>
        public XmlElement generateXMLbackupPlan(
                                        ref XmlElement restParam,   // XmlElement con el contenido del backup a realizar
                                        string bdd,                 // Nombre de la base de datos
                                        string rutaFichero,           // ruta donde se ejecutaran los backups
                                        string backupDeviceName,    // Nombre usado por la base de datos
                                        string cadenaConexion)       // Cadena de conexion del componete donde se aplicaran los bacjup
        {
            // SetAttribute overwrites existing attributes of the same name, so calling again on
            // one element replaces its values.
            restParam.SetAttribute("bdd", bdd);
            restParam.SetAttribute("rutaFichero", rutaFichero);
            restParam.SetAttribute("backupDeviceName", backupDeviceName);
            restParam.SetAttribute("cadenaConexion", cadenaConexion);
            // Returns the same element that was passed in and changed, not a copy.
            return restParam;
        }// eof generateXMLbackupPlan

        /// <summary>
        /// Guarda un fichero XMLDOCUMEENT en disco
        /// </summary>
        /// <param name="xmlIN" >Fichero XMLDOCUMENT</param>
        /// <param name="rufaFichero">Ruta completa del fichero donde se guardara el xmldocument</param>
        /// <returns>XmlElement valor</returns>
        public xCore.uRetorno Save_XML(ref XmlDocument xmlIN, string rufaFichero)
        {
            xCore.uRetorno ret = new xCore.uRetorno();
            try
            {
                // Save overwrites an existing file at this path.
                xmlIN.Save(rufaFichero);
                ret.Correcto = true;
            }
            catch (Exception e)
            {
                ret.Correcto = false;
                ret.Mensaje = "Error al Intentar escribir el fichero XML: " + e.ToString();
            }
            return ret;
        }// End SalvarXML

        /// <summary>
        /// Lee un fichero XML y lo guarda en una variable XmlDocument
        /// </summary>
        /// <param name="rufaFichero">Ruta Completa fichero XML de entrada</param>
        /// <param name="xmlOUT">Nodo xml Documento Xml devuelto</param> 
        /// <returns>XmlElement valor</returns>
        public xCore.uRetorno LeerFicheroXML(string rufaFichero, ref XmlDocument xmlOUT)
        {
            xCore.uRetorno ret = new xCore.uRetorno();
            // create a new Xml Document
            try
            {
                // Setting XmlResolver to null stops Load from fetching external DTDs or entities
                // named in the file.
                xmlOUT.XmlResolver = null;
                // The document must be created by the caller; a null xmlOUT throws inside the try
                // and is returned as an error.
                xmlOUT.Load(rufaFichero);
                ret.Correcto = true;
            }
            catch (Exception e)
            {
                ret.Correcto = false;
                ret.Mensaje = "Error al Intentar leer el fichero XML: " + e.ToString();
            }
            return ret;
        }// eof LeerFicheroXML
        #endregion

        #region <Create XmlObjects>

        /// <summary>
        /// Devuelve un clave xml en formato string
        /// </summary>
        /// <param name="doc">XmlDocument con el fichero xml</param>
        /// <param name="clave">String Ruta de la clave =>seccion/subSeccion/subsubSeccion... etc</param>
        /// <param name="atributo">Atributo de la clave es el contenedor del valor</param>
        /// <returns>XmlElement valor</returns>
        public static string xmlNodeGetValue(ref XmlDocument doc, string clave, string atributo)
        {
            // clave is an XPath expression, e.g. "Planificacion/RestoreBackup_SC".
            XmlNode myNode = doc.SelectSingleNode(clave);
            if (myNode != null)
            {
                // confirmed that myNode is not null
                return myNode.Attributes[atributo]?.Value;
            }
            return null;
        }// eof xmlNodeGetValue

        #endregion
    } // eof xml
}
