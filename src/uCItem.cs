/*
 * Holds a description together with one of several kinds of code (int, long or string) and an
 * optional attached object, and turns itself into text according to a display mode. The
 * constructor you choose sets the mode: the long constructor selects descripBigcodigo, while the
 * others leave the default first member, descripCodigo. ToString() hands the stored mode to
 * ToString(mode). That method adds the string code only for descripCodigoSTR; for every other mode
 * it returns the trimmed description.
 */
using System;

namespace xCore
{
    /// <summary>
    /// Clase necesaria para la zona de internet.
    /// </summary>
    public class uCItem
    {
        string descripcion;
        int codigo;
        string codigoSTR;
        long bigcodigo;
        object objeto;
        /// <summary>
        /// Display mode read by ToString(); constructors that do not set it leave it at
        /// descripCodigo, the enum's zero value.
        /// </summary>
        enum_modo_visualizacion modo;


        public uCItem() { }

        /// <summary>
        /// Chains with a null object, so the mode stays descripCodigo and the text is just the
        /// trimmed description.
        /// </summary>
        public uCItem(int codigo_, string descripcion_) : this(null, codigo_, descripcion_) {
        }

        /// <summary>
        /// Only this constructor sets a mode explicitly; the long code is stored apart from the int
        /// codigo, which stays 0.
        /// </summary>
        public uCItem(long codigo_, string descripcion_) {
            modo = enum_modo_visualizacion.descripBigcodigo;
            bigcodigo = codigo_;
            descripcion = descripcion_;
        }


        public uCItem(string codigoSTR_, string descripcion_)
        {
            codigoSTR = codigoSTR_;
            descripcion = descripcion_;
        }

        /// <summary>
        /// Runs the three-argument constructor first, then adds the string code; the mode is not
        /// changed, so codigoSTR appears in ToString() only if Modo is later set to
        /// descripCodigoSTR.
        /// </summary>
        public uCItem(object objeto_, int codigo_, string descripcion_, string codigoSTR_)
            : this(objeto_, codigo_, descripcion_)
        {
            codigoSTR = codigoSTR_;
        }

        public uCItem(object objeto_, int codigo_, string descripcion_)
        {
            codigo = codigo_;
            descripcion = descripcion_;
            objeto = objeto_;
        }


        public long Bigcodigo
        {
            get { return bigcodigo; }
            set { bigcodigo = value; }
        }

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public int Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        public string Codigostr
        {
            get { return codigoSTR; }
            set { codigoSTR = value; }
        }

        public object Objeto
        {
            get { return objeto; }
            set { objeto = value; }
        }

        public enum_modo_visualizacion Modo
        {
            get { return modo; }
            set { modo = value; }
        }


        /// <summary>
        /// Example: with descripcion "Madrid " and codigoSTR "MAD", descripCodigoSTR gives "Madrid
        /// - MAD" with the description untrimmed, while any other mode gives "Madrid".
        /// </summary>
        public string ToString(enum_modo_visualizacion modo_)
        {
            switch (modo_)
            {
                case enum_modo_visualizacion.descripCodigoSTR:
                    return descripcion + " - " + codigoSTR;
                case enum_modo_visualizacion.descripBigcodigo:
                default:
                    return descripcion.Trim();
            }
        }

        public override string ToString()
        {
            return ToString(modo);
        }

        /// <summary>
        /// Only descripCodigoSTR changes the output of ToString(mode); descripCodigo and
        /// descripBigcodigo both produce the trimmed description.
        /// </summary>
        public enum enum_modo_visualizacion
        {
            descripCodigo,
            descripCodigoSTR,
            descripBigcodigo,
        }

    }
}
