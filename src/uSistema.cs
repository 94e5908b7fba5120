/*
 * Holds process-wide static settings and the startup routines that fill them. InicializarUCore
 * runs pending startup tasks first and, only if they succeed, builds the SQL connection string and
 * then probes the server's decimal separator, which needs that string already set. FechaActual and
 * determinarSeparadorDecimal both open connections with uConexion.cadena_conexion, so they work
 * only after InicializarConexiones has run.
 */
using System.Globalization;
using System.Data;
using System.Collections.Generic;
using xCore.ucFuncionales;
using System;
using System.Xml;
using System.IO;
using xCore.Manage;
using xCore.Formulario;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace xCore
{
    /// <summary>
    /// Clase para el agrupamiento de todas las variables globales de la Dll.
    /// La mayor parte son lecturas o que solo se inicializan en el arranque del pgm, por lo que no se bloquean en la escritura.
    /// </summary>
    public class uSistema
    {
        public static string moduleCode;  //Used by Sec Module for load infoUserGroup
        public static DataSet ds_Sistema;  //Infromación utilizada para el acceso.
        public static uCoreConfig coreConfig;//Parametros de la instancia de ejecución


        /// <summary>
        /// es la ruta túrbo del sistema de ejecucioón
        /// </summary>
        public static string masterPath;

        public static string nombreAplicacion;

        public static string abrebiacionAplicacion;

        public static bool productivo = false;
        public static DateTime FechaCERO = Convert.ToDateTime("1900-01-01", cultureProgram);

        public static CultureInfo cultureProgram = new CultureInfo("es-ES");
        public static CultureInfo cultureBDDs = new CultureInfo("en-US");

        /// <summary>
        /// Both stay "." until determinarSeparadorDecimal replaces them from the server probe and
        /// the current culture.
        /// </summary>
        public static string separadorDecimalBDD = ".";
        public static string separadorDecimalHOST = ".";

        public static string hostNTP = "ntp2c.mcc.ac.uk";

        /// <summary>
        /// Filled by cargarDiccionario, one entry per successful load; loading the same language
        /// twice adds a second entry.
        /// </summary>
        public static List<uDiccionario> diccionarios = new List<uDiccionario>();

        public static SecurityManage.UserDataAndPrivileges userDataAndPrivileges = new SecurityManage.UserDataAndPrivileges();

        public static string CoreVersion = "2.5";
        public static string CoreBuild = "100";
        public static DateTime CoreReleaseDate = new DateTime(2013, 6, 5);



        /// <summary>
        /// Inicializa las variables de la clase
        /// </summary>
        /// <param name="datosconexion"></param>
        /// <param name="RutaSistema"></param>
        /// <returns></returns>
        public static uRetorno InicializarUCore(uDatosConexion datosconexion, string RutaSistema)
        {

            // A null argument falls back to connection data built from the current coreConfig.
            if (datosconexion == null) datosconexion = new uDatosConexion(coreConfig);

            // Startup tasks run before any connection setup; if they fail, InicializarConexiones
            // is skipped and their uRetorno is returned.
            uRetorno rt = tareasInicio(datosconexion, RutaSistema);

            if (rt.Correcto)
                rt = InicializarConexiones(datosconexion);

            return rt;
        }

        /// <summary>
        /// Inicializa datos para las conexiones
        /// </summary>
        /// <param name="datosconexion"></param>
        /// <returns></returns>
        public static uRetorno InicializarConexiones(uDatosConexion datosconexion)
        {

            // Reports success whenever it returns; a failure while probing the server surfaces as
            // an exception, not in rt.
            uRetorno rt = new uRetorno(true);
            
            //Actualiza las cadenas de conexion de la aplicacion.
            uConexion.cadena_conexion = uConexion.definir_cadena_conexion_SQL(datosconexion.Servidor, datosconexion.BaseDATOS, datosconexion.Login, datosconexion.Pass);

            determinarSeparadorDecimal();

            rt.Mensaje = "Inicializacion Cadenas de Conexion Ok";
            
            return rt;

        }

        /// <summary>
        /// Consulta el SQL server para determinar el seoarador decimaly el cultureInfo correspondiente
        /// </summary>
        private static void determinarSeparadorDecimal() {
            using System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(uConexion.cadena_conexion);
            
            string queryString = "select Convert(decimal(10,2),'1,2')";


            sqlConn.Open();
            System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(queryString, sqlConn);
            try
            {
                // A row back means the server converted '1,2', so the separator is taken as a
                // comma; the catch treats a conversion error as a point.
                SqlDataReader rdSql = sqlComm.ExecuteReader();
                if (rdSql.HasRows)
                {
                    separadorDecimalBDD = ",";
                }
                else {
                    separadorDecimalBDD = ".";
                }
            }
            catch (SqlException)
            {
                // el servidor no convierte '1,2': su separador es el punto
                separadorDecimalBDD = ".";
            }
            // Runs only on the normal path; an exception other than SqlException skips it, and the
            // using declaration then disposes the connection on exit.
            sqlConn.Close();


            // Taken from the current thread culture, not cultureProgram.
            separadorDecimalHOST = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        
        }

        /// <summary>
        /// Encuentra la fecha del sistema consultando el servidor SQL.
        /// Si no se obtiene, devuelve la fecha local.
        /// </summary>
        /// <returns></returns>
        public static DateTime FechaActual()
        {
                // Kept as the result if the query returns no row.
                DateTime dt = DateTime.Now;

                System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(uConexion.cadena_conexion);
                string queryString = "Select getdate()";

                // Exceptions from Open or the query propagate to the caller.
                sqlConn.Open();
                System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(queryString, sqlConn);
                System.Data.SqlClient.SqlDataReader rdSql = sqlComm.ExecuteReader();

                if (rdSql.Read())
                {
                    // getdate() returns a server datetime, so the cast matches the column type.
                    dt = (DateTime)rdSql[0];
                }
                sqlConn.Close();
                return dt;
        }

        /// <summary>
        /// Runs maintenance tasks listed in TareasINICIO.xml under Ruta_sistema once the user
        /// confirms; with no file it returns success without doing anything.
        /// </summary>
        public static uRetorno tareasInicio(uDatosConexion datosconexion, string Ruta_sistema)
        {

            uRetorno rt = new uRetorno(true);

            cXml cxml = new cXml();
            XmlDocument xdoc = new XmlDocument();

            if (File.Exists(Ruta_sistema + "\\TareasINICIO.xml"))
            {
                // Button2, Cancel, is the default, so pressing Enter skips the tasks.
                if (System.Windows.Forms.MessageBox.Show("Se han encontrado tareas Iniciales planificadas y se ejecutaran ahora, en algunos casos puede ser necesario que todos los clientes se encuentren desconectados...",
                     "Atencion",
                     System.Windows.Forms.MessageBoxButtons.OKCancel,
                     System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK)
                {

                    rt = cxml.LeerFicheroXML(Ruta_sistema + "\\TareasINICIO.xml", ref xdoc);

                    ufConfig ufconfig = new xCore.Formulario.ufConfig();
                    // The form is shown before parsing so backup entries can be added to it; Close
                    // runs only after a successful restore.
                    ufconfig.Show();
                    if (rt.Correcto)
                    {
                        XmlNode config = xdoc.DocumentElement;

                        // Only RestoreBackup children are accepted; any other name marks the
                        // result failed and appends a message, but the loop goes on, so every
                        // unknown name is reported.
                        foreach (XmlElement elemento in config.SelectNodes("*"))
                        {
                            switch (elemento.Name)
                            {
                                case "RestoreBackup":
                                    ufconfig.addBackupElem(elemento);
                                    break;
                                default:
                                    rt.Correcto = false;
                                    rt.Mensaje += "Error en fichero de xml de inicio, contiene un parametro no reconocido: '" + elemento.Name + "' que no parece válido";
                                    break;
                            }
                        }
                    }

                    // Backups are restored only if every element was recognized, and the restore's
                    // result replaces rt.
                    if (rt.Correcto)
                    {
                        rt = ufconfig.restaurarBackups();
                        
                        ufconfig.Close();

                    }
                }
                else
                {
                    // cancelado: las tareas quedan para el siguiente arranque
                    return rt;
                }

                // The file is deleted only after success, so a failed run is found and offered
                // again on the next start; a delete error is shown but leaves rt unchanged.
                if (rt.Correcto)
                {
                    try
                    {
                        File.Delete(Ruta_sistema + "\\TareasINICIO.xml");
                    }
                    catch (Exception x)
                    {
                        System.Windows.Forms.MessageBox.Show("Error el eliminar el fichero de Tareas de Inicio: " + x.ToString(), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }
            return rt;
        }

        public static uRetorno cargarDiccionario(string idIdioma_)
        {
            // Only a successful load adds the dictionary; the result is returned as uRetorno
            // either way.
            uRetornoCargado rt = uDiccionario.cargarDiccionario(idIdioma_);

            if (rt.Correcto)
                diccionarios.Add((uDiccionario)rt.Objeto);
            
            return rt;
        }

        public enum Modulo { CRM }
    }
}
