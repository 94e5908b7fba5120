using System;
using System.Data.SqlClient;
using System.Data;

namespace xCore.SecurityManage
{
    /// <summary>
    /// Clase de Mantenimiento de tabla RolUsuario
    /// </summary>
    public partial class cUsuarioRol
    {
        /// <summary>
        /// Busca en la base de datos los registros de un usuario, si los encuentra devuelve los objetos construidos con los datos, en caso contrario devuelve un null
        /// </summary>
        /// <param name="idUsuario_">Id del usuario </param>
        /// <returns></returns>
        public static cUsuarioRol[] BuscarMuchosRolesUsuarioXidUsuario(string idUsuario_)
        {
            cUsuarioRol[] arraycUsuarioRol = null; int i = 0;
            SqlDataAdapter da;
            DataTable dt = new DataTable("UsuarioRol");// recuerdo el name de la tabla. puedo recuerar luego la tabla con ds.table["xxxx"];
            // cartucho de sql que lee los datos desde las tablas
            String cmd_sel = @"SELECT * FROM UsuarioRol WHERE (idUsuario = @idUsuario)";
            da = new SqlDataAdapter(cmd_sel, uConexion.cadena_conexion);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", idUsuario_ ?? "");

            // Meto los datos en el datatable
            da.Fill(dt);
            // construyo si puedo el return en caso de que no haya registros devulevo un null
            if (dt.Rows.Count > 0) { arraycUsuarioRol = new cUsuarioRol[dt.Rows.Count]; foreach (DataRow rw in dt.Rows) { arraycUsuarioRol[i] = row2cUsuarioRol(rw); i++; } return arraycUsuarioRol; }
            else return null;

        }// eof
    }// end class
}
