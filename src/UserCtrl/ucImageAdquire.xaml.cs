using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace xCore.UserCtrl
{
    /// <summary>
    /// Lógica de interacción para ucImageAdquire.xaml
    /// </summary>
    public partial class ucImageAdquire : UserControl
    {

        #region  **** VARIABLES SISTEMA ****************

        public delegate void delegadoPrueba();
        private const int VIDEODEVICE = 0; // zero based index of video capture device to use
        private const int FRAMERATE = 15;
        private int VIDEOWIDTH = 640; // Depends on video device caps  480 640
        private int VIDEOHEIGHT = 480; // Depends on video device caps   320
        private uParametroForm paramForm = new uParametroForm();
        private WebCamService.uWebCamCapture cam = null;
        private System.Drawing.Pen lapiz;
        private Rectangle rectangleFoto;
        private const float ratioWidth = 4.0f;
        private const float ratioHeight = 3.0f;
        private const int THUMBSIZE = 30; // Size of the thumbnail pictures displayed
        private volatile bool workEnded = false;
        private System.Threading.Thread threadCamRefres;
        private System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo;
        private System.Drawing.Imaging.EncoderParameters myEncoderParameters;
        private const long JPEGQUALITY = 30L;
        private volatile bool stopCamRefresh;  // Stops the thread
        private volatile bool closeForm = false;  // Cierra el Form cuando termina el thread
        private List<System.Windows.Controls.Image> listaImagenes = new List<System.Windows.Controls.Image>(); // Lista de imagenes adquiridas.
        #endregion

        private cFotografia fotografia = new cFotografia();

        /// <summary>
        /// Constructor
        /// </summary>
       
        public ucImageAdquire()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Evento que se produce al cargar el control.
        /// Prepara el codificador JPEG e inicializa la WebCam.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void esteControl_Loaded(object sender, RoutedEventArgs e)
        {

            myEncoderParameters = null;
            // Null when no JPEG encoder is installed. Code that saves with it has to check for
            // that.
            myImageCodecInfo = GetEncoderInfo("image/jpeg");

            bool bret = true;

            System.Drawing.Imaging.EncoderParameter _myEncoderParameter;
            // Quality runs from 0 to 100, and the value must be a long to pick this overload.
            _myEncoderParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, JPEGQUALITY);
            myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
            myEncoderParameters.Param[0] = _myEncoderParameter;

            // cFotografia raises no change notification, so a later change to fotografiaSource
            // shows only when the binding is re-evaluated.
            this.DataContext = fotografia;


            #region Build Cam

            try
            {
                //The start index and framespersecond frame rate is 15 by default
                cam = new WebCamService.uWebCamCapture(VIDEODEVICE, FRAMERATE, VIDEOWIDTH, VIDEOHEIGHT);
                
                //Inicializa a FALSE cuando la CAM está arrancada
                stopCamRefresh = false;

                prueba();
                // On success the method returns here and skips the later prueba call and Sleep.
                return;
            }
            catch (Exception ix)
            {
                // Matches the exception text exactly. Any other wording gets the generic error
                // box.
                if (ix.Message == "No video capture devices found at that index!")
                    System.Windows.MessageBox.Show("No hay ninguna camara instalada", "No tienes Cam", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                {
                    
                    System.Windows.MessageBox.Show("Error: " + ix.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

                // INICIALIZA A TRUE PARA QUE NO SE INTENTE REFRESCAR
                stopCamRefresh = true;
                // No hay ninguna cam, por ello vamos a tener que terminar el Form. 
                // No le ponemos stop xq el thread no esta creado
                closeForm = true;

            }

            #endregion
            // Reached only when the camera constructor threw.
            prueba();
            System.Threading.Thread.Sleep(100);


        
        
        }

        private void prueba()
        {
            // Does nothing when the file is missing.
            if (File.Exists(@"C:\close.jpg")) fotografia.fotografiaSource = new BitmapImage(new Uri(@"C:\close.jpg"));

         }

        private void camRefresh(delegadoPrueba deleg_)
        {

            prueba();

            Bitmap bmp;
            IntPtr ip;
            MemoryStream imgStream;
            Exception exError;
            bool bRet;
            DateTime dtInicio;
            bool keepTeletubing = true;
            bool bRetorno_Thread = true;


           
        }


        private System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            int j;
            System.Drawing.Imaging.ImageCodecInfo[] encoders;

            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            // Returns the first encoder whose MIME type matches exactly, or null when none does.
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];

            }
            return null;
        }

        /// <summary>
        /// Crea una Imagen y la guarda en un MemoryStream
        /// </summary>
        /// <param name="imagen"></param>
        /// <param name="lapiz_"></param>
        /// <param name="rect_"></param>
        /// <returns></returns>
        private System.Drawing.Image makePictureBox(System.Drawing.Image imagen, System.Drawing.Pen lapiz_, Rectangle rect_)
        {

            using Bitmap bm = new Bitmap(imagen.Width, imagen.Height);


           

            using Graphics g = Graphics.FromImage(bm);

            MemoryStream ms = new MemoryStream();


            // Draws into a fixed VIDEOWIDTH x VIDEOHEIGHT area, whatever the source size. Parts of
            // the bitmap outside it stay blank.
            g.DrawImage(imagen, new System.Drawing.Rectangle(0, 0, VIDEOWIDTH, VIDEOHEIGHT));
            g.DrawRectangle(lapiz_, rect_);

            bm.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            // Rewound so FromStream reads from the start. The stream is not disposed, because
            // Image.FromStream needs it open for the image's lifetime.
            ms.Position = 0;

            return System.Drawing.Image.FromStream(ms);
        }






    }

    /// <summary>
    /// Clase contenedora de las imagenes que se van a mostrar por pantalla.
    /// </summary>
    public class cFotografia
    {
        private System.Windows.Media.ImageSource _fotografiaSource;
        public System.Windows.Media.ImageSource fotografiaSource
        {
            get { return _fotografiaSource; }
            set { _fotografiaSource = value; }
        }

        public cFotografia()
        {
        }

        /// <param name="source_"></param>
        public cFotografia(System.Windows.Media.ImageSource source_)
        {
            _fotografiaSource = source_;
        }
    }
}
