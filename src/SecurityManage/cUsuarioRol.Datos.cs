/*
 * Holds the two key columns of a UsuarioRol row and exposes them by property, by position or by
 * column name. row2cUsuarioRol and cUsuarioRol2row convert between a DataRow and the object for
 * the search and maintenance methods. If reading a column fails, the failure is reported through
 * uComun.mensaje_error with this class's sign, and the conversion carries on.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace xCore.SecurityManage
{
    public partial class cUsuarioRol
    {
        #region <Propiedades>
        string _idUsuario;
        string _idRol;

        public string idUsuario
        {
            get { return _idUsuario; }
            set { _idUsuario = value; }
        }
        public string idRol
        {
            get { return _idRol; }
            set { _idRol = value; }
        }
        #endregion
        #region <Indexar con corchetes>
        /// <summary>
        ///  Este indexer devuelve el campo de la tabla en funcion de su posicion desde 0 a numero_campos -1
        /// </summary>
        public string this[int index]
        {
            get 
            {
                // Position 0 is idUsuario and 1 is idRol. Any other index returns an empty string
                // instead of throwing.
                if (index == 0)
                {
                    return idUsuario.ToString();
                }
                else if (index == 1)
                {
                    return idRol.ToString();
                }
                else return ("");
            }
        }
        /// <summary>
        ///  Este indexer devuelve el campo de la tabla en funcion de su columname
        /// </summary>
        public string this[string index]
        {
            get
            {
                // The column name must match exactly, including case. An unknown name returns an
                // empty string.
                if (index == "idUsuario")
                {
                    return idUsuario.ToString();
                }
                else if (index == "idRol")
                {
                    return idRol.ToString();
                }
                else return ("");
            }
        }
        #endregion
        #region <Constructores>
        public cUsuarioRol()
        {
        }
        public cUsuarioRol(string idUsuario_, string idRol_)
        {
            _idUsuario = idUsuario_;
            _idRol = idRol_;
        }
        #endregion end <Constructores>
        #region <row2UsuarioRol, UsuarioRol2row>
        static cUsuarioRol row2cUsuarioRol(DataRow r)
        {
            cUsuarioRol ocUsuarioRol = new cUsuarioRol();
            // Convert.ToString turns DBNull into "", and Trim drops the padding of fixed-width
            // columns. A missing column is reported, that field stays null, and idRol is still
            // read.
            try { ocUsuarioRol.idUsuario = Convert.ToString(r["idUsuario"]).Trim(); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.columna_error, "idUsuario"); }
            try { ocUsuarioRol.idRol = Convert.ToString(r["idRol"]).Trim(); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.columna_error, "idRol"); }
            return ocUsuarioRol;
        }// eof row2cUsuarioRol

        static void cUsuarioRol2row(cUsuarioRol ocUsuarioRol, DataRow r)
        {
            // The width of 20 matches the Char(20) parameters of the insert, update and delete
            // commands.
            r["idUsuario"] = xComun.ajuste_String2Row(ocUsuarioRol.idUsuario, 20);
            r["idRol"] = xComun.ajuste_String2Row(ocUsuarioRol.idRol, 20);
        }
        #endregion
    } // eof cUsuarioRol
}
