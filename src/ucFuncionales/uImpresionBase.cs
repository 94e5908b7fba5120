/*
 * Draws the parts of a printed report onto the Graphics of a PrintPageEventArgs: a company header
 * with a scaled logo, sideways text, shaded section headers, labelled boxes, subtotal bands, a
 * footer band and a stamp box. The layout settings live in fields. These include the box size
 * TamX/TamY, the origin PosX/PosY, line widths, row heights, font names and sizes, the shading
 * brush and two language ids. The constructor seeds them, and callers can change them before
 * drawing. The generate_ methods build on the lower-level box methods, and every title passes
 * through Traducir once for each language id. The drawing methods return nothing, so the caller
 * must carry the vertical position from one block to the next.
 */
using xCore;
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Drawing.Printing;
using System.Drawing;   //para Point y Size


namespace xCore.ucFuncionales
{
    /// <summary>
    /// generate_cabecera is the only virtual member. Every helper reads the shared layout fields at
    /// call time, so changing a property affects all later drawing calls on the same instance.
    /// </summary>
    public class uImpresionBase
    {
        /// <summary>
        /// This is the fill that generate_cabeceraSeccion paints behind each section title.
        /// Assigning another brush changes the shading of every later section header.
        /// </summary>
        private System.Drawing.Brush _Brocha = System.Drawing.Brushes.LightGray;        //indica si imprimirá cuadros con el fondo sombreado, 
        private float _offsetX;
        private float _offsetY;
        private int _paginaNro;        
        private float _grosorCuadro;
        private float _TamX;
        private float _TamY;
        private float _Max_Y_BloqueDetalles;
        private float _AlturaFilaTotalesBasesIva;
        private float _PosX;
        private float _PosY;
        private float _DistanciaX;
        private float _DistanciaY;        
        private float _alturaBloqueObservaciones;
        private float _espacioAnteriorBloqueObservaciones;
        private float _estpacioPosteriorBloqueObservaciones;           
        private float _offsetY2;
        private float _grosorCuadroG;
        private float _grosorLinea;
        private float _alturaFila;
        private float _AlturaCabSeccion;
        private float _espacioSuperiorDespuesTituloSeccion;
        private float _espacioAntesSubtotalSeccion;
        private float _espacioEntreSecciones;
        private List<uImpresionPagina> _paginas = new List<uImpresionPagina>();     //lista de paginas que tendra el informe
        private int _elemActiv;
        private int _elemTot;
        private bool _conLineas;
        private int _tamLetraTitulos;
        private int _tamLetraDatosCliente;
        private int _tamletraEncabezado;
        private string _nombreFuenteTabla;
        private int _tamañoFuenteTabla;
        private string _fuenteTitulos;
        private string _fuenteDatosCliente;
        private string _idIdioma1;
        private string _idIdioma2;
        private float _Max_Y_BloqueDetallesFinal;
               

        /// <summary>
        /// These properties pass straight through to the fields above with no validation, so zero
        /// or negative sizes reach the drawing code unchanged.
        /// </summary>
        public float offsetX { get => _offsetX; set => _offsetX = value; }
        public float offsetY { get => _offsetY; set => _offsetY = value; }
        public int paginaNro { get => _paginaNro; set => _paginaNro = value; }
        public float grosorCuadro { get => _grosorCuadro; set => _grosorCuadro = value; }
        public float TamX { get => _TamX; set => _TamX = value; }
        public float TamY { get => _TamY; set => _TamY = value; }
        public float Max_Y_BloqueDetalles { get => _Max_Y_BloqueDetalles; set => _Max_Y_BloqueDetalles = value; }
        public float AlturaFilaTotalesBasesIva { get => _AlturaFilaTotalesBasesIva; set => _AlturaFilaTotalesBasesIva = value; }
        public float PosX { get => _PosX; set => _PosX = value; }
        public float PosY { get => _PosY; set => _PosY = value; }
        public float DistanciaX { get => _DistanciaX; set => _DistanciaX = value; }
        public float DistanciaY { get => _DistanciaY; set => _DistanciaY = value; }        
        public float offsetY2 { get => _offsetY2; set => _offsetY2 = value; }
        public float grosorCuadroG { get => _grosorCuadroG; set => _grosorCuadroG = value; }
        public float grosorLinea { get => _grosorLinea; set => _grosorLinea = value; }
        public float alturaFila { get => _alturaFila; set => _alturaFila = value; }
        public float AlturaCabSeccion { get => _AlturaCabSeccion; set => _AlturaCabSeccion = value; }
        public float espacioSuperiorDespuesTituloSeccion { get => _espacioSuperiorDespuesTituloSeccion; set => _espacioSuperiorDespuesTituloSeccion = value; }
        public float espacioAntesSubtotalSeccion { get => _espacioAntesSubtotalSeccion; set => _espacioAntesSubtotalSeccion = value; }
        public float EspacioEntreSecciones { get => _espacioEntreSecciones; set => _espacioEntreSecciones = value; }
        public int elemActiv { get => _elemActiv; set => _elemActiv = value; }
        public int elemTot { get => _elemTot; set => _elemTot = value; }
        public bool conLineas { get => _conLineas; set => _conLineas = value; }
        public int tamLetraTitulos { get => _tamLetraTitulos; set => _tamLetraTitulos = value; }
        public int tamLetraDatosCliente { get => _tamLetraDatosCliente; set => _tamLetraDatosCliente = value; }
        public int tamletraEncabezado { get => _tamletraEncabezado; set => _tamletraEncabezado = value; }
        public string nombreFuenteTabla { get => _nombreFuenteTabla; set => _nombreFuenteTabla = value; }
        public int tamañoFuenteTabla { get => _tamañoFuenteTabla; set => _tamañoFuenteTabla = value; }
        public string fuenteTitulos { get => _fuenteTitulos; set => _fuenteTitulos = value; }
        public string fuenteDatosCliente { get => _fuenteDatosCliente; set => _fuenteDatosCliente = value; }
        public System.Drawing.Brush Brocha { get => _Brocha; set => _Brocha = value; }
        public string idIdioma1 { get => _idIdioma1; set => _idIdioma1 = value; }
        public string idIdioma2 { get => _idIdioma2; set => _idIdioma2 = value; }
        public List<uImpresionPagina> Paginas { get => _paginas; set => _paginas = value; }
        public float Max_Y_BloqueDetallesFinal { get => _Max_Y_BloqueDetallesFinal; set => _Max_Y_BloqueDetallesFinal = value; }
        public float AlturaBloqueObservaciones { get => _alturaBloqueObservaciones; set => _alturaBloqueObservaciones = value; }
        public float EspacioAnteriorBloqueObservaciones { get => _espacioAnteriorBloqueObservaciones; set => _espacioAnteriorBloqueObservaciones = value; }
        public float EstpacioPosteriorBloqueObservaciones { get => _estpacioPosteriorBloqueObservaciones; set => _estpacioPosteriorBloqueObservaciones = value; }

        /// <summary>
        /// No PageUnit is set here, so these numbers are in whatever page unit the caller's
        /// Graphics uses.
        /// </summary>
        public uImpresionBase()
        {
            //INICIAMOS VARIABLES GLOBALES ----------
            _grosorCuadroG = 1;

            // The box methods set their pen to this width just before drawing. It therefore
            // controls box borders and title/value separators, and also the rules drawn by the
            // subtotal, finalizer and stamp methods.
            _grosorCuadro = 0.2F;

            _grosorLinea = 0.2F;

            _elemActiv = 0;
            _offsetY = 0;
            _paginaNro = 0;

            _conLineas = true;

            // tamletraEncabezado sizes the six company detail strings in generate_cabecera.
            // tamLetraTitulos sizes both title lines in generate_cabeceraSeccion.
            _tamletraEncabezado = 10;
            _tamLetraTitulos = 10;
            _tamLetraDatosCliente = 10;

            // _fuenteTitulos is the face for the header details, section titles and footer text.
            // In this class _fuenteDatosCliente is read only as the value font that
            // generate_cabeceraSeccion passes to the horizontal box.
            _fuenteTitulos = "GillSans";
            _fuenteDatosCliente = "Eras Medium ITC";
            _idIdioma1 = idIdioma1;
            _idIdioma2 = idIdioma2;

            _nombreFuenteTabla = "Eras Medium ITC Narrow";
            _tamañoFuenteTabla = 10;

            // alturaFila is the height of the grey band that generate_subtotalSECCION draws.
            _alturaFila = 6;
            _AlturaCabSeccion = 5;
            _espacioSuperiorDespuesTituloSeccion = 1;       //esta variable es la que separa el antes del despues de iniciar la tabla
            _espacioAntesSubtotalSeccion = 1;
            _espacioEntreSecciones = 5;

            _alturaBloqueObservaciones = 8;
            _espacioAnteriorBloqueObservaciones = 1;
            _estpacioPosteriorBloqueObservaciones = 1;
                        
            // TamX is the width of the header rules, footer band and subtotal band, and TamY is
            // the length that generate_textoLateral centres its text against. PosX and PosY are
            // added by makeAbsolutePosition and makePoint to turn relative positions into page
            // positions.
            _TamX = 170;
            _TamY = 270;
            _PosX = 20;
            _PosY = 10;
            _DistanciaX = 0;
            _DistanciaY = 0;
        } 

        /// <summary>
        /// Writes grey text rotated to read bottom-to-top. It sits at horizontal page position
        /// posicion_.X and is centred vertically on TamY/2 plus the 6-unit shift; posicion_.Y has
        /// no effect on where the text lands.
        /// </summary>
        public void generate_textoLateral(ref PrintPageEventArgs p, Font fuente, PointF posicion_, string texto_)
        {
            Pen pen = new Pen(Brushes.Red);
            PointF pos = new PointF();
            StringFormat formato = new StringFormat();

            pos.X = posicion_.Y;
            pos.Y = posicion_.X;
            formato.Alignment = StringAlignment.Far;
            // The translation is applied before the rotation, so it stays a plain 6-unit downward
            // shift on the page. After the 270-degree rotation, a point (x, y) in rotated space
            // lands at page (y, 6 - x).
            p.Graphics.TranslateTransform(0, 6);
            //Rotar 270 grados
            p.Graphics.RotateTransform(270);

            string cad = texto_;
            
            SizeF tamano = p.Graphics.MeasureString(cad, fuente);
            // Far alignment makes pos the end of the string, so the text covers rotated x from
            // pos.X - width to pos.X, which is page y from 6 + TamY/2 - width/2 to 6 + TamY/2 +
            // width/2. Example: TamY 270 and a 40-wide string give pos.X = -115, and the text
            // spans page y 121 to 161.
            pos.X = -((_TamY / 2) - (tamano.Width / 2));
           

            p.Graphics.DrawString(cad, fuente, Brushes.Gray, pos, formato);

            // ResetTransform returns the Graphics to the identity matrix, so any transform the
            // caller had set before this call is discarded as well.
            p.Graphics.ResetTransform();            //Reset, desshacemos la rotacion nueva que nos ha afectado      
        }               

        /// <summary>
        /// Lays out the header relative to posicion_. From top to bottom: the logo, a thin rule 27
        /// units down, two rows of company details in columns at 0, 74 and 128, and a 3-wide rule
        /// 39 units below posicion_.Y.
        /// </summary>
        public virtual void generate_cabecera(ref PrintPageEventArgs p, ref uCentro empresa, Image logo_, PointF posicion_)
        {//APARTADO 1:
         //DIBUJAMOS LA CABECERA CON CIERTOS PARAMETROS PREDEFINIDOS (zona de la empresa)
            Pen pen = new Pen(Brushes.Black);
            Brush brochapen1;
            Font fuenteTitulos = new Font("Eras Medium ITC", 10);
            Font fuenteDatosCliente = new Font("Eras Medium ITC", 10,FontStyle.Italic);
            float Xrun = 0;
            float Yrun = 0;
            PointF posicion = new PointF();
            StringFormat formatoCentro = new StringFormat();
            pen.Width = _grosorCuadroG;
            string texto;
            
            //Escribimos el logo de la empresa ---------------------------------------------
            try
            {
                // Using the smaller of the two ratios keeps the aspect ratio and fits the logo
                // within TamX - 20 wide and 28 high. Example: a 400 x 100 image with TamX 170
                // gives ratioX 0.375 and ratioY 0.28, so it is drawn 112 x 28.
                float ratioX = (_TamX-20) / logo_.Width;              
                float ratioY = 28f / logo_.Height;
                float ratio;
                if (ratioX < ratioY) ratio = ratioX;
                else ratio = ratioY;

                float logoX = logo_.Width * ratio;
                float logoY = logo_.Height * ratio;

                // The 10-unit indent plus the TamX - 20 width limit leaves at least 10 units free
                // on each side of the logo. The X origin is truncated to an int before adding the
                // indent.
                p.Graphics.DrawImage(logo_, (int)posicion_.X + 10, (int)posicion_.Y, logoX, logoY);
            }
            catch (Exception)
            {  }
            // Any exception while scaling or drawing the logo, for example from a null logo_, is
            // swallowed. The rest of the header is still drawn, and the rules and text use fixed
            // offsets whatever size the logo ended up.
            Yrun = Yrun + 27;
            Xrun = 0;
            //Linea bajo logo
            pen = new Pen(Brushes.DarkBlue, 0.7F);
            // This first rule sits at a fixed 27 below the origin, just under the 28-high logo
            // area, and spans the full TamX.
            p.Graphics.DrawLine(pen, Xrun + posicion_.X, Yrun + posicion_.Y, Xrun + posicion_.X + TamX, Yrun + posicion_.Y);

            //Grupo 1 cabecera
            Xrun = 0;
            posicion.X = Xrun + posicion_.X;
            // The first row of details starts 28 below the origin, and the second row is placed 5
            // lower.
            Yrun = Yrun + 1;
            posicion.Y = Yrun + posicion_.Y;
            formatoCentro.Alignment = StringAlignment.Near;
            
            //Grupo1
            texto = empresa.Direccion1;
            // Each detail string gets a new Font built from _fuenteTitulos and
            // _tamletraEncabezado. The column offsets are absolute and nothing is trimmed, so a
            // long address can run into the next column.
            p.Graphics.DrawString(texto, new Font(_fuenteTitulos, _tamletraEncabezado, FontStyle.Regular), Brushes.DarkBlue, posicion, formatoCentro);
            Xrun = Xrun + 74;
            posicion.X = Xrun + posicion_.X;
            texto = "Tel: " + empresa.Telefono;
            p.Graphics.DrawString(texto, new Font(_fuenteTitulos, _tamletraEncabezado, FontStyle.Regular), Brushes.DarkBlue, posicion, formatoCentro);
            Xrun = Xrun + 54;
            posicion.X = Xrun + posicion_.X;
            texto = "CIF: " + empresa.CIF;
            p.Graphics.DrawString(texto, new Font(_fuenteTitulos, _tamletraEncabezado, FontStyle.Regular), Brushes.DarkBlue, posicion, formatoCentro);            
            //Linea 2
            Xrun = 0;
            // This starts the second row 33 below the origin, using the same three column offsets
            // as the first row.
            Yrun = Yrun + 5;
            posicion.X = Xrun + posicion_.X;
            posicion.Y = Yrun + posicion_.Y;
            texto = empresa.Direccion2;
            p.Graphics.DrawString(texto, new Font(_fuenteTitulos, _tamletraEncabezado, FontStyle.Regular), Brushes.DarkBlue, posicion, formatoCentro);
            Xrun = Xrun + 74;
            posicion.X = Xrun + posicion_.X;
            texto = "Fax: " + empresa.Celular;
            p.Graphics.DrawString(texto, new Font(_fuenteTitulos, _tamletraEncabezado, FontStyle.Regular), Brushes.DarkBlue, posicion, formatoCentro);
            Xrun = Xrun + 54;
            posicion.X = Xrun + posicion_.X;
            texto = empresa.Email;
            p.Graphics.DrawString(texto, new Font(_fuenteTitulos, _tamletraEncabezado, FontStyle.Regular), Brushes.DarkBlue, posicion, formatoCentro);
                       
            //Linea bajo cabecera
            Yrun = Yrun + 6;
            Xrun = 0;
            brochapen1 = Brushes.DarkBlue;        
            pen = new Pen(brochapen1, 3);
            // The closing rule sits 39 below posicion_.Y, and callers placing the next block need
            // to start below that.
            p.Graphics.DrawLine(pen, Xrun + posicion_.X, Yrun + posicion_.Y, Xrun + posicion_.X + TamX, Yrun + posicion_.Y);
            //FIN APARTADO
        }

        public void generate_cabeceraSeccion(ref PrintPageEventArgs p, string titulo_, PointF posicion_, SizeF tamaño_)
        {
            PointF posicion=new PointF();

            posicion.X = posicion_.X;
            posicion.Y = posicion_.Y;
            // Brocha fills the whole tamaño_ area, but the title box passed on is fixed at 5 high.
            // A taller tamaño_ therefore leaves shaded space below the title.
            p.Graphics.FillRectangle(Brocha, posicion.X, posicion.Y, tamaño_.Width, tamaño_.Height);
            // A null value makes the box draw titles only. The bold first-language title starts 5
            // in from the left and 0.5 down. The italic second-language title follows at the wider
            // of the two measured title widths plus 2, after an empty separator. Borders are off,
            // so the shading is the only outline.
            makeCuadroMultiLanguageHorizontal(titulo_, idIdioma1, idIdioma2, null, new SizeF(tamaño_.Width, 5), posicion, ref p, new Font(fuenteTitulos, tamLetraTitulos, FontStyle.Bold), new Font(fuenteTitulos,tamLetraTitulos, FontStyle.Italic), new Font(fuenteDatosCliente,10), 0, StringAlignment.Near, StringAlignment.Center, 5, 0.5F, false, "", true);
        }

        /// <summary>
        /// Draws a light grey band TamX wide and 8 high at posicion_, with textoPie_ centred on the
        /// band's midpoint in white, size 16, in _fuenteTitulos. The text is not trimmed, so long
        /// text can extend past the band.
        /// </summary>
        public void generate_piePaginaSite(ref PrintPageEventArgs p,  string textoPie_ , PointF posicion_)
        {
            PointF posicion = posicion_;
                        
            StringFormat formatoCentro = new StringFormat();            
            
            formatoCentro.Alignment = StringAlignment.Center;
            //PIE PAGINA
            p.Graphics.FillRectangle(Brushes.LightGray, posicion_.X, posicion_.Y, _TamX, 8);
            posicion.X = posicion_.X + TamX / 2;
            posicion.Y = posicion_.Y;
            p.Graphics.DrawString(textoPie_, new Font(_fuenteTitulos, 16, FontStyle.Regular), Brushes.White, posicion, formatoCentro);            
        }      

        /// <summary>
        /// This shortcut uses one font for both title lines, a centred legend, a left-aligned
        /// value, margins of 1 and 0.2, borders on and no title shading.
        /// </summary>
        public void makeCuadroMultiLanguageVertical(string idFrase, string idIdioma1_, string idIdioma2_, string cadena_, SizeF tam_, PointF punto_, ref PrintPageEventArgs p, Font fuente_)
        {
				makeCuadroMultiLanguageVertical(idFrase,idIdioma1_,idIdioma2_,cadena_,tam_,punto_,ref p,fuente_,fuente_,0,StringAlignment.Center,StringAlignment.Near,1,0.2F,true,null);
        }

        /// <summary>
        /// Forwards with a single value line (cadena2_ null), no forced title width or title
        /// spacing, and the title/value separator turned on exactly when borders are.
        /// </summary>
        private void makeCuadroMultiLanguageVertical(string idFrase, string idIdioma1_, string idIdioma2_, string cadena_, SizeF tam_, PointF punto_, ref PrintPageEventArgs p, Font fuenteTitle_, Font fuenteTexto_,float enforceXdivPosition_,StringAlignment alineacionLEYENDA_,StringAlignment alineacionTEXTO_,float marginX,float marginY,bool conBordes,Brush brushTitle)
		{
            makeCuadroMultiLanguageVertical(idFrase,  idIdioma1_,  idIdioma2_,  cadena_,  null,  tam_,  punto_ ,ref p,  fuenteTitle_, fuenteTitle_,  fuenteTexto_, enforceXdivPosition_, alineacionLEYENDA_,  alineacionTEXTO_,  marginX,  marginY,  conBordes, brushTitle,0,0  ,conBordes);
		}

        
        /// <summary>
        /// Draws box tam_ at punto_ with a title column on the left. The column holds idFrase in
        /// language 1, with language 2 stacked beneath it when idIdioma2_ is not null. Up to two
        /// value lines appear to the right of the column, trimmed one character at a time so they
        /// fit the remaining width.
        /// </summary>
        public void makeCuadroMultiLanguageVertical(string idFrase, string idIdioma1_, string idIdioma2_, string cadena1_,string cadena2_, SizeF tam_, PointF punto_, ref PrintPageEventArgs p, Font fuenteTitle1_,Font fuenteTitle2_, Font fuenteTexto_ , float enforceXdivPosition_, 
                                                    StringAlignment alineacionLEYENDA_ , StringAlignment alineacionTEXTO_ , float marginX , float marginY , bool conBordes , Brush brushTitle , float enforceTitleWidht_ ,float enforceYtitleSpace_, bool conLineaSeparacion)
        {
            Pen pen = new Pen(Brushes.Black);
            pen.Width = _grosorLinea;
            StringFormat formato = new StringFormat();
            PointF posCad1 = punto_;
            PointF posCad2 = punto_;
            formato.Alignment = alineacionLEYENDA_;
           
            pen.Width = _grosorCuadro;
            float anchoCad1final,despSegCadena;

            // The whole SizeF of the wider title is kept, so its height also sets the gap before
            // the second-language line when enforceYtitleSpace_ is 0.
            SizeF anchoCad1 = p.Graphics.MeasureString(Traducir(idFrase, idIdioma1_), fuenteTitle1_);
            SizeF anchoCad2;

            if (idIdioma2_!=null) anchoCad2 = p.Graphics.MeasureString(Traducir(idFrase, idIdioma2_), fuenteTitle2_);
            else anchoCad2 = new SizeF(0,0);
                
            if (anchoCad2.Width>anchoCad1.Width) anchoCad1 = anchoCad2;
            // The title column is the wider measured title plus twice marginX. Example: titles
            // measuring 20 and 18 with marginX 1 give a column of 22.
            anchoCad1.Width += marginX*2;
                              

            //La barra:
            if (brushTitle!=null)
            {
				// The shading width is enforceTitleWidht_ if set, otherwise enforceXdivPosition_.
				// With enforceXdivPosition_ at 0, the shading is the measured column plus one more
				// marginX, and enforceTitleWidht_ is ignored for it.
				if (enforceXdivPosition_ !=0)
				{
					if (enforceTitleWidht_!=0) p.Graphics.FillRectangle(brushTitle , punto_.X, punto_.Y, enforceTitleWidht_ , tam_.Height);
					else p.Graphics.FillRectangle(brushTitle , punto_.X, punto_.Y,enforceXdivPosition_ , tam_.Height);
				}
				else p.Graphics.FillRectangle(brushTitle , punto_.X , punto_.Y, anchoCad1.Width + marginX , tam_.Height);
 			}

            // The border is drawn after the shading so the fill cannot paint over it.
            if (conBordes)  p.Graphics.DrawRectangle(pen, punto_.X, punto_.Y, tam_.Width, tam_.Height);
                        

            // When "Out" replaces the titles, the value lines below are still trimmed and drawn as
            // usual.
            if (anchoCad1.Width >= tam_.Width)      //caso de que el titulo sea mas ancho que el propio cuadro
            {
                p.Graphics.DrawString("Out", fuenteTitle1_, Brushes.Black, posCad1, formato);
            }
            else
            {
                // With no value and a centred legend, the title centres on the whole box.
                // Otherwise a centred title centres on the measured column, or on
                // enforceTitleWidht_ when that is positive. Any other alignment anchors marginX in
                // from the left.
                if (cadena1_ == null && alineacionLEYENDA_ == StringAlignment.Center)
                    posCad1.X += tam_.Width / 2;
                else if (alineacionLEYENDA_ == StringAlignment.Center && enforceTitleWidht_ <= 0)
                    posCad1.X += marginX + anchoCad1.Width / 2;
                else if (alineacionLEYENDA_ == StringAlignment.Center && enforceTitleWidht_ > 0)
                    posCad1.X += marginX + enforceTitleWidht_ / 2;
                else
                    posCad1.X += marginX;

                posCad1.Y += marginY;

                p.Graphics.DrawString(Traducir(idFrase, idIdioma1_), fuenteTitle1_, Brushes.Black, posCad1, formato);
                // The second-language line goes enforceYtitleSpace_ below the first when that is
                // non-zero, otherwise one measured title height below.
                if (enforceYtitleSpace_ != 0)  posCad1.Y += enforceYtitleSpace_;
                else posCad1.Y += anchoCad1.Height;
                if (idIdioma2_!=null) p.Graphics.DrawString(Traducir(idFrase, idIdioma2_), fuenteTitle2_, Brushes.Black, posCad1, formato);
            }

            if (cadena1_ != null)
            {
                // The separator lands at punto_.X + marginX + column width, which equals punto_.X
                // + anchoCad1final, the left edge of the value area.
                if (conLineaSeparacion)	p.Graphics.DrawLine(pen , punto_.X + marginX + anchoCad1.Width , punto_.Y , punto_.X + marginX + anchoCad1.Width , punto_ .Y + tam_ .Height);
                
                anchoCad1final = anchoCad1.Width + marginX;

                anchoCad1 = p.Graphics.MeasureString(cadena1_, fuenteTexto_);
                anchoCad2 = p.Graphics.MeasureString(cadena2_, fuenteTexto_);

                // This centres a single value line vertically using its untrimmed height. Example:
                // top 50, box height 10 and text height 4 give 53.
                despSegCadena = punto_.Y + tam_.Height / 2 - anchoCad1.Height / 2;

                // The first measurement has no padding, but every re-measure adds marginX + 2, so
                // once trimming starts the text must fit with that padding included. The loop
                // stops on an empty string. Example: box width 80 with column 23 gives a limit of
                // 57.
                while (anchoCad1.Width > tam_.Width - anchoCad1final && cadena1_.Length > 0)
                {
                    cadena1_ = cadena1_.Substring(0, cadena1_.Length - 1); 
                    anchoCad1 = p.Graphics.MeasureString(cadena1_, fuenteTexto_); 
                    anchoCad1.Width += marginX + 2;
                }

                if (cadena2_!=null) while (anchoCad2.Width > tam_.Width - anchoCad1final && cadena2_.Length > 0)
                    {
                        cadena2_ = cadena2_.Substring(0, cadena2_.Length - 1); 
                        anchoCad2 = p.Graphics.MeasureString(cadena2_, fuenteTexto_); 
                        anchoCad2.Width += marginX + 2;
                    }

                // A single value is centred vertically. With two values, the first sits at the top
                // and the second one line lower, using the height of the (possibly trimmed) first
                // line.
                if (cadena2_ == null) posCad1.Y = despSegCadena;
                else
                {
                    posCad1.Y = punto_.Y;
                    posCad2.Y = punto_.Y + anchoCad1.Height;
                }

                // Center anchors at the middle of the value area plus marginX: for box X 10, width
                // 80, column 23 and marginX 1, that is 10 + 23 + 1 + 28.5 = 62.5. Far anchors
                // marginX in from the right edge. Near starts just after the column.
                switch (alineacionTEXTO_)
                {
                    case StringAlignment.Center:            //Centro
                        posCad1.X = punto_.X + anchoCad1final + marginX +(tam_.Width - anchoCad1final)/2;
                        posCad2.X = punto_.X + anchoCad1final + marginX +(tam_.Width - anchoCad1final)/2;
                        break;

                    case StringAlignment.Far:               //Derecha
                        posCad1.X = punto_.X + tam_.Width - marginX;
                        posCad2.X = punto_.X + tam_.Width - marginX;
                        break;

                    case StringAlignment.Near:              //Izquierda
                        if (enforceXdivPosition_ >0)
                        {
                            // A positive enforceXdivPosition_ replaces the measured column only
                            // for this left-aligned placement. The trimming above still used the
                            // measured column.
                            anchoCad1final = enforceXdivPosition_;
                            posCad1.X = punto_.X + anchoCad1final + marginX;
                            posCad2.X = punto_.X + anchoCad1final + marginX;
                        }
                        else
                        {
                            posCad1.X = punto_.X + anchoCad1final + marginX;
                            posCad2.X = punto_.X + anchoCad1final + marginX;
                        }
                        break;
                }
                // The alignment is switched from the legend alignment to the value alignment only
                // after the titles are drawn. Both title lines therefore keep alineacionLEYENDA_.
                formato.Alignment = alineacionTEXTO_;

                p.Graphics.DrawString(cadena1_, fuenteTexto_, Brushes.Black, posCad1, formato);
                if (cadena2_!=null) p.Graphics.DrawString(cadena2_, fuenteTexto_, Brushes.Black, posCad2, formato);
            }
        }
        
        /// <summary>
        /// Uses the same layout as the two-value version but adds a third value line. The values
        /// are placed with their own margins, margenXcadenas_ and margenYcadenas_, while marginX
        /// and marginY only place the titles.
        /// </summary>
        public void makeCuadroMultiLanguageVertical(string idFrase, string idIdioma1_, string idIdioma2_, string cadena1_, string cadena2_, string cadena3_, SizeF tam_, PointF punto_, ref PrintPageEventArgs p, Font fuenteTitle1_, Font fuenteTitle2_, Font fuenteTexto_ , float enforceXdivPosition_, 
                                                    StringAlignment alineacionLEYENDA_ , StringAlignment alineacionTEXTO_ , float marginX , float marginY , bool conBordes , Brush brushTitle , float enforceTitleWidht_ ,float enforceYtitleSpace_, bool conLineaSeparacion,
                                                    float margenXcadenas_ , float margenYcadenas_)
        {
            Pen pen = new Pen(Brushes.Black);
            pen.Width = _grosorLinea;
            StringFormat formato = new StringFormat();
            PointF posCad1 = punto_;
            PointF posCad2 = punto_;
            PointF posCad3 = punto_;
            
            formato.Alignment = alineacionLEYENDA_;
           
            pen.Width = _grosorCuadro;
            float anchoCad1final,despSegCadena;

            SizeF anchoCad1 = p.Graphics.MeasureString(Traducir(idFrase, idIdioma1_), fuenteTitle1_);
            SizeF anchoCad2;

            if (idIdioma2_!=null) anchoCad2 = p.Graphics.MeasureString(Traducir(idFrase, idIdioma2_), fuenteTitle2_);
            else anchoCad2 = new SizeF(0,0);
                
            if (anchoCad2.Width>anchoCad1.Width) anchoCad1 = anchoCad2;
            anchoCad1.Width += marginX*2;

            //La barra:
            if (brushTitle!=null)
            {
				if (enforceXdivPosition_ !=0)
				{
					if (enforceTitleWidht_!=0) p.Graphics.FillRectangle(brushTitle , punto_.X, punto_.Y, enforceTitleWidht_ , tam_.Height);
					else p.Graphics.FillRectangle(brushTitle , punto_.X, punto_.Y,enforceXdivPosition_ , tam_.Height);
				}
				else p.Graphics.FillRectangle(brushTitle , punto_.X , punto_.Y, anchoCad1.Width + marginX , tam_.Height);
 			}

            if (conBordes)  p.Graphics.DrawRectangle(pen, punto_.X, punto_.Y, tam_.Width, tam_.Height);
                        
            if (anchoCad1.Width >= tam_.Width)      //caso de que el titulo sea mas ancho que el propio cuadro
            {
                p.Graphics.DrawString("Out", fuenteTitle1_, Brushes.Black, posCad1, formato);
            }
            else
            {
                // A positive enforceTitleWidht_ replaces the measured column width here. It then
                // also places the separator and sets the value column. When the title is "Out"
                // this step is skipped and the measured width stays.
                if (enforceTitleWidht_>0) anchoCad1.Width = enforceTitleWidht_;
                if (cadena1_ == null && alineacionLEYENDA_ == StringAlignment.Center)
                    posCad1.X += tam_.Width / 2;
                else if (alineacionLEYENDA_ == StringAlignment.Center)
                    posCad1.X += marginX + anchoCad1.Width / 2;
                else
                    posCad1.X += marginX;

                posCad1.Y += marginY;

                p.Graphics.DrawString(Traducir(idFrase, idIdioma1_), fuenteTitle1_, Brushes.Black, posCad1, formato);                
                
                if (enforceYtitleSpace_ != 0)  posCad1.Y += enforceYtitleSpace_;
                else posCad1.Y += anchoCad1.Height;
                if (idIdioma2_!=null) p.Graphics.DrawString(Traducir(idFrase, idIdioma2_), fuenteTitle2_, Brushes.Black, posCad1, formato);
            }

            if (cadena1_ != null)
            {
                // Because anchoCad1.Width may have been overridden above, the separator follows
                // enforceTitleWidht_ when one was given.
                if (conLineaSeparacion)	p.Graphics.DrawLine(pen , punto_.X + marginX + anchoCad1.Width , punto_.Y , punto_.X + marginX + anchoCad1.Width , punto_ .Y + tam_ .Height );
                
                anchoCad1final = anchoCad1.Width + marginX;

                anchoCad1 = p.Graphics.MeasureString(cadena1_, fuenteTexto_);                
                anchoCad2 = p.Graphics.MeasureString(cadena2_, fuenteTexto_);
                SizeF anchoCad3 = p.Graphics.MeasureString(cadena3_, fuenteTexto_);

                // The vertical centre for a lone value uses the untrimmed first-line height, the
                // same as in the two-value overload.
                despSegCadena = punto_.Y + tam_.Height / 2 - anchoCad1.Height / 2;

                // The first value's re-measures add margenXcadenas_ + 2 of padding. The second and
                // third add only margenXcadenas_.
                while (anchoCad1.Width > tam_.Width - anchoCad1final && cadena1_.Length > 0)
                {
                    cadena1_ = cadena1_.Substring(0, cadena1_.Length - 1); 
                    anchoCad1 = p.Graphics.MeasureString(cadena1_, fuenteTexto_); 
                    anchoCad1.Width += margenXcadenas_ + 2;
                }

                if (cadena2_!=null)
                {
                    while (anchoCad2.Width > tam_.Width - anchoCad1final && cadena2_.Length > 0)
                    {
                        cadena2_ = cadena2_.Substring(0, cadena2_.Length - 1); 
                        anchoCad2 = p.Graphics.MeasureString(cadena2_, fuenteTexto_); 
                        anchoCad2.Width += margenXcadenas_ + 0;
                    }
                }

                if (cadena3_!=null)
                {
                    while (anchoCad3.Width > tam_.Width - anchoCad1final && cadena3_.Length > 0)
                    {
                        cadena3_ = cadena3_.Substring(0, cadena3_.Length - 1);
                        anchoCad3 = p.Graphics.MeasureString(cadena3_, fuenteTexto_);
                        anchoCad3.Width += margenXcadenas_ + 0;
                    }
                }

                // With two values, only the first line gets margenYcadenas_. With three, every
                // line is shifted by it. Example: top 40, line heights 4 and margin 0.5 give 40.5,
                // 44.5 and 48.5.
                if (cadena2_ == null) posCad1.Y = despSegCadena;
                else if (cadena3_ == null)
                {
                    posCad1.Y = punto_.Y+margenYcadenas_;
                    posCad2.Y = punto_.Y + anchoCad1.Height;
                }
                else
                {
                    posCad1.Y = punto_.Y + margenYcadenas_;
                    posCad2.Y = punto_.Y + anchoCad1.Height+margenYcadenas_;
                    posCad3.Y = punto_.Y + anchoCad1.Height + anchoCad2.Height+margenYcadenas_;
                }                

                switch (alineacionTEXTO_)
                {
                    case StringAlignment.Center:            //Centro
                        // Centring uses the same formula as the two-value overload, with
                        // margenXcadenas_ in place of marginX.
                        posCad1.X = punto_.X + anchoCad1final + margenXcadenas_ + (tam_.Width - anchoCad1final)/2;
                        posCad2.X = punto_.X + anchoCad1final + margenXcadenas_ + (tam_.Width - anchoCad1final)/2;
                        posCad3.X = punto_.X + anchoCad1final + margenXcadenas_ + (tam_.Width - anchoCad1final) / 2;
                        break;

                    case StringAlignment.Far:               //Derecha
                        posCad1.X = punto_.X + tam_.Width - margenXcadenas_;
                        posCad2.X = punto_.X + tam_.Width - margenXcadenas_;
                        posCad3.X = punto_.X + tam_.Width - margenXcadenas_;
                        break;

                    case StringAlignment.Near:              //Izquierda
                        // enforceXdivPosition_ moves the values only under Near alignment, as in
                        // the two-value overload.
                        if (enforceXdivPosition_ >0)
                        {
                            anchoCad1final = enforceXdivPosition_;
                            posCad1.X = punto_.X + anchoCad1final + margenXcadenas_;
                            posCad2.X = punto_.X + anchoCad1final + margenXcadenas_;
                            posCad3.X = punto_.X + anchoCad1final + margenXcadenas_;
                        }
                        else
                        {
                            posCad1.X = punto_.X + anchoCad1final + margenXcadenas_;
                            posCad2.X = punto_.X + anchoCad1final + margenXcadenas_;
                            posCad3.X = punto_.X + anchoCad1final + margenXcadenas_;
                        }
                        break;
                }
                formato.Alignment = alineacionTEXTO_;

                p.Graphics.DrawString(cadena1_, fuenteTexto_, Brushes.Black, posCad1, formato);
                if (cadena2_!=null) p.Graphics.DrawString(cadena2_, fuenteTexto_, Brushes.Black, posCad2, formato);
                if (cadena3_!=null) p.Graphics.DrawString(cadena3_, fuenteTexto_, Brushes.Black, posCad3, formato);
            }
        }

        /// <summary>
        /// Draws a one-line box: the title in language 1, then separadorTitulos_ and the title in
        /// language 2 on the same line, and optionally a value to the right. The value is trimmed
        /// only when permitirRecorteCadena_ is true.
        /// </summary>
        public void makeCuadroMultiLanguageHorizontal(string idFrase, string idIdioma1_, string idIdioma2_, string cadena_, SizeF tam_, PointF punto_, ref PrintPageEventArgs  p, Font fuenteTitle_,Font fuenteTitle2_, Font fuenteTexto_ , float enforceXdivPosition_, 
            StringAlignment alineacionLEYENDA_ , StringAlignment alineacionTEXTO_ , float marginX , float marginY , bool conBordes , string separadorTitulos_, bool permitirRecorteCadena_)
        {
            Pen pen = new Pen(Brushes.Black);
            pen.Width = _grosorLinea;

            StringFormat formato = new StringFormat();
            PointF posCad1 = punto_;
            
            formato.Alignment = alineacionLEYENDA_;
            
            pen.Width = _grosorCuadro;
            
            if (conBordes)  p.Graphics.DrawRectangle(pen, punto_.X, punto_.Y, tam_.Width, tam_.Height);

            float anchoCadTipo;
            // Both titles have surrounding spaces removed before they are measured and drawn. The
            // wider one alone decides the "Out" test and the value column, even though both titles
            // share the line.
            SizeF anchoReal = p.Graphics.MeasureString(Traducir(idFrase, idIdioma1_).Trim(), fuenteTitle_);
            SizeF anchoReal2;
            if (idIdioma2_!=null)
            {
                anchoReal2 = p.Graphics.MeasureString(Traducir(idFrase, idIdioma2_).Trim(), fuenteTitle2_);
                if (anchoReal2.Width > anchoReal.Width) anchoReal = anchoReal2;
            }

            if (enforceXdivPosition_ > 0)
            {
            }
            else
            {
                if (anchoReal.Width >= tam_.Width)      //caso de que el titulo sea mas ancho que el propio cuadro
                {
                    // When the wider title does not fit, "Out" is drawn at the box corner. The
                    // value is still placed and drawn afterwards.
                    p.Graphics.DrawString("Out", fuenteTitle_, Brushes.Black, posCad1, formato); 
                }
                else
                {
                    if (cadena_ == null && alineacionLEYENDA_ == StringAlignment.Center)
                        posCad1.X += tam_.Width / 2; 
                    else if (alineacionLEYENDA_ == StringAlignment.Center) 
                        posCad1.X += marginX + anchoReal.Width / 2;
                    else 
                        posCad1.X += marginX;

                    posCad1.Y += marginY;

                    p.Graphics.DrawString(Traducir(idFrase, idIdioma1_).Trim(), fuenteTitle_, Brushes.Black, posCad1, formato);

                    // The anchor advances by the wider title's width, not the first title's. The
                    // separator is drawn there and language 2 starts 2 further on. Because formato
                    // still carries the legend alignment, a centred legend moves these centre
                    // anchors instead of start points.
                    posCad1.X += anchoReal.Width + 0;

                    if (idIdioma2_!=null)
                    {
                        p.Graphics.DrawString(separadorTitulos_, fuenteTitle_, Brushes.Black, posCad1, formato);
                        posCad1.X += 2;
                        p.Graphics.DrawString(Traducir(idFrase, idIdioma2_).Trim(), fuenteTitle2_, Brushes.Black, posCad1, formato);
                    }
                }
                if (cadena_ != null)
                {
                    // The divider between title and value is drawn only when borders are on. Its
                    // position is marginX past the wider title width, which is also where the
                    // value area starts.
                    if (conBordes)	p.Graphics.DrawLine(pen , punto_.X + marginX + anchoReal.Width , punto_.Y , punto_.X + marginX + anchoReal.Width , punto_ .Y + tam_ .Height);
                    
                    // Example: a wider title of 30 with marginX 1 gives a value column of 31. A
                    // 100-wide box then leaves 69 for the value.
                    anchoCadTipo = anchoReal.Width + marginX;
                    // Unlike the vertical boxes, the first measurement already includes the
                    // marginX + 2 padding, so padding counts even when no trimming happens.
                    anchoReal = p.Graphics.MeasureString(cadena_, new Font(fuenteTitle_.Name, fuenteTitle_.Size, FontStyle.Regular));
                    anchoReal.Width += marginX + 2;
                                        
                    // Trimming only runs when permitirRecorteCadena_ is true. It measures the value
                    // with a regular-style copy of the title font, not with fuenteTexto_.
                    while (anchoReal.Width  > tam_.Width - anchoCadTipo && cadena_.Length > 0  &&  permitirRecorteCadena_)
                    {
                        cadena_ = cadena_.Substring(0, cadena_.Length - 1);       //Eliminamos el ultimo caracter
                        anchoReal = p.Graphics.MeasureString(cadena_, new Font(fuenteTitle_.Name, fuenteTitle_.Size, FontStyle.Regular));
                        anchoReal.Width += marginX + 2;
                    }
                                        
                    // The value ends up marginY below the title's Y. That is 2 * marginY below the
                    // top when the title was drawn, and 1 * marginY when "Out" was shown.
                    posCad1.Y += marginY;

                    // Center anchors at the middle of the value area plus marginX, Far anchors
                    // marginX in from the right edge, and Near starts marginX past the value
                    // column.
                    switch (alineacionTEXTO_)
                    {
                        case StringAlignment.Center:            //Centro
                            posCad1.X = punto_.X + anchoCadTipo + marginX + (tam_.Width - anchoCadTipo)/2;
                            break;

                        case StringAlignment.Far:               //Derecha
                            posCad1.X = punto_.X + tam_.Width - marginX;
                            break;

                        case StringAlignment.Near:              //Izquierda
                            posCad1.X = punto_.X + anchoCadTipo + marginX;
                            break;
                    }
                    formato.Alignment = alineacionTEXTO_;
                    // The value is drawn with fuenteTexto_, although the trimming above measured
                    // it with a regular copy of the title font.
                    p.Graphics.DrawString(cadena_, fuenteTexto_, Brushes.Black, posCad1, formato);
                }
            }            
        }

        /// <summary>
        /// Draws one string inside an optional border, with no title and no trimming. The caller
        /// supplies the brush, and text too long for tam_ simply extends past it.
        /// </summary>
        public void makeCuadroTextHorizontal(string cadena_, SizeF tam_, PointF punto_, ref PrintPageEventArgs p, Font fuenteTexto_, StringAlignment alineacionTEXTO_, float marginX, float marginY, bool conBordes,Brush brushTexto_)
        {
            Pen pen = new Pen(Brushes.Black);
            pen.Width = _grosorLinea;
            
            StringFormat formato = new StringFormat();
            PointF posCad1 = punto_;
            
            pen.Width = _grosorCuadro;   
            if (conBordes)  p.Graphics.DrawRectangle(pen, punto_.X, punto_.Y, tam_.Width, tam_.Height);         //Pintamos un rectangulo         
              
            posCad1.Y += marginY;

            // Center anchors on the box middle, so X 20 with width 36 gives 38. Far anchors
            // marginX in from the right edge, Near marginX in from the left.
            switch (alineacionTEXTO_)
            {
                case StringAlignment.Center:            //Centro
                    posCad1.X = punto_.X + tam_.Width / 2;
                    break;
                case StringAlignment.Far:               //Derecha
                    posCad1.X = punto_.X + tam_.Width - marginX;
                    break;
                case StringAlignment.Near:              //Izquierda
                    posCad1.X = punto_.X + marginX;
                    break;
            }
            formato.Alignment = alineacionTEXTO_; 

            p.Graphics.DrawString(cadena_, fuenteTexto_, brushTexto_, posCad1, formato);
        }

        /// <summary>
        /// Every title and stamp caption passes through here. It forwards the phrase id and a
        /// single language id to uDiccionario.Traducir, so the boxes call it once per language.
        /// </summary>
        public string Traducir(string idFrase_, string idIdioma_)
        {
            return uDiccionario.Traducir(idFrase_, idIdioma_);
        }

        /// <summary>
        /// Removes the last character repeatedly until the measured width is at most anchoMaximo_,
        /// with no padding added. It returns the empty string when not even one character fits or
        /// when anchoMaximo_ is zero or negative.
        /// </summary>
        public string cortarCadenaXAnchoMaximo (ref PrintPageEventArgs p, string cadena_, Font fuenteTexto_, float anchoMaximo_)
        {
            SizeF anchoReal = p.Graphics.MeasureString(cadena_, fuenteTexto_);
            while (anchoReal.Width > anchoMaximo_ && cadena_.Length>0)
            {
                cadena_ = cadena_.Substring(0, cadena_.Length - 1);       //Eliminamos el ultimo caracter
                anchoReal = p.Graphics.MeasureString(cadena_, fuenteTexto_);
            }
            return cadena_;


        }


        /// <summary>
        /// Draws a grey band TamX wide and alturaFila high, with a rule on its top edge. The
        /// title starts 95 in from the left, and the amount is right-aligned 2 in from the right.
        /// </summary>
        public void generate_subtotalSECCION(ref PrintPageEventArgs p,  PointF posicion_, string title, decimal subtotal)
        {//Dibuja el subtotal de cada seccion
                        
            // Creates a fresh pen at grosorCuadro. The band is filled before the rule is drawn so
            // the fill does not hide the rule on the top edge.
            Pen pen = new Pen(Brushes.Black);
            Font fuenteEmpresa= new Font("Eras Medium ITC", 10);
            PointF posicion=new PointF();
            StringFormat formatoCentro = new StringFormat();

            pen.Width = grosorCuadro;
            p.Graphics.FillRectangle(Brushes.LightGray, posicion_.X, posicion_.Y, TamX, alturaFila);
            p.Graphics.DrawLine(pen, posicion_.X, posicion_.Y,posicion_.X+TamX,posicion_.Y);

            posicion.X = posicion_.X + 95;
            // The title is placed 0.5 below the band's top. It is not trimmed, so a long title can
            // run under the right-aligned amount.
            posicion.Y = posicion_.Y + 0.5F;
            formatoCentro.Alignment = StringAlignment.Near;            
            p.Graphics.DrawString(title, new Font("Eras Medium ITC", 10, FontStyle.Bold), Brushes.Black,posicion, formatoCentro);

            formatoCentro.Alignment = StringAlignment.Far;
            posicion.X = posicion_.X + TamX - 2;
            // The subtotal is rounded to two decimals first, so 1234.567 becomes 1234.57. "C" then
            // applies the current culture's currency symbol, grouping and decimal digits, so the
            // printed form follows the thread culture.
            p.Graphics.DrawString((Math.Round(subtotal, 2)).ToString("C"), new Font("Eras Medium ITC", 10, FontStyle.Bold), Brushes.Black, posicion, formatoCentro);                        
        }

        /// <summary>
        /// Only tamaño_.Width is used. The rule is horizontal at posicion_.Y, and its height
        /// component is ignored.
        /// </summary>
        public void make_lineaFinalizadorSeccion(ref PrintPageEventArgs p,  PointF posicion_,SizeF tamaño_)
        {
            Pen pen = new Pen(Brushes.Black);

            pen.Width = grosorCuadro;
            p.Graphics.DrawLine(pen, posicion_.X, posicion_.Y, posicion_.X+tamaño_.Width, posicion_.Y);
        }

        /// <summary>
        /// Shifts a relative point by the PosX/PosY origin. Example: (5, 3) with the default origin
        /// (20, 10) gives (25, 13).
        /// </summary>
        public PointF makeAbsolutePosition(PointF posRel_)
        {
            return new PointF(PosX + posRel_.X , PosY + posRel_.Y);
        }

        /// <summary>
        /// Contenido must hold a boxed Color, because any other type makes the cast throw. The
        /// marker is a short tick from X - 1 to X + 1, a 3 x 3 circle whose top-left corner is the
        /// point, and the Apartado label 5 units to the right. All parts are offset by PosX/PosY,
        /// the same as makeAbsolutePosition.
        /// </summary>
        public void makePoint(ref PrintPageEventArgs p, uImpresionElemento elem_)
        {
            Color col = (Color)(elem_.Contenido);
            Pen pen = new Pen(col);
            p.Graphics.DrawLine(pen, PosX + elem_.Posicion.X-1, PosY + elem_.Posicion.Y, PosX + elem_.Posicion.X + 1, PosY + elem_.Posicion.Y);
            p.Graphics.DrawEllipse(pen,PosX + elem_.Posicion.X, PosY + elem_.Posicion.Y, 3, 3);
            p.Graphics.DrawString(elem_.Apartado, new Font("Eras Medium ITC", 10), new SolidBrush(col), PosX + elem_.Posicion.X +5, PosY + elem_.Posicion.Y);
        }

        /// <summary>
        /// Draws a 36 x 24 stamp frame 20 units right of posicion_, with a size-8 caption at the
        /// top and a size-6 caption 20 units lower, inside the frame near its bottom. Both captions
        /// are translated with idIdioma1 only.
        /// </summary>
        public void generate_cuadroSello(ref PrintPageEventArgs p, PointF posicion_)
        {
            PointF posicion = new PointF();
            Pen pen = new Pen(Brushes.Black, grosorCuadro);
            float desfaseX = 20;            
            float desfaseY = 0;
            //Rectangulo centro
            posicion.X = posicion_.X + desfaseX;
            posicion.Y = posicion_.Y + desfaseY;
            // The caption box is 36 wide and borderless, so centred alignment places the text on
            // the frame's middle at posicion.X + 18.
            makeCuadroTextHorizontal(Traducir("Pagado", idIdioma1), new SizeF(36, 5), posicion, ref p, new Font("Eras Medium ITC", 8, FontStyle.Italic), StringAlignment.Center, 0.5F, 0.5F, false, Brushes.Black);
            p.Graphics.DrawRectangle(pen, posicion.X, posicion.Y, 36, 24);

            
            // The second caption starts 20 below the frame's top and is 5 high, which leaves it
            // inside the 24-high frame.
            posicion.Y = posicion_.Y + desfaseY + 20;
            makeCuadroTextHorizontal(Traducir("sello y firma", idIdioma1), new SizeF(36, 5), posicion, ref p, new Font("Eras Medium ITC", 6, FontStyle.Italic), StringAlignment.Center, 0.5F, 0.5F, false, Brushes.Black);
        }
    } 
}
