/*
 * Lets the user edit the core configuration and an optional module configuration in two property
 * grids, and create or schedule database backups from a third tab. The constructors bind the
 * config objects to the grids. Saving writes the core config to disk, reloads it into the shared
 * uSistema.coreConfig, then saves the module config. Every handler casts paramForm.modo to
 * enumModoForm, and only LlamadaMDIcore has a branch; any other value shows an error box. Restore
 * from the UI only writes a task plan file for the next start. Restoring itself is done by
 * restaurarBackups, over elements queued with addBackupElem, and it stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using xCore.Manage;

namespace xCore.Formulario
{
    public partial class ufConfig : Form
    {
        /// <summary>
        /// The same instance shown in propertyGrid_Core, so grid edits change it directly;
        /// btn_Guardar_Click saves this object.
        /// </summary>
        public uCoreConfig _coreConfig;
        public System.Collections.Generic.List<string> listPrinterAvaliable;
        /// <summary>
        /// Stays null when the two-argument constructor is used; btn_Guardar_Click checks it before
        /// saving module values.
        /// </summary>
        private uModuleConfig _genericConfigModule;

        /// <summary>
        /// Its only member is LlamadaMDIcore, with value 0. paramForm.modo is cast to this enum, so
        /// any other integer reaches the default branches that show an error box.
        /// </summary>
        public enum enumModoForm
        {
            LlamadaMDIcore
        }

        /// <summary>
        /// Leaves paramForm as the default instance from its initializer and binds no objects, so
        /// F_Config_Load removes the module tab.
        /// </summary>
        public ufConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The initializer runs before any constructor body; the constructors that take a
        /// uParametroForm replace it with the caller's instance.
        /// </summary>
        public uParametroForm paramForm = new uParametroForm();


        /// <summary>
        /// Sets up the core grid only; the module grid keeps no selected object, so its tab is
        /// removed on Load.
        /// </summary>
        public ufConfig(uParametroForm pf,uCoreConfig coreConfig_)
        {
            InitializeComponent();
            paramForm = pf;

            _coreConfig = coreConfig_;
            propertyGrid_Core.PropertySort = PropertySort.Categorized;

            // The four properties are passed to changeBrowsableAttribute with false before
            // SelectedObject is assigned, so the grid builds its rows after those changes.
            uGridPropertyManage upm = new uGridPropertyManage(coreConfig_);
            upm.changeBrowsableAttribute("IdIdioma1", false);
            upm.changeBrowsableAttribute("IdIdioma2", false);
            upm.changeBrowsableAttribute("DirectorioCopiasSeguridad", false);
            upm.changeBrowsableAttribute("IvaDefaultID", false);
            propertyGrid_Core.SelectedObject = coreConfig_;

        }


        /// <summary>
        /// Chains to the two-argument constructor, so the core grid is fully set up before the
        /// module grid is bound.
        /// </summary>
        public ufConfig(uParametroForm pf, uCoreConfig coreConfig_,uModuleConfig genericConfigModule_)
            : this(pf, coreConfig_)
        {
            _genericConfigModule = genericConfigModule_;

            propertyGrid_Modulo.PropertySort = PropertySort.Categorized;
            propertyGrid_Modulo.SelectedObject = genericConfigModule_;
        }

        /// <summary>
        /// Load runs after the constructors, so the module grid's SelectedObject already tells
        /// which constructor was used.
        /// </summary>
        private void F_Config_Load(object sender, EventArgs e)
        {

            // Removing the page from TabPages only takes it out of the tab strip;
            // propertyGrid_Modulo still exists, so later null checks on it stay valid.
            if (propertyGrid_Modulo.SelectedObject == null) tab_ConfigPages.TabPages.Remove(tabModulo);
            switch ((enumModoForm)paramForm.modo)
            {
                case enumModoForm.LlamadaMDIcore:
                    // This checkbox gates both generarBackup and restaurarBackup();
                    // chk_RestaurarSistemaPrincipal is not read by either.
                    chk_BackupSistemaPrincipal.Checked = true;
                    break;
                default:
                    MessageBox.Show("Error critico no reconozco el Modo Accion LoadForm, " + this.Name, "Error Critico", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }    
        }


        /// <summary>
        /// After the mode check, Enabled is set from param_ret.formEnabled in every case, including
        /// the error branch.
        /// </summary>
        private void metodo_CallBack(uParametroForm param_ret)
        {
            switch ((enumModoForm)paramForm.modo)
            {
                case enumModoForm.LlamadaMDIcore:
                    break;
                default:
                    MessageBox.Show("Error critico no reconozco el Modo Accion parametros retornados", "Error Critico", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }

            this.Enabled = param_ret.formEnabled;
        }

        private void btn_Cancelar_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which is where the caller is notified.
            this.Close();
        }

        /// <summary>
        /// Runs on every close, including the closes after a save or a backup, and in
        /// LlamadaMDIcore mode it always reports Cancelo = true to the caller. With no delegate
        /// registered, it returns without notifying anyone.
        /// </summary>
        private void F_Config_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (paramForm.Deleg_param_retorn == null) return;
            uParametroForm Param_Ret = new uParametroForm();
            Param_Ret.descripcion = paramForm.descripcion;


            switch ((enumModoForm)paramForm.modo)
            {
                case enumModoForm.LlamadaMDIcore:
                    Param_Ret.Cancelo = true;
                    paramForm.Deleg_param_retorn(Param_Ret);
                    break;

                default:
                    MessageBox.Show("Error critico no reconozco el Modo Accion btn cancelar, " + this.Name, "Error Critico", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }

        /// <summary>
        /// Order matters: the core file is saved, then reloaded into uSistema.coreConfig, and only
        /// if the reload succeeds is the module config saved.
        /// </summary>
        public void btn_Guardar_Click(object sender, EventArgs e)
        {
            if (validar())
            {
                uRetorno ret;

                switch ((enumModoForm)paramForm.modo)
                {
                    case enumModoForm.LlamadaMDIcore:
                        // On failure, the message is shown and the form stays open, so the user
                        // can retry with the same edits.
                        ret = _coreConfig.SaveCoreConfig(uSistema.masterPath, "coreConfig", _coreConfig);
                        if (!ret.Correcto)
                        {
                            MessageBox.Show(ret.Mensaje);
                        }
                        else
                        {
                            // Reload the file just written into the shared uSistema.coreConfig, so
                            // the rest of the program sees the saved values and not only this
                            // form's edited copy. The path is the file SaveCoreConfig wrote:
                            // masterPath and "coreConfig" with ".xml".
                            ret = uSistema.coreConfig.LoadCoreConfig(uSistema.masterPath + @"\coreConfig.xml", ref uSistema.coreConfig);
                            // If the reload fails, the module config is not saved, but the form
                            // still closes.
                            if (ret.Correcto)
                            {


                                // Both checks are needed: the field is set only by the
                                // three-argument constructor, and the grid's object is null for
                                // the other constructors.
                                if ((_genericConfigModule!= null) && (propertyGrid_Modulo.SelectedObject != null))
                                {
                                    uRetorno ret2 = _genericConfigModule.saveConfig(uSistema.masterPath);
                                    if (ret2.Correcto)
                                        MessageBox.Show("Valores Guardados correctamente");

                                    else
                                        MessageBox.Show("Error" + ret2.Mensaje, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                    MessageBox.Show("Valores Guardados correctamente");

                                
                            }
                            else
                                MessageBox.Show("Error critico no se ha podido aplicar la nueva configuracion " + ret.Mensaje, "Error Critico", MessageBoxButtons.OK, MessageBoxIcon.Error);

                            // Closes after any successful core save, even when the reload or
                            // module save failed; this triggers F_Config_FormClosing.
                            this.Close();
                        }

                        break;

                    default:
                        MessageBox.Show("Error critico no reconozco el Modo Accion parametros retornados", "Error Critico", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
            }
        }

        /// <summary>
        /// btn_Guardar_Click saves only when this returns true; as written, it returns true for any
        /// state.
        /// </summary>
        public bool validar()
        {
            bool validado = true;

            return validado;
        }


        #region Backup UI_Events

        private void btn_GenerarBackup_Click(object sender, EventArgs e)
        {
            generarBackup();
        }

        private void btn_RestaurarBackup_Click(object sender, EventArgs e)
        {
            // The restore plan is written only after the user answers Yes to both dialogs; a No to
            // either does nothing.
            if (MessageBox.Show("Esta es una operacion delicada, se recomienda que solo sea efectuada por personal cualificado y con conocimiento técnico. Solo debe efectuarse en casos de perdida de informacion o corrupcion de datos irrecuperable, esta Ud seguro de lo que esta haciendo?", "Alerta!!!!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                if (MessageBox.Show("Por favor confirme que esta seguro, todos los datos actuales del sistema serán reemplazados, la operacion no se puede retroceder. Continuar?", "Alerta!!!!", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    restaurarBackup();

                }


        }

        /// <summary>
        /// The dialog starts from the path already typed. FilterIndex 2 picks the second filter
        /// pair, "All files", as the default.
        /// </summary>
        private void btn_BrowseRutaPrincipalGenerar_Click(object sender, EventArgs e)
        {

            using SaveFileDialog sf = new SaveFileDialog();

            sf.FileName = txt_RutaPrincipalGenerar.Text;
            sf.Filter = "bak files (*.bak)|*.bak|All files (*.*)|*.*";
            sf.FilterIndex = 2;
            sf.RestoreDirectory = true;

            if (sf.ShowDialog() == DialogResult.OK)
            {
                // A cancelled dialog or a blank name leaves the existing text unchanged.
                if (sf.FileName.Trim() != "")
                {
                    txt_RutaPrincipalGenerar.Text = sf.FileName;
                }
            }
        }


        /// <summary>
        /// Unlike the generate browse, a cancelled dialog or a blank name clears the text box. The
        /// dialog opens in the backup directory from the shared core config.
        /// </summary>
        private void btn_BrowseRutaPrincipalRestaurar_Click(object sender, EventArgs e)
        {

            using OpenFileDialog of = new OpenFileDialog();
            of.InitialDirectory = uSistema.coreConfig.DirectorioCopiasSeguridad;
            of.Filter = "bak files (*.bak)|*.bak|All files (*.*)|*.*";
            of.FilterIndex = 2;
            of.RestoreDirectory = true;

            if (of.ShowDialog() == DialogResult.OK)
            {
                if (of.FileName.Trim() != "") txt_RutaPrincipalRestaurar.Text = of.FileName;
                else txt_RutaPrincipalRestaurar.Text = "";
            }
            else
                txt_RutaPrincipalRestaurar.Text = "";
        }

        #endregion



        #region logica Backup

        /// <summary>
        /// Both results start as true, so with the checkbox cleared nothing is backed up and the
        /// success message is still shown.
        /// </summary>
        private void generarBackup()
        {
            uRetorno ret1 = new uRetorno(true);
            uRetorno ret2 = new uRetorno(true);

            try
            {
                xCore.Clase.uOperaciones_BDD op = new xCore.Clase.uOperaciones_BDD();

                // Connects to the "Master" database on the server configured in
                // uSistema.coreConfig, using its login and password.
                if (chk_BackupSistemaPrincipal.Checked)
                    ret1 = op.backup_BDD_to_FILE("miniERP", txt_RutaPrincipalGenerar.Text, "MiniERPBackupDEVICE_Re7", uConexion.definir_cadena_conexion_SQL(uSistema.coreConfig.Servidor, "Master", uSistema.coreConfig.Login, uSistema.coreConfig.Pass), true);

                if (ret1.Correcto && ret2.Correcto)
                {
                    MessageBox.Show("El Backup se genero exitosamente");
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Hubo errores: " + ret1.Mensaje + " - " + ret2.Mensaje, "Error en Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only shown to the user; the form stays open, so the user can
                // correct the path and try again.
                MessageBox.Show("Error, fallo en el fichero: " + ex.Message);
            }
        }

        /// <summary>
        /// Does not restore anything now. It writes a plan file of &lt;Planificacion&gt; with one
        /// RestoreBackup child and asks for a restart.
        /// </summary>
        private void restaurarBackup()
        {
            xCore.Manage.cXml xmlGen = new xCore.Manage.cXml();  //creamos nuevo elemento generador de xml

            uRetorno ret1 = new uRetorno(true);
            uRetorno ret2 = new uRetorno(true);
            // creamos el documento XML
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            // Cabecera <?xml version="1.0" encoding="utf-8"?>
            System.Xml.XmlDeclaration xDeclaration = xDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            xDoc.AppendChild(xDeclaration);

            // Primer elemento del árbol
            System.Xml.XmlElement xPlanificacion = xDoc.CreateElement("Planificacion");
            // With the checkbox cleared, the saved plan holds only this empty root element.
            xDoc.AppendChild(xPlanificacion);
            // creamos la direccion del fichero de planificacion de tareas
            System.Xml.XmlElement xElement1;

            // xDoc.Save overwrites any existing file at this path.
            string xmlPath = uSistema.masterPath + "\\TareasINICIO.xml";

            try
            {

                //////////////////BACKUP SISTEMA PRINCIPAL
                if (chk_BackupSistemaPrincipal.Checked)
                {

                    xElement1 = xDoc.CreateElement("RestoreBackup");
                    // restaurarBackup(XmlElement) reads attributes named bdd, rutaFichero,
                    // backupDeviceName and cadenaConexion, so an element queued for it must carry
                    // all four.
                    xPlanificacion.AppendChild(xmlGen.generateXMLbackupPlan(ref xElement1, "miniERP", txt_RutaPrincipalRestaurar.Text, "MiniERPBackupDEVICE_Re7", uConexion.definir_cadena_conexion_SQL(uSistema.coreConfig.Servidor, "Master", uSistema.coreConfig.Login, uSistema.coreConfig.Pass)));

                }
                /////////////GUARDAR PLAN TAREAS XML
                xDoc.Save(xmlPath);

                MessageBox.Show("La aplicacion se debe reiniciar para completar las tareas...", "Reiniciar...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();

            }
            catch (Exception ex)
            { MessageBox.Show("Hubo errores: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }

        }

        //------------------------------------------------------------------------------


        //aniadimos elementos backup que se desean restaurar en el sistema
        //entonces llamaremo al metodo restaurarBackups para que se ejecuten

        private List<System.Xml.XmlElement> xmlBackupElemets = new List<System.Xml.XmlElement>();

        /// <summary>
        /// Elements are kept in insertion order, and duplicates are not filtered, so an element
        /// added twice is restored twice.
        /// </summary>
        public void addBackupElem(System.Xml.XmlElement XMlelem_)
        {
            xmlBackupElemets.Add(XMlelem_);
        }


        /// <summary>
        /// Restores queued elements in order. An empty list returns success. The first element
        /// whose restore is not Correcto adds its message to the result and ends the loop, so later
        /// elements are skipped.
        /// </summary>
        public uRetorno restaurarBackups()
        {
            uRetorno ret = new uRetorno(true);
            uRetorno ret2;

            foreach (System.Xml.XmlElement elem in xmlBackupElemets)
            {
                ret2 = restaurarBackup(elem);
                if (!ret2.Correcto)
                {
                    ret.Correcto = false;
                    ret.Mensaje += ret2.Mensaje;
                    break;
                }
            }
            return ret;
        }


        /// <summary>
        /// Aplicar desde la logica externa fuera de este formulario de configuracion el backup de bases de datos dentro del sistema
        /// </summary>
        /// <returns></returns>
        private uRetorno restaurarBackup(System.Xml.XmlElement xmlElem)
        {
            // Starts as failure, so a cancelled confirmation returns Correcto false and also stops
            // restaurarBackups.
            uRetorno ret = new uRetorno(false);
            string bdd, ruta, device, cadenaCon;
            uRetorno ret_op_bdd;
            xCore.Clase.uOperaciones_BDD op;
            op = new xCore.Clase.uOperaciones_BDD();


            // A missing attribute makes the indexer return null, so .Value throws; nothing here
            // catches it, so the exception reaches the caller.
            bdd = xmlElem.Attributes["bdd"].Value;
            ruta = xmlElem.Attributes["rutaFichero"].Value;
            device = xmlElem.Attributes["backupDeviceName"].Value;
            cadenaCon = xmlElem.Attributes["cadenaConexion"].Value;

            //por mas estetica
            txt_RutaPrincipalGenerar.Text = ruta;

            // Asks once per element; with several queued elements, the user confirms each one
            // separately.
            if (MessageBox.Show("Restaurar el Backup " + bdd, "Restaurar?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                ret_op_bdd = op.restore_File_Backup_to_BDD(bdd, ruta, device, cadenaCon, 1);
                if (!ret_op_bdd.Correcto)
                {
                    ret.Mensaje = "Error critico al restaurar Backup: " + bdd + "la operacion no se ha completado...";
                    // Returns the failure right after the error box; ret.Correcto is still false
                    // from its initial value.
                    MessageBox.Show(ret.Mensaje, "Error Critico", MessageBoxButtons.OK, MessageBoxIcon.Error); return ret;
                }
                else
                {
                    ret.Correcto = true;
                    ret.Mensaje = "Restaurado Correctamente: " + bdd;
                    MessageBox.Show(ret.Mensaje, "Correcto", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                    ret.Correcto = true;
                    return ret;
                }
            }

            return ret;
        }



        #endregion












    }
}
