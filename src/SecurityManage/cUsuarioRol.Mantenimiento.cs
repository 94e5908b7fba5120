using System;
using System.Data.SqlClient;
using System.Data;

namespace xCore.SecurityManage
{
    public partial class cUsuarioRol
    {
        /// <summary>
        /// Busca en la base de datos un registro, si lo encunetra devuelve el objeto construido con los datos, en caso contrario devuelve un null
        /// </summary>
        /// <param name="idUsuario_">PK de los datos de entrada para construir el objeto </param>
        /// <param name="idRol_">PK de los datos de entrada para construir el objeto </param>
        /// <returns></returns>
        public static cUsuarioRol Buscar(string idUsuario_, string idRol_)
        {
            // Stays null when no row matches, which is how callers tell "not found" from a result.
            cUsuarioRol ocUsuarioRol = null;
            SqlDataAdapter da;
            DataTable dt = new DataTable("UsuarioRol");// recuerdo el name de la tabla. puedo recuerar luego la tabla con ds.table["xxxx"];
            // cartucho de sql que lee los datos desde las tablas
            String cmd_sel = @"SELECT * FROM UsuarioRol WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da = new SqlDataAdapter(cmd_sel, uConexion.cadena_conexion);
            // A null key is sent as an empty string, so a null id searches for the empty key
            // instead of failing on a DBNull parameter.
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", idUsuario_ ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");

            // Meto los datos en el datatable
            da.Fill(dt);
            // construyo si puedo el return en caso de que no haya registros devulevo un null
            if (dt.Rows.Count > 0) { ocUsuarioRol = row2cUsuarioRol(dt.Rows[0]); }

            return ocUsuarioRol;
        }// eof 
        /// <summary>
        /// Same filter as Buscar on both keys, so at most one row is expected per key pair, yet the
        /// result is returned as an array.
        /// </summary>
        public static cUsuarioRol[] BuscarMuchos(string idUsuario_, string idRol_)
        {
            cUsuarioRol[] arraycUsuarioRol = null; int i = 0;
            SqlDataAdapter da;
            DataTable dt = new DataTable("UsuarioRol");// recuerdo el name de la tabla. puedo recuerar luego la tabla con ds.table["xxxx"];
            // cartucho de sql que lee los datos desde las tablas
            String cmd_sel = @"SELECT * FROM UsuarioRol WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da = new SqlDataAdapter(cmd_sel, uConexion.cadena_conexion);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", idUsuario_ ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");

            // Meto los datos en el datatable
            da.Fill(dt);
            // construyo si puedo el return en caso de que no haya registros devulevo un null
            if (dt.Rows.Count > 0) { arraycUsuarioRol = new cUsuarioRol[dt.Rows.Count]; foreach (DataRow rw in dt.Rows) { arraycUsuarioRol[i] = row2cUsuarioRol(rw); i++; } return arraycUsuarioRol; }
            else return null;
        }// eof
        /// <summary>
        /// Funcion que comprueba que existe un objeto cUsuarioRol en la tabla
        /// </summary>
        /// <param name="idUsuario_">PK del objeto</param>
        /// <param name="idRol_">PK del objeto</param>
        /// <returns>bool</returns>
        public static bool existe(string idUsuario_, string idRol_)
        {
            // Only HasRows is used; the reader and connection are opened for a yes/no answer.
            bool bexiste = false;
            using SqlConnection cn_local = new SqlConnection(uConexion.cadena_conexion);
            // Onpen the connection to Sql Server
            //cartucho de sql que lee los datos desde las tablas
            String cmd_sel = @"SELECT * FROM UsuarioRol WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            // Open the connection
            cn_local.Open();
            SqlCommand cm = new SqlCommand(cmd_sel, cn_local);
            cm.Parameters.AddWithValue("@idUsuario", idUsuario_ ?? "");
            cm.Parameters.AddWithValue("@idRol", idRol_ ?? "");
            SqlDataReader dr_local = cm.ExecuteReader();

            // HasRows is read before Close; reading it after the connection closes would throw.
            bexiste = dr_local.HasRows;

            // close the connection
            cn_local.Close();
            return bexiste;
        }// eof existe

        /// <summary>
        /// Inserts when no row matches the key pair and updates it otherwise; the object is passed
        /// by ref but is not reassigned here.
        /// </summary>
        public static uRetorno CrearModificarDA(ref cUsuarioRol cUsuarioRol_)
        {
            string cmd_upd = null;
            string cmd_upd2 = null;
            uRetorno ret = new uRetorno();
            SqlConnection cn_local;
            SqlDataAdapter da;
            DataTable dt = new DataTable("TablecUsuarioRol");
            // Onpen the connection to Sql Server
            cn_local = new SqlConnection(uConexion.cadena_conexion);
            //cartucho de sql que actualiza los datos en las tablas
            cmd_upd2 = "SELECT top 1 * FROM UsuarioRol"
                        + " WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da = new SqlDataAdapter(cmd_upd2, cn_local);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuarioRol_.idUsuario ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idRol", cUsuarioRol_.idRol ?? "");
            // AddWithKey loads the primary key into the DataTable schema, which the adapter needs
            // to match the row on Update.
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // Agora los comandos de ejecucion del datatable
            cmd_upd = "UPDATE UsuarioRol SET " +
            " idUsuario = @idUsuario, idRol = @idRol WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da.UpdateCommand = new SqlCommand(cmd_upd, cn_local);
            // The fourth argument binds each parameter to the DataRow column of that name, so
            // Update reads values from the row, not from the object.
            da.UpdateCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");
            da.UpdateCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            try { da.Fill(dt); }
            catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR: " + ex.Message; return ret; }
            //si el registro no existe lo creo

            if (dt.Rows.Count == 0)
            {
                // This path returns before the finally below, and CrearDA opens its own
                // connection.
                return CrearDA(ref cUsuarioRol_);
            }
            else
            {
                cUsuarioRol2row(cUsuarioRol_, dt.Rows[0]);
                // AcceptChanges after Update marks the row unchanged so a second Update on the
                // same table sends nothing.
                try { da.Update(dt); dt.AcceptChanges(); ret.Correcto = true; ret.Mensaje = "Actualizado correctamente cUsuarioRol"; return ret; }
                catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR cUsuarioRol level: " + ex.Message; return ret; }
                finally { cn_local.Close(); }
            }
        } //eof CrearModificarDA

        /// <summary>
        /// Like CrearModificarDA but never inserts; a missing row is reported as an error.
        /// </summary>
        public static uRetorno ModificarDA(ref cUsuarioRol cUsuarioRol_)
        {
            string cmd_upd = null;
            string cmd_upd2 = null;
            uRetorno ret = new uRetorno();
            SqlConnection cn_local;
            SqlDataAdapter da;
            DataTable dt = new DataTable("TablecUsuarioRol");
            // Onpen the connection to Sql Server
            cn_local = new SqlConnection(uConexion.cadena_conexion);
            //cartucho de sql que actualiza los datos en las tablas
            cmd_upd2 = "SELECT top 1 * FROM UsuarioRol"
                        + " WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da = new SqlDataAdapter(cmd_upd2, cn_local);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuarioRol_.idUsuario ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idRol", cUsuarioRol_.idRol ?? "");
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // Agora los comandos de ejecucion del datatable
            cmd_upd = "UPDATE UsuarioRol SET " +
            " idUsuario = @idUsuario, idRol = @idRol WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da.UpdateCommand = new SqlCommand(cmd_upd, cn_local);
            da.UpdateCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");
            da.UpdateCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            try { da.Fill(dt); }
            catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR: " + ex.Message; return ret; }
            //si el registro no existe devuelvo error

            if (dt.Rows.Count == 0)
            {
                ret.Correcto = false; ret.Mensaje = "ERROR: El Registro No Existe "; return ret;
            }
            else
            {
                cUsuarioRol2row(cUsuarioRol_, dt.Rows[0]);
                try { da.Update(dt); dt.AcceptChanges(); ret.Correcto = true; ret.Mensaje = "Actualizado correctamente cUsuarioRol"; return ret; }
                catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR cUsuarioRol level: " + ex.Message; return ret; }
                finally { cn_local.Close(); }
            }
        } //eof ModificarDA

        /// <summary>
        /// TOP 0 returns no rows but gives the adapter the table schema, so NewRow has the right
        /// columns for the insert.
        /// </summary>
        public static uRetorno CrearDA(ref cUsuarioRol cUsuarioRol_)
        {
            string cmd_upd = null;
            string cmd_upd2 = null;
            uRetorno ret = new uRetorno();
            SqlConnection cn_local;
            SqlDataAdapter da;
            DataTable dt = new DataTable("TableUsuarioRol");
            // Onpen the connection to Sql Server
            cn_local = new SqlConnection(uConexion.cadena_conexion);
            //cartucho de sql que actualiza los datos en las tablas
            cmd_upd2 = "SELECT top 0 * FROM UsuarioRol"
                        + " WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da = new SqlDataAdapter(cmd_upd2, cn_local);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuarioRol_.idUsuario ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idRol", cUsuarioRol_.idRol ?? "");
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // Agora los comandos de ejecucion del datatable
            cmd_upd = "INSERT INTO UsuarioRol(idUsuario, idRol)" +
            " VALUES (@idUsuario, @idRol);";
            da.InsertCommand = new SqlCommand(cmd_upd, cn_local);
            da.InsertCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");
            da.InsertCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            // lleno el dataadapter
            try { da.Fill(dt); }
            catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR: " + ex.Message; return ret; }
            // Creo una fila en el datatable y la relleno con los datos del objeto
            DataRow rw;
            rw = dt.NewRow();
            cUsuarioRol2row(cUsuarioRol_, rw);
            // The row is added in Added state, which makes Update run the InsertCommand for it.
            dt.Rows.Add(rw);
            // La actualizo para hacer el Insert
            try { da.Update(dt); dt.AcceptChanges(); ret.Correcto = true; ret.Mensaje = "Creado correctamente cUsuarioRol"; return ret; }
            catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR cUsuarioRol level: " + ex.Message; return ret; }
            finally { cn_local.Close(); }
        } // eof CrearDA

        /// <summary>
        /// Only the first matching row is marked deleted; Update then runs DeleteCommand with that
        /// row's key values.
        /// </summary>
        public static uRetorno Borrar(ref cUsuarioRol cUsuarioRol_)
        {
            string cmd_del = null;
            string cmd_sel = null;
            uRetorno ret = new uRetorno();
            SqlConnection cn_local;
            SqlDataAdapter da;
            DataTable dt = new DataTable("TablecUsuarioRol");
            // Onpen the connection to Sql Server
            cn_local = new SqlConnection(uConexion.cadena_conexion);
            //cartucho de sql que borra los datos en las tablas
            cmd_sel = "SELECT top 1 * FROM UsuarioRol"
                        + " WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da = new SqlDataAdapter(cmd_sel, cn_local);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuarioRol_.idUsuario ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idRol", cUsuarioRol_.idRol ?? "");
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // Creo el comando de ejecucion del datatable
            cmd_del = "DELETE From UsuarioRol WHERE (idUsuario = @idUsuario and idRol = @idRol)";
            da.DeleteCommand = new SqlCommand(cmd_del, cn_local);
            da.DeleteCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");
            da.DeleteCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            // lleno el dataadapter
            try
            {
                da.Fill(dt);
                // An empty result returns an error before any delete is attempted.
                if (dt.Rows.Count == 0)
                {
                    ret.Correcto = false; ret.Mensaje = "ERROR El Registro no Existe "; return ret;
                }
                // Delete only marks the row; nothing reaches the database until da.Update below.
                dt.Rows[0].Delete();
            }
            catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR: " + ex.Message; return ret; }
            // La actualizo para hacer el Delete
            try { da.Update(dt); dt.AcceptChanges(); ret.Correcto = true; ret.Mensaje = "Registro cUsuarioRol eliminado correctamente"; return ret; }
            catch (Exception ex) { ret.Correcto = false; ret.Mensaje = "ERROR cUsuarioRol level: " + ex.Message; return ret; }
            finally { cn_local.Close(); }
        }

        #region genericos
        /// <summary>
        /// Devuelve un nuevo id
        /// </summary>
        /// <param name="idUsuario_">PK del objeto</param>
        /// <param name="idRol_">PK del objeto</param>
        /// <returns>string</returns>
        public static string  devolverNuevoIdcUsuarioRol( string idUsuario_, string idRol_)
        {
            // Starts at "1" for the case where the table holds no numeric id.
            string id = "1";
            using (SqlConnection cn_local = new SqlConnection(uConexion.cadena_conexion))
            {

                //cartucho de sql que lee los datos desde las tablas
                String cmd_sel = @"SELECT top 1 idUsuario FROM UsuarioRol WHERE (ISNUMERIC(idUsuario) = 1) order by idUsuario desc ";
                // Open the connection
                cn_local.Open();
                SqlCommand cm = new SqlCommand(cmd_sel, cn_local);
                SqlDataReader dr_local = cm.ExecuteReader();


                // si hay registros retorno el id
                if (dr_local.HasRows) { dr_local.Read(); id = (Convert.ToInt64(dr_local["idUsuario"]) + 1).ToString(); }
                else id = "1";

                // close the connection
                cn_local.Close();
            }
            // The id is padded to 20 characters with ceroPader, the same width as the Char(20)
            // column.
            return xComun.ceroPader(id, 20);
        }

        /// <summary>
        /// Devuelve el objeto como texto "idUsuario - idRol"
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Throws NullReferenceException when either field is null.
            return this._idUsuario.ToString() + " - " + this._idRol.ToString();
        }
        #endregion
    }//end class
}
