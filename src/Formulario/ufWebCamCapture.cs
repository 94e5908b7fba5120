using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WebCamService;

namespace xCore.Formulario
{
    /// <summary>
    /// <para>Interfaz de salvada  de imagenes</para>
    /// Muestra Ventana de Adquisición de imagenes utilizando la WEBCAM, precisa de la Clase WebCamService
    /// </summary>
    public class ufWebCamCapture : Form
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
            /// Only mode defined, value 0; ufImageAdquire creates this form with mode 0.
            /// </summary>
            unicoModoGenerico = 0           // Cuando solo hay definido una accion genérica
        }
        //******************************************
        #endregion Enumeradores

        #region Variables
        /// <summary> framerate de grabación </summary>
        private const int FRAMERATE = 15;
        /// <summary>
        /// Overwritten by the constructor; makePictureBox draws each frame at this size.
        /// </summary>
        private int VIDEOWIDTH = 640;
        private int VIDEOHEIGHT = 480;
        /// <summary>
        /// JPEG quality 0-100 for myEncoderParameters; the Save calls in this class do not pass
        /// those parameters.
        /// </summary>
        private const long JPEGQUALITY = 30L;
        // lapiz y cuadrado que marca la zona en rojo de recorte de imagen
        private Pen lapiz;
        private Rectangle rectangleFoto;
        // ratio de división de imagen para recorte
        private const float ratioWidth = 4;
        private const float ratioHeight = 3;
        // tamaño de thumbnails
        private const int THUMBSIZE = 30;
        // hilo del video
        private Thread threadCamRefres;
        private uParametroForm paramForm = new uParametroForm();
        private ImageCodecInfo myImageCodecInfo;
        private EncoderParameters myEncoderParameters;
        // booleanos volatiles que se mantienen sincronizados
        private volatile bool stopCamRefresh;               // captura imagen desde video
        /// <summary>
        /// Set only by the camera thread after the camera is stopped and disposed; FormClosing
        /// delays the close until it is true.
        /// </summary>
        private volatile bool workEnded = false;			// el hilo ha finalizado 
        /// <summary>
        /// Tells the camera thread to close the form via Invoke once it has finished.
        /// </summary>
        private volatile bool closeForm = false;            // cerrar Form
        // objeto captura WEBCAM
        WebCamService.uWebCamCapture cam = null;
        // IDENTIFICADOR NUMERICO DE CAMARA
        private int devIDNum = 0;
        // lista de las imagenes capturadas
        List<Image> listaImagenes = new List<Image>();
        // controles del formulario
        private PictureBox picBox_Imagen;
        private Button btn_TomarFoto;
        private ListView listView_VistasImagenes;
        private ImageList imaList_Imagenes;
        private Button btn_Seleccionar;
        private Button btn_Cancelar;
        private SplitContainer splitContainer;
        private Panel panelPicBox;
        private IContainer components = null;
        #endregion

        #region Constructores
        //********************************************
        /// <summary>
        /// Constructor Paramétrico, usa la camara 0
        /// </summary>
        public ufWebCamCapture(uParametroForm pf, int webCamWidth_, int webCamHeight_) : this(pf, webCamWidth_, webCamHeight_, 0) {}
        //********************************************


        //********************************************
        /// <summary>
        /// Constructor Paramétrico
        /// </summary>
        /// <param name="pf">parámetros del formulario</param>
        public ufWebCamCapture(uParametroForm pf, int webCamWidth_, int webCamHeight_, int devIDNum_) : this(pf)
        {
            VIDEOWIDTH = webCamWidth_;
            VIDEOHEIGHT = webCamHeight_;
            lapiz = new Pen(Brushes.Red, 1);
            // Red crop marker one pixel larger than the 3:4 area cut by convertFotoCarnet (for
            // 640x480, x 140..499), so the line falls just outside the crop.
            rectangleFoto = new Rectangle((VIDEOWIDTH - VIDEOHEIGHT * 3 / 4) / 2 - 1, -1, VIDEOHEIGHT * 3 / 4 + 1, VIDEOHEIGHT + 1);
            this.devIDNum = devIDNum_;
        }
        //********************************************


        //********************************************
        /// <summary>
        /// Constructor Paramétrico
        /// </summary>
        /// <param name="pf">parámetros del formulario</param>
        public ufWebCamCapture(uParametroForm pf) : base()
        {
            // inicializa el form
            InitializeComponent();

            // asigna los parametros de este formulario
            paramForm = pf;

            // asigna el nombre en el titulo del formulario
            if (pf.descripcion != "") this.Text = pf.descripcion;
        }
        //********************************************
        #endregion Constructores

        #region event_Form
        private void ufWebCamCapture_Load(object sender, EventArgs e)
        {
            // asigna el titulo del formulario, si el llamador no ha dado uno
            if (string.IsNullOrEmpty(paramForm.descripcion)) this.Text = "Adquirir Imagen";

            myEncoderParameters = null;
            // Returns null if no JPEG encoder is installed.
            myImageCodecInfo = GetEncoderInfo("image/jpeg");		// Para pasar la imagen a jpeg
            // miniatura 
            imaList_Imagenes.ImageSize = new Size(90, 120);
            listView_VistasImagenes.LargeImageList = imaList_Imagenes;

            // por defecto hemos elegido una compresion de 30L
            EncoderParameter myEncoderParameter = new EncoderParameter(Encoder.Quality, JPEGQUALITY);
            myEncoderParameters = new EncoderParameters(1);
            myEncoderParameters.Param[0] = myEncoderParameter;

            picBox_Imagen.SizeMode = PictureBoxSizeMode.StretchImage;

            try
            { 
                // The capture size and frame rate are requested here; camRefresh reads the actual
                // Width, Height and Stride back from cam.
                cam = new WebCamService.uWebCamCapture(this.devIDNum, FRAMERATE, this.VIDEOWIDTH, this.VIDEOHEIGHT);
                cam.Start();

                stopCamRefresh = false;
            }
            catch (Exception ex)
            {
                // Compares the exception message text, so a different message from WebCamService
                // is shown as a general error.
                if (ex.Message == "No video capture devices found at that index!")
                    MessageBox.Show("No hay ninguna camara instalada", "No tienes Cam", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                { 
                    MessageBox.Show("Error: " + ex.Message + " -> " + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                stopCamRefresh = true;
                // The thread still starts below; with stopCamRefresh already true it skips the
                // loop, sets workEnded and closes the form through Invoke.
                closeForm = true;
            }

            // ponemos en marcha las imagenes del canal, el hilo se inicializa siempre aunque no haya dispositivos de video
            threadCamRefres = new Thread(new ThreadStart(camRefresh));
            threadCamRefres.Start();
            // Short pause so the thread can start before Load returns and the form is shown.
            Thread.Sleep(100);
        }
        /// <summary>
        /// Evento que se emite cuando se cierra el formulario
        /// </summary>
        private void ufWebCamCapture_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Regulamos el acceso a la camara	    
            if (workEnded == false && threadCamRefres != null && threadCamRefres.IsAlive)
            {
                // First close request is cancelled while the thread runs; the thread later calls
                // callBackCloseForm, which comes back here with workEnded true.
                e.Cancel = true;
                stopCamRefresh = true;
                closeForm = true; // proceso de cerrado demorado

                if (Debugger.IsAttached) Console.WriteLine("OnFormClosing No puedo cerrar workEnded: " + workEnded.ToString() + " " + DateTime.Now.ToLongTimeString());
            }
            else
            {
                e.Cancel = false;
                if (Debugger.IsAttached) Console.WriteLine("OnFormClosing Cerrando  workEnded: " + workEnded.ToString() + " " + DateTime.Now.ToLongTimeString());

                // invoca al metodo definido en el contructor de llamada para notificar el retorno de datos
                if (paramForm.Deleg_param_retorn != null)
                {
                    // Sent on every real close, also after btn_Seleccionar has already sent the
                    // image, so the caller gets the image first and then a cancel notice.
                    uParametroForm parametro_ = new uParametroForm(-1, "retornoWebCamCapturedImage", false, true);
                    parametro_.Cancelo = true;
                    paramForm.Deleg_param_retorn(parametro_);
                }
            }
            stopCamRefresh = true;
		}

        private void btn_Cancelar_Click(object sender, EventArgs e)
        {
            stopCamRefresh = true;
            closeForm = true;
            this.Close();
        }

        private void btn_TomarFoto_Click(object sender, EventArgs e)
        {
            // recorta la imagen capturada y la guarda dentro de la lista de imagenes
            if (picBox_Imagen.Image == null) return;   // aun no ha llegado ninguna imagen
            string key_ = System.DateTime.Now.ToString();
            // Crops the preview frame, which already has the red rectangle drawn on it; the line
            // lies outside the 360x480 area that is cut out.
            Image imagenGrande = convertFotoCarnet(picBox_Imagen.Image);
            // The key is the current time to the second, so two shots in the same second share a
            // key; the view takes the image by its index, the last one added.
            imaList_Imagenes.Images.Add(key_, imagenGrande);
            // crea una nueva vista
            ListViewItem item_ = new ListViewItem(key_, key_);
            item_.ImageIndex = imaList_Imagenes.Images.Count - 1;
            listView_VistasImagenes.Items.Add(item_);
            // añade la imagen a la lista
            listaImagenes.Add(imagenGrande);
        }

        private Image convertFotoCarnet(Image imagen)
        {
            // convierte a imagen de carné (360x480)
            MemoryStream stream_ = new MemoryStream();
            // Source area: the centred 3:4 portrait area of the full height, kept 1:1 in the output;
            // in a 640x480 frame x 140 to 499, giving 360x480.
            Rectangle destRegion_ = new Rectangle((VIDEOWIDTH - VIDEOHEIGHT * 3 / 4) / 2, 0, VIDEOHEIGHT * 3 / 4, VIDEOHEIGHT);
            using Bitmap image_ = new Bitmap(destRegion_.Width, destRegion_.Height);
            using (Graphics graphics_ = Graphics.FromImage(image_))
            {
                graphics_.DrawImage(imagen, new Rectangle(0, 0, image_.Width, image_.Height),
                destRegion_, GraphicsUnit.Pixel);
            }
            image_.Save(stream_, System.Drawing.Imaging.ImageFormat.Jpeg);
            // Re-encoded as JPEG; the stream stays open because an Image read from a stream needs
            // it for its lifetime.
            return Image.FromStream(stream_);
        }
        private void btn_Seleccionar_Click(object sender, EventArgs e)
        {
            // continuamos desde los elementos de un listView o si no hay directamente desde la captura de video
            if (listView_VistasImagenes.SelectedItems.Count > 0)
            {
                // The list index is the same as the ListView item index because both are only ever
                // added to together in btn_TomarFoto_Click.
                stopCamRefresh = true;
                // invoca al metodo definido en el contructor de llamada para notificar el retorno de datos
                if (paramForm.Deleg_param_retorn != null)
                {
                    uParametroForm parametro_ = new uParametroForm(-1, "retornoWebCamCapturedImage", false, true, null);
                    // pasa el objeto imagen a través del dislgate y cierra el formulario
                    parametro_.Objeto = listaImagenes[listView_VistasImagenes.SelectedItems[0].Index];
                    paramForm.Deleg_param_retorn(parametro_);
                }
                closeForm = true;
                this.Close();
            }
            else
            {
                // captura la imagen, la procesa dejándola en la lista, y continua el proceso
                
                btn_TomarFoto.PerformClick();
                if (listaImagenes.Count == 0) return;   // sin imagen de la camara no hay foto
                // PerformClick runs TomarFoto at once, so the new shot is the last item and
                // Items.Count - 1 picks it.
                stopCamRefresh = true;
                // invoca al metodo definido en el contructor de llamada para notificar el retorno de datos
                if (paramForm.Deleg_param_retorn != null)
                {
                    uParametroForm parametro_ = new uParametroForm(-1, "retornoWebCamCapturedImage", false, true, null);
                    // pasa el objeto imagen a través del dislgate y cierra el formulario
                    parametro_.Objeto = listaImagenes[listView_VistasImagenes.Items.Count - 1];
                    paramForm.Deleg_param_retorn(parametro_);
                }
                closeForm = true;
                this.Close();
            }
        }


        private void listView_VistasImagenes_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // simula el click sobre el botón de cierre y devolución de datos
            this.btn_Seleccionar.PerformClick();
        }
        #endregion event_Form

        #region funciones_privadas
        /// <summary>
        /// Hilo que saca por la imagen el video
        /// </summary>
        private void camRefresh()
        {
            // hilo que ejecuta la emisión de imagenes desde video, hasta que se pide su parada
            while (stopCamRefresh == false)
            {
                Bitmap newBitmap = null;
                IntPtr imagePtr = IntPtr.Zero;
                try
                {
                    // With no camera, cam is null and this throws on each pass; the catch keeps
                    // the loop running until stopCamRefresh is set.
                    imagePtr = cam.GetBitMap();

                    // The Bitmap wraps the camera buffer without copying, so it must be redrawn by
                    // makePictureBox before the next GetBitMap.
                    newBitmap = new Bitmap(cam.Width, cam.Height, cam.Stride, 
                                        PixelFormat.Format24bppRgb, imagePtr);

                    // volteamos la imagen verticalmente
                    newBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);

                    // The preview belongs to the UI thread: it is set there through Invoke, and the
                    // frame it replaces is released.
                    Image imagen_ = makePictureBox(newBitmap, lapiz, this.rectangleFoto);
                    this.Invoke(new MethodInvoker(() => { Image vieja_ = picBox_Imagen.Image; picBox_Imagen.Image = imagen_; vieja_?.Dispose(); }));

                    cam.Pause();
                    // descansa para dejar disparar otros subprocesos
                    Thread.Sleep(66);
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached) Console.WriteLine(string.Format("{0}: Failed on startup {1}", DateTime.Now.ToString(), ex));
                    Thread.Sleep(66);
                }
                finally
                {
                }
            }

            // The camera is stopped and released on this thread before workEnded is set, so
            // FormClosing cannot finish while the device is in use.
            if (cam != null)
            {
                cam.Stop();
                cam.Dispose();
            }
            Thread.Sleep(100);
            workEnded = true;
            if (Debugger.IsAttached) Console.WriteLine("Work End");
            // si se ha pedido el cierre del form mientras la cam estaba activa hacemos el close
            if (closeForm)
            {
                uDelegados.emptydelegate del_ = new uDelegados.emptydelegate(this.callBackCloseForm);
                // Invoke moves the close to the UI thread; it blocks until callBackCloseForm
                // returns.
                this.Invoke(del_);
            }
        }

              
        private Image makePictureBox(Image imagen, Pen lapiz_, Rectangle rect_)
        {
            using Bitmap bm = new Bitmap(VIDEOWIDTH, VIDEOHEIGHT);
            using Graphics graphics_ = System.Drawing.Graphics.FromImage(bm);
            MemoryStream stream_ = new MemoryStream();
            // Draws at VIDEOWIDTH x VIDEOHEIGHT whatever the frame size, so a camera that returns
            // another size is scaled into it.
            graphics_.DrawImage(imagen, new Rectangle(0, 0, VIDEOWIDTH, VIDEOHEIGHT)); 
            graphics_.DrawRectangle(lapiz_, rect_);
            bm.Save(stream_, System.Drawing.Imaging.ImageFormat.Jpeg);
            // JPEG round trip gives an image that does not depend on the camera buffer.
            return Image.FromStream(stream_);
        }

        private ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] codecs_ = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < codecs_.Length; ++j)
            {
                if (codecs_[j].MimeType == mimeType)
                    return codecs_[j];
            }
            return null;
        }

        /// <summary>
        /// metodo reentrante Callback que cierra el formulario, después del proceso asincrono
        /// </summary>
        private void callBackCloseForm()
        {
            this.Close();
        }
        #endregion

        private void panelPicBox_Resize(object sender, EventArgs e)
        {
            // mantenemos la relación de selección 4/3
            if (panelPicBox.Width*ratioHeight >= panelPicBox.Height*ratioWidth)
            {
                picBox_Imagen.Height = panelPicBox.Height;
                picBox_Imagen.Width = (int)(picBox_Imagen.Height * ratioWidth/ratioHeight);
            }
            else
            {   
                picBox_Imagen.Width = panelPicBox.Width;
                picBox_Imagen.Height = (int)(picBox_Imagen.Width * ratioHeight / ratioWidth);
            }
            // centra el picturebox en el panel
            int x_ = (panelPicBox.Width - picBox_Imagen.Bounds.Width) / 2;
            int y_ = (panelPicBox.Height - picBox_Imagen.Bounds.Height) / 2;
            // establece la posición centrada del picture box sobre el panel contenedor
            picBox_Imagen.SetBounds(x_, y_, picBox_Imagen.Width, picBox_Imagen.Height);
        }

        #region diseño
        /// <summary>
        /// Libera los recursos del formulario
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ufWebCamCapture));
            this.picBox_Imagen = new PictureBox();
            this.btn_TomarFoto = new Button();
            this.listView_VistasImagenes = new ListView();
            this.imaList_Imagenes = new ImageList(this.components);
            this.btn_Seleccionar = new Button();
            this.btn_Cancelar = new Button();
            this.splitContainer = new SplitContainer();
            this.panelPicBox = new Panel();
            ((ISupportInitialize)this.picBox_Imagen).BeginInit();
            ((ISupportInitialize)this.splitContainer).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panelPicBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // picBox_Imagen
            // 
            this.picBox_Imagen.Location = new Point(0, 0);
            this.picBox_Imagen.Margin = new Padding(0);
            this.picBox_Imagen.Name = "picBox_Imagen";
            this.picBox_Imagen.Size = new Size(320, 240);
            this.picBox_Imagen.TabIndex = 0;
            this.picBox_Imagen.TabStop = false;
            // 
            // btn_TomarFoto
            // 
            this.btn_TomarFoto.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btn_TomarFoto.Location = new Point(97, 251);
            this.btn_TomarFoto.Name = "btn_TomarFoto";
            this.btn_TomarFoto.Size = new Size(75, 23);
            this.btn_TomarFoto.TabIndex = 1;
            this.btn_TomarFoto.Text = "Tomar Foto";
            this.btn_TomarFoto.UseVisualStyleBackColor = true;
            this.btn_TomarFoto.Click += new EventHandler(this.btn_TomarFoto_Click);
            // 
            // listView_VistasImagenes
            // 
            this.listView_VistasImagenes.Activation = ItemActivation.OneClick;
            this.listView_VistasImagenes.Dock = DockStyle.Fill;
            this.listView_VistasImagenes.HoverSelection = true;
            this.listView_VistasImagenes.Location = new Point(0, 0);
            this.listView_VistasImagenes.MultiSelect = false;
            this.listView_VistasImagenes.Name = "listView_VistasImagenes";
            this.listView_VistasImagenes.Size = new Size(160, 282);
            this.listView_VistasImagenes.TabIndex = 2;
            this.listView_VistasImagenes.UseCompatibleStateImageBehavior = false;
            this.listView_VistasImagenes.MouseDoubleClick += new MouseEventHandler(this.listView_VistasImagenes_MouseDoubleClick);
            // 
            // imaList_Imagenes
            // 
            this.imaList_Imagenes.ColorDepth = ColorDepth.Depth8Bit;
            this.imaList_Imagenes.ImageSize = new Size(16, 16);
            this.imaList_Imagenes.TransparentColor = Color.Transparent;
            // 
            // btn_Seleccionar
            // 
            this.btn_Seleccionar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btn_Seleccionar.Location = new Point(7, 251);
            this.btn_Seleccionar.Name = "btn_Seleccionar";
            this.btn_Seleccionar.Size = new Size(75, 23);
            this.btn_Seleccionar.TabIndex = 3;
            this.btn_Seleccionar.Text = "Seleccionar";
            this.btn_Seleccionar.UseVisualStyleBackColor = true;
            this.btn_Seleccionar.Click += new EventHandler(this.btn_Seleccionar_Click);
            // 
            // btn_Cancelar
            // 
            this.btn_Cancelar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn_Cancelar.Location = new Point(244, 251);
            this.btn_Cancelar.Name = "btn_Cancelar";
            this.btn_Cancelar.Size = new Size(75, 23);
            this.btn_Cancelar.TabIndex = 4;
            this.btn_Cancelar.Text = "Cancelar";
            this.btn_Cancelar.UseVisualStyleBackColor = true;
            this.btn_Cancelar.Click += new EventHandler(this.btn_Cancelar_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.listView_VistasImagenes);
            this.splitContainer.Panel2.Controls.Add(this.panelPicBox);
            this.splitContainer.Panel2.Controls.Add(this.btn_Cancelar);
            this.splitContainer.Panel2.Controls.Add(this.btn_Seleccionar);
            this.splitContainer.Panel2.Controls.Add(this.btn_TomarFoto);
            this.splitContainer.Size = new Size(494, 282);
            this.splitContainer.SplitterDistance = 160;
            this.splitContainer.TabIndex = 5;
            // 
            // panelPicBox
            // 
            this.panelPicBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelPicBox.Controls.Add(this.picBox_Imagen);
            this.panelPicBox.Location = new Point(4, 3);
            this.panelPicBox.Name = "panelPicBox";
            this.panelPicBox.Size = new Size(320, 240);
            this.panelPicBox.TabIndex = 5;
            this.panelPicBox.Resize += new EventHandler(this.panelPicBox_Resize);
            // 
            // ufWebCamCapture
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(494, 282);
            this.Controls.Add(this.splitContainer);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(510, 320);
            this.Name = "ufWebCamCapture";
            this.Text = "ufWebCamCapture";
            this.FormClosing += new FormClosingEventHandler(this.ufWebCamCapture_FormClosing);
            this.Load += new EventHandler(this.ufWebCamCapture_Load);
            ((ISupportInitialize)this.picBox_Imagen).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.panelPicBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion diseño
    }
}
