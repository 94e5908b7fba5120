using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace xCore.Formulario
{
    /// <summary>
    /// Formulario que permite adquirir una imagen desde un fichero o desde la webcam
    /// La imagen se devuelve a través del delegado definido en los parámetros del formulario
    /// </summary>
    public class ufImageAdquire : Form
    {
        #region Enumeradores
        //******************************************
        /// <summary>
        /// Modo de acción que uusara el Formulario
        /// Se usa junto con la clase uParámetrosForm para inicializar el Formulario en distintos metodos
        /// </summary>
        public enum enumModoForm
        {
            /// <summary>
            /// Only mode this form accepts; Load, FormClosing and metodoCallBack show a critical
            /// error for any other value of paramForm.modo.
            /// </summary>
            GenericCall = -1           // Cuando solo hay definido una accion genérica
        }
        //******************************************
        #endregion Enumeradores

        #region variables_globales
        private OpenFileDialog ofd; // diálogo de búsqueda de imagenes
        private Image imagen; // imagen con mapa de bits a pasar en el devolución de datos
        private uParametroForm paramForm = new uParametroForm();
        /// <summary>
        /// Camera index passed to ufWebCamCapture; the one-argument and three-argument constructors
        /// leave it at 0.
        /// </summary>
        private int devIDNum = 0;
        /// <summary>
        /// Default 640x480 capture size, used only when a constructor without width and height is
        /// called.
        /// </summary>
        private int webCamWidth = 640;
        private int webCamHeight = 480;
        // controles del formulario
        private Button btn_Browse;
        private Button btn_WebCam;
        private Button btn_Cancel;
        private IContainer components = null;
        #endregion

        #region Constructores
        //********************************************
        /// <summary>
        /// Constructor por defecto._
        /// </summary>
        public ufImageAdquire() : base()
        {
            // inicializa el form
            InitializeComponent();
        }
        //********************************************

        public ufImageAdquire(uParametroForm pf, int webCamWidth_, int webCamHeight_, int devIDNum_) : this()
        {
            // Keeps the caller's parameters, including Deleg_param_retorn, which receives the
            // image or the cancel notice.
            this.paramForm = pf;
            this.webCamWidth = webCamWidth_;
            this.webCamHeight = webCamHeight_;
            this.devIDNum = devIDNum_;
        }

        public ufImageAdquire(uParametroForm pf, int webCamWidth_, int webCamHeight_) : this()
        {
            this.paramForm = pf;
            this.webCamWidth = webCamWidth_;
            this.webCamHeight = webCamHeight_;
        }

        public ufImageAdquire(uParametroForm pf) : this()
        {
            // asigna los parametros de este formulario
            this.paramForm = pf;
            this.devIDNum = 0;
        }

        #endregion Constructores

        #region event_Form
        /// <summary>
        /// Evento que se acciona al cargar el formulario
        /// Lo usamos para inicializar el diálogo de búsqueda de imagenes
        /// </summary>
        private void ufImageAdquire_Load(object sender, EventArgs e)
        {
            // asigna el titulo del formulario
            this.Text = "Registrar Imagen";

            // The file dialog is created only in GenericCall mode, so with any other mode ofd
            // stays null and btn_Browse_Click fails.
            switch ((enumModoForm)this.paramForm.modo)
            {
                case enumModoForm.GenericCall:
                    // inicializa el objeto dialago de busqueda
                    ofd = new OpenFileDialog();
                    // incialmente se ubica en la carpeta de imagenes del sistema
                    ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    // establece los filtros
                    ofd.Filter = "jpg files (*.jpg)|*.jpg|Bit Map files (*.bmp)|*.bmp";
                    ofd.FilterIndex = 1;
                    // la propiedad RestoreDirectory establece que siempre vuelva al directorio que estamos
                    ofd.RestoreDirectory = true;
                    break;
                default:
                    System.Windows.Forms.MessageBox.Show("Error critico no reconozco el Modo Accion LoadForm, " + this.Name, "Error Critico", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    break;
            }
        }
        /// <summary>
        /// Evento que se emite cuando se cierra el formulario
        /// </summary>
        private void ufImageAdquire_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, including after a successful callBack, so the caller always
            // also receives a Cancelo=true notice after any image.
            uParametroForm parametro_ = new uParametroForm();
            // invoca al metodo definido en el contructor de llamada para notificar el retorno de datos
            if (this.paramForm.Deleg_param_retorn != null)
            {
                parametro_.descripcion = this.paramForm.descripcion;
                switch ((enumModoForm)this.paramForm.modo)
                {
                    case enumModoForm.GenericCall:
                        parametro_.Cancelo = true;
                        parametro_.formEnabled = true;
                        parametro_.modo = enumModoForm.GenericCall;
                        // Sets formEnabled to true so the caller can re-enable itself if it
                        // disabled itself before opening this form.
                        this.paramForm.Deleg_param_retorn(parametro_);
                        break;
                    default:
                        System.Windows.Forms.MessageBox.Show("Error critico no reconozco el Modo Accion btn cancelar, " + this.Name, "Error Critico", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        break;
                }
            }
        }
        #endregion event_Form

        #region event_Control

        private void btn_Browse_Click(object sender, EventArgs e)
        {
            // si ha seleccionado un fichero
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK && ofd.FileName.Trim() != "")
            {
                // carga la imagen a través de un objeto de tipo PictureBox
                PictureBox img_ = new PictureBox();
                // Load errors such as a missing or non-image file are shown to the user and the
                // form stays open for another try.
                try
                {	
                    // Loading through a PictureBox gives an Image that callBack can hand to the
                    // caller; img_ itself is never added to the form.
                    img_.Load(ofd.FileName);
                    imagen = img_.Image;
                    callBack();
                }
                catch (Exception ex_)
                {
					System.Windows.Forms.MessageBox.Show("Hubo un error al cargar la imagen " + ex_.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }

        }

        private void btn_WebCam_Click(object sender, EventArgs e)
        {
            // captura una imagen a través de la webcam, deshabilita el formulario hasta que no termine de procesar la imagen
            this.Enabled = false;
            // metodoCallBack receives both the chosen image and the cancel notice.
            uParametroForm param = new uParametroForm((int)ufWebCamCapture.enumModoForm.unicoModoGenerico, "Web Foto", false, true, new uParametroForm.Delegado_CallBack_Form(metodoCallBack));
            ufWebCamCapture w = new ufWebCamCapture(param, this.webCamWidth, this.webCamHeight, devIDNum);
            // Shown non-modally; this form stays disabled until metodoCallBack restores Enabled
            // from formEnabled.
            w.Show();
        }
        public void metodoCallBack(uParametroForm paramRet)
        {
            // ufWebCamCapture sends formEnabled true on both select and cancel, so this form is
            // re-enabled either way.
            this.Enabled = paramRet.formEnabled;
            // si el usuario no cancela
            if (paramRet.Cancelo == false)
            { 
                // The switch uses this form's own mode, not the mode in paramRet, which
                // ufWebCamCapture sets to -1.
                switch ((enumModoForm)this.paramForm.modo)
                {
                    case enumModoForm.GenericCall:
                        //si el objeto no es nulo y pertenece al tipo adecuado emitimos el evento de llamada y cerramos el formulario
                        if (paramRet.Objeto != null && paramRet.Objeto is Image)
                        {
                            // Anything other than a non-null Image is ignored, and the form then
                            // stays open.
                            imagen = (Image)paramRet.Objeto;
                            callBack();
                            this.Close();
                        }
                        break;
                    default:
                        System.Windows.Forms.MessageBox.Show("Error critico no reconozco el Modo Accion btn cancelar, " + this.Name, "Error Critico", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        break;
                }
            } 
        }

        /// <summary>
        /// Sends the image with mode -1 (GenericCall) and then closes, which also raises
        /// FormClosing and its cancel notice.
        /// </summary>
        private void callBack()
        {
            // emitimos evento a la clase que ha llamado y cerramos el formulario
            if (this.paramForm.Deleg_param_retorn != null && imagen != null)
            {
                // emite un evento con valor GenericCall, objeto pasado la imagen
                uParametroForm paramRet = new uParametroForm((int)enumModoForm.GenericCall, this.paramForm.descripcion, false, true, null);
                paramRet.Objeto = imagen;
                this.paramForm.Deleg_param_retorn(paramRet);
            }
            // Closes even when there is no delegate or imagen is null, so the user never gets a
            // second try in that case.
            this.Close();
        }
        /// <summary>
        /// btn que cierra el formulario
        /// </summary>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            // cancelamos emisión y cerramos
            this.Close();
        }

        #endregion event_Control

        #region diseño
        /// <summary>
        /// Libera los recursos del formulario
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed; the loaded Image belongs to the caller once
            // passed.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ufImageAdquire));
            this.btn_WebCam = new Button();
            this.btn_Browse = new Button();
            this.btn_Cancel = new Button();
            this.SuspendLayout();
            // 
            // btn_WebCam
            // 
            this.btn_WebCam.Image = xCore.Properties.Resources.webCam;
            this.btn_WebCam.Location = new Point(19, 10);
            this.btn_WebCam.Name = "btn_WebCam";
            this.btn_WebCam.Size = new Size(100, 75);
            this.btn_WebCam.TabIndex = 1;
            this.btn_WebCam.UseVisualStyleBackColor = true;
            this.btn_WebCam.Click += new EventHandler(this.btn_WebCam_Click);
            // 
            // btn_Browse
            // 
            this.btn_Browse.Image = xCore.Properties.Resources.folder;
            this.btn_Browse.Location = new Point(146, 10);
            this.btn_Browse.Name = "btn_Browse";
            this.btn_Browse.Size = new Size(100, 75);
            this.btn_Browse.TabIndex = 0;
            this.btn_Browse.UseVisualStyleBackColor = true;
            this.btn_Browse.Click += new EventHandler(this.btn_Browse_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Location = new Point(19, 93);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new Size(227, 40);
            this.btn_Cancel.TabIndex = 2;
            this.btn_Cancel.Text = "Cancelar";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new EventHandler(this.btn_Cancel_Click);
            // 
            // ufImageAdquire
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(261, 139);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_WebCam);
            this.Controls.Add(this.btn_Browse);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximumSize = new Size(277, 177);
            this.MinimumSize = new Size(277, 177);
            this.Name = "ufImageAdquire";
            this.Text = "ufImageAdquire";
            this.FormClosing += new FormClosingEventHandler(this.ufImageAdquire_FormClosing);
            this.Load += new EventHandler(this.ufImageAdquire_Load);
            this.ResumeLayout(false);
        }
        #endregion diseño
    }
}
