using System.Drawing;

namespace xCore.ucFuncionales
{
    /// <summary>
    /// Una pagina del informe (uImpresionBase.Paginas).
    /// </summary>
    public class uImpresionPagina
    {
    }

    /// <summary>
    /// Un elemento a dibujar: su contenido, su posicion relativa y su rotulo.
    /// </summary>
    public class uImpresionElemento
    {
        private object _contenido;
        private PointF _posicion;
        private string _apartado;

        public object Contenido { get => _contenido; set => _contenido = value; }
        public PointF Posicion { get => _posicion; set => _posicion = value; }
        public string Apartado { get => _apartado; set => _apartado = value; }
    }
}
