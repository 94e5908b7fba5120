/*
 * Maps rows of the Usuario table to cUsuario objects and back, and runs lookups, existence checks,
 * inserts, updates and deletes through ADO.NET using the connection string from uConexion. Reads
 * pass through row2cUsuario, which trims text columns and reports conversion errors to uComun
 * instead of throwing. Writes pass through cUsuario2row before a SqlDataAdapter sends the change.
 * Each write method first fills a DataTable with the row keyed by idUsuario (or just the schema
 * for an insert), edits that table and then calls Update. Errors raised while filling or updating
 * come back as a uRetorno with a flag and message.
 */
namespace xCore.SecurityManage
{
    using System;
    using System.Data;
    using System.Data.SqlClient;


    /// <summary>
    /// One record of the Usuario table: the instance members hold its four columns, and the static
    /// members do the database work and return either objects or uRetorno results.
    /// </summary>
    public class cUsuario
    {
        #region Definicion de variables

        private string _idUsuario;
        private string _nombreUsuario;
        private bool _usuarioActivo;
        private string _password;

        public string idUsuario
        {
            get
            {
                return _idUsuario;
            }
            set
            {
                _idUsuario = value;
            }
        }

        public string nombreUsuario
        {
            get
            {
                return _nombreUsuario;
            }
            set
            {
                _nombreUsuario = value;
            }
        }

        public bool usuarioActivo
        {
            get
            {
                return _usuarioActivo;
            }
            set
            {
                _usuarioActivo = value;
            }
        }

        public string password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// Positional read access in column order: 0 idUsuario, 1 nombreUsuario, 2 usuarioActivo
        /// (as "True" or "False"), 3 password; any other index returns an empty string. Calling
        /// ToString on a null idUsuario, nombreUsuario or password throws NullReferenceException.
        /// </summary>
        public string this[int index]
        {
            get
            {
                if (index == 0)
                {
                    return idUsuario.ToString();
                }
                else
                    if (index == 1)
                    {
                        return nombreUsuario.ToString();
                    }
                    else
                        if (index == 2)
                        {
                            return usuarioActivo.ToString();
                        }
                        else
                            if (index == 3)
                            {
                                return password.ToString();
                            }
                            else
                                return "";
            }
        }
        /// <summary>
        /// Indexador por nombres para todos los campos de la tabla
        /// </summary>
        public string this[string index]
        {
            // Same four fields, selected by exact, case-sensitive column name; an unrecognised
            // name returns an empty string rather than throwing.
            get
            {
                if (index == "idUsuario")
                {
                    return idUsuario.ToString();
                }
                else
                    if (index == "nombreUsuario")
                    {
                        return nombreUsuario.ToString();
                    }
                    else
                        if (index == "usuarioActivo")
                        {
                            return usuarioActivo.ToString();
                        }
                        else
                            if (index == "password")
                            {
                                return password.ToString();
                            }
                            else
                                return "";
            }
        }
        #endregion

        #region Constructores
        public cUsuario()
        {
        }
        /// <summary>
        /// Sets only the key and leaves the other fields at their defaults (null strings,
        /// usuarioActivo false). That is enough for Borrar and for the lookups inside the write
        /// methods, which read only idUsuario.
        /// </summary>
        public cUsuario(string idUsuario_)
        {
            _idUsuario = idUsuario_;
        }

        public cUsuario(string idUsuario_, string nombreUsuario_, bool usuarioActivo_, string password_)
        {
            _idUsuario = idUsuario_;
            _nombreUsuario = nombreUsuario_;
            _usuarioActivo = usuarioActivo_;
            _password = password_;
        }
        #endregion
        
        #region Metodos Privados

        /// <summary>
        /// Each column is converted inside its own try, so one bad value does not stop the others.
        /// A failing field keeps its default, and the error is reported through
        /// uComun.mensaje_error with this class's sign and the column name. Convert.ToString turns
        /// DBNull into an empty string, so a null text column becomes "" instead of raising.
        /// </summary>
        private static cUsuario row2cUsuario(DataRow r)
        {
            cUsuario ocUsuario = new cUsuario();
            try
            {
            	ocUsuario.idUsuario = Convert.ToString(r["idUsuario"]).Trim();
            }
            catch (Exception e)
            {
                    uComun.mensaje_error(e.ToString(), sign, xComun.enum_errores.NULOS, "idUsuario");
            }
            try
            {
            	ocUsuario.nombreUsuario = Convert.ToString(r["nombreUsuario"]).Trim();
            }
            catch (Exception e)
            {
                    uComun.mensaje_error(e.ToString(), sign, xComun.enum_errores.NULOS, "nombreUsuario");
            }
            try
            {
            	// Convert.ToBoolean throws InvalidCastException on DBNull, so a null value is
            	// reported and the user is left inactive (false).
            	ocUsuario.usuarioActivo = Convert.ToBoolean(r["usuarioActivo"]);
            }
            catch (Exception e)
            {
                    uComun.mensaje_error(e.ToString(), sign, xComun.enum_errores.NULOS, "usuarioActivo");
            }
            try
            {
            	// Only trailing spaces are removed, which matches Login trimming the typed
            	// password the same way. The write parameters declare NChar(20), and that padding
            	// would otherwise break the comparison.
            	ocUsuario.password = Convert.ToString(r["password"]).TrimEnd();
            }
            catch (Exception e)
            {
                    uComun.mensaje_error(e.ToString(), sign, xComun.enum_errores.NULOS, "password");
            }

            return ocUsuario;
        }

        /// <summary>
        /// Copies the object into a DataRow, passing idUsuario, nombreUsuario and password through
        /// xComun.ajuste_String2Row with widths 20, 100 and 20. These widths match the sizes of the
        /// adapter parameters declared in the write methods.
        /// </summary>
        private static void cUsuario2row(cUsuario ocUsuario, DataRow r)
        {
            r["idUsuario"] = xComun.ajuste_String2Row(ocUsuario.idUsuario, 20);
            r["nombreUsuario"] = xComun.ajuste_String2Row(ocUsuario.nombreUsuario, 100);
            r["usuarioActivo"] = ocUsuario.usuarioActivo;
            r["password"] = xComun.ajuste_String2Row(ocUsuario.password, 20);

        }

        /// <summary>
        /// Returns null when no row matches; if several rows match, only the first is converted. A
        /// null id is searched for as an empty string.
        /// </summary>
        public static cUsuario Buscar(string idUsuario_) 
        {
            
            cUsuario ocUsuario = null;
            DataTable dt = new DataTable("Usuario");
            string SQL = "SELECT * FROM Usuario WHERE (idUsuario = @idUsuario)";
            SqlDataAdapter da = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", idUsuario_ ?? "");
            da.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ocUsuario = row2cUsuario(dt.Rows[0]);
            }
        	return ocUsuario;
        }

        /// <summary>
        /// Runs the same query as Buscar but converts every matching row; it returns null, not an
        /// empty array, when nothing matches.
        /// </summary>
        public static cUsuario[] BuscarMuchos(string idUsuario_) 
        {
            
            cUsuario[] ocUsuario = null;
            int cont = 0;
            DataTable dt = new DataTable("Usuario");
            string SQL = "SELECT * FROM Usuario WHERE (idUsuario = @idUsuario)";
            SqlDataAdapter da = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", idUsuario_ ?? "");
            da.Fill(dt);
            if (dt.Rows.Count > 0)
            {
                ocUsuario = new cUsuario[dt.Rows.Count];
                foreach (DataRow dr in dt.Rows)
                {
                    ocUsuario[cont] = row2cUsuario(dr);
                    cont++;
                }
            	return ocUsuario;
            }
            else
                return null;
        }

        /// <summary>
        /// The answer comes only from whether the reader has any row; no columns are read. The
        /// using declaration disposes the connection at the end of the method.
        /// </summary>
        public static bool existe(string idUsuario_)
        {
            bool existe = false;
            using SqlConnection objConn = new SqlConnection(uConexion.cadena_conexion);
            string sql = "SELECT * FROM Usuario WHERE (idUsuario = @idUsuario)";
            objConn.Open();
            SqlCommand objCmdSelect = new SqlCommand(sql, objConn);
            objCmdSelect.Parameters.AddWithValue("@idUsuario", idUsuario_ ?? "");
            SqlDataReader objResult = objCmdSelect.ExecuteReader();
            existe = objResult.HasRows;
            objConn.Close();
        	return existe;
        }
        #endregion

        #region Acciones

        /// <summary>
        /// Works as an upsert: when no row has this idUsuario it delegates to CrearDA, otherwise it
        /// overwrites all four columns of the existing row. The shown body only reads cUsuario_ and
        /// does not write back through the ref parameter.
        /// </summary>
        public static uRetorno CrearModificarDA(ref cUsuario cUsuario_)
        {
            uRetorno ourRetorno = new uRetorno();
            SqlConnection objConn = new SqlConnection(uConexion.cadena_conexion);
            DataTable dt = new DataTable("TablecUsuario");
            SqlDataAdapter da;

            string sql = "SELECT top 1 * FROM Usuario " +
            "WHERE (idUsuario = @idUsuario)";

            da = new SqlDataAdapter(sql, objConn);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuario_.idUsuario ?? "");
            // AddWithKey brings the table's key information into dt along with the columns when
            // Fill runs.
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            String sqlUpd = "UPDATE Usuario " +
            "SET  " +
            "idUsuario=@idUsuario , " +
            "nombreUsuario=@nombreUsuario , " +
            "usuarioActivo=@usuarioActivo , " +
            "password=@password " +
            "WHERE (" +
            "idUsuario=@idUsuario" +
            ")";

            da.UpdateCommand = new SqlCommand(sqlUpd, objConn);

            // Parameters are bound by source column, so during Update each is filled from the
            // row's current values. The same @idUsuario value serves both the SET list and the
            // WHERE clause, so the key written equals the key matched.
            da.UpdateCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");
            da.UpdateCommand.Parameters.Add("@nombreUsuario", SqlDbType.NChar, 100, "nombreUsuario");
            da.UpdateCommand.Parameters.Add("@usuarioActivo", SqlDbType.Bit, 1, "usuarioActivo");
            da.UpdateCommand.Parameters.Add("@password", SqlDbType.NChar, 20, "password");

            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                // A failed lookup returns a failed result with the exception text and performs no
                // write.
                ourRetorno.Correcto = false;
                ourRetorno.Mensaje = "ERROR: " + e.Message;
                return ourRetorno;
            }
            if (dt.Rows.Count == 0)
            {
                // en este caso el registro no existe, por lo que no se puede modificar, solo crear
                return CrearDA(ref cUsuario_);
            }
            else
            {
                // Overwrites the loaded row with the object's values; Update then runs the UPDATE
                // command for it, and AcceptChanges marks the table as matching the database.
                cUsuario2row(cUsuario_, dt.Rows[0]);
                try
                {
                    da.Update(dt);
                    dt.AcceptChanges();
                    ourRetorno.Correcto = true;
                    ourRetorno.Mensaje = "Actualizado correctamente cUsuario";
                    return ourRetorno;
                }
                catch (Exception e)
                {
                    ourRetorno.Correcto = false;
                    ourRetorno.Mensaje = "ERROR cUsuario level: " + e.Message;
                    return ourRetorno;
                }
                finally
                {
                    objConn.Close();
                }
            }
        }

        /// <summary>
        /// Same steps as CrearModificarDA but it never creates: a missing idUsuario gives a failed
        /// uRetorno with "El Registro No Existe".
        /// </summary>
        public static uRetorno ModificarDA(ref cUsuario cUsuario_)
        {
            uRetorno ourRetorno = new uRetorno();
            SqlConnection objConn = new SqlConnection(uConexion.cadena_conexion);
            DataTable dt = new DataTable("TablecUsuario");
            SqlDataAdapter da;

            string sql = "SELECT top 1 * FROM Usuario " +
            "WHERE (idUsuario = @idUsuario)";

            da = new SqlDataAdapter(sql, objConn);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuario_.idUsuario ?? "");
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            String sqlUpd = "UPDATE Usuario " +
            "SET  " +
            "idUsuario=@idUsuario , " +
            "nombreUsuario=@nombreUsuario , " +
            "usuarioActivo=@usuarioActivo , " +
            "password=@password " +
            "WHERE (" +
            "idUsuario=@idUsuario" +
            ")";

            da.UpdateCommand = new SqlCommand(sqlUpd, objConn);

            da.UpdateCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");
            da.UpdateCommand.Parameters.Add("@nombreUsuario", SqlDbType.NChar, 100, "nombreUsuario");
            da.UpdateCommand.Parameters.Add("@usuarioActivo", SqlDbType.Bit, 1, "usuarioActivo");
            da.UpdateCommand.Parameters.Add("@password", SqlDbType.NChar, 20, "password");

            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                ourRetorno.Correcto = false;
                ourRetorno.Mensaje = "ERROR: " + e.Message;
                return ourRetorno;
            }
            if (dt.Rows.Count == 0)
            {
                ourRetorno.Correcto = false;
                ourRetorno.Mensaje = "ERROR: El Registro No Existe ";
                return ourRetorno;
            }
            else
            {
                cUsuario2row(cUsuario_, dt.Rows[0]);
                try
                {
                    da.Update(dt);
                    dt.AcceptChanges();
                    ourRetorno.Correcto = true;
                    ourRetorno.Mensaje = "Actualizado correctamente cUsuario";
                    return ourRetorno;
                }
                catch (Exception e)
                {
                    ourRetorno.Correcto = false;
                    ourRetorno.Mensaje = "ERROR cUsuario level: " + e.Message;
                    return ourRetorno;
                }
                finally
                {
                    objConn.Close();
                }
            }

        }

        /// <summary>
        /// Inserts a new row built from cUsuario_. Errors raised by the INSERT, a duplicate key for
        /// example, are caught at the Update step and returned as a failed uRetorno.
        /// </summary>
        public static uRetorno CrearDA(ref cUsuario cUsuario_)
        {
            uRetorno ourRetorno = new uRetorno();
            SqlConnection objConn = new SqlConnection(uConexion.cadena_conexion);
            DataTable dt = new DataTable("TableUsuario");
            SqlDataAdapter da;
            DataRow dr;
            // TOP 0 returns no data but still gives dt the Usuario columns, so NewRow produces a
            // row of the right shape for cUsuario2row.
            string sql = "SELECT top 0 * FROM Usuario " +
            "WHERE (idUsuario = @idUsuario)";

            da = new SqlDataAdapter(sql, objConn);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuario_.idUsuario ?? "");
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            String sqlIns = "INSERT INTO Usuario(" +
            "idUsuario, nombreUsuario, usuarioActivo, password) VALUES (" +
            "@idUsuario, @nombreUsuario, @usuarioActivo, @password);";

            da.InsertCommand = new SqlCommand(sqlIns, objConn);

            da.InsertCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");
            da.InsertCommand.Parameters.Add("@nombreUsuario", SqlDbType.NChar, 100, "nombreUsuario");
            da.InsertCommand.Parameters.Add("@usuarioActivo", SqlDbType.Bit, 1, "usuarioActivo");
            da.InsertCommand.Parameters.Add("@password", SqlDbType.NChar, 20, "password");

            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                ourRetorno.Correcto = false;
                ourRetorno.Mensaje = "ERROR: " + e.Message;
                return ourRetorno;
            }
            dr = dt.NewRow();
            cUsuario2row(cUsuario_, dr);
            // Adding the row marks it Added, which is what makes Update run the InsertCommand.
            dt.Rows.Add(dr);

            try
            {
                da.Update(dt);
                dt.AcceptChanges();
                ourRetorno.Correcto = true;
                ourRetorno.Mensaje = "Creado correctamente cUsuario";
                return ourRetorno;
            }
            catch (Exception e)
            {
                ourRetorno.Correcto = false;
                ourRetorno.Mensaje = "ERROR cUsuario level: " + e.Message;
                return ourRetorno;
            }
            finally
            {
                objConn.Close();
            }
        }

        /// <summary>
        /// Deletes the row with the given idUsuario and reads no other field of cUsuario_. Marking
        /// the loaded row deleted is what makes Update run the DELETE command.
        /// </summary>
        public static uRetorno Borrar(ref cUsuario cUsuario_)
        {
            uRetorno ourRetorno = new uRetorno();
            SqlConnection objConn = new SqlConnection(uConexion.cadena_conexion);
            DataTable dt = new DataTable("TablecUsuario");
            SqlDataAdapter da;

            string sql = "SELECT top 1 * FROM Usuario " +
            "WHERE (idUsuario = @idUsuario)";

            da = new SqlDataAdapter(sql, objConn);
            da.SelectCommand.Parameters.AddWithValue("@idUsuario", cUsuario_.idUsuario ?? "");
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            String sqlUpd = "DELETE From Usuario " +
            "WHERE (" +
            "idUsuario=@idUsuario" +
            ")";

            da.DeleteCommand = new SqlCommand(sqlUpd, objConn);

            da.DeleteCommand.Parameters.Add("@idUsuario", SqlDbType.Char, 20, "idUsuario");

            try
            {
                da.Fill(dt);
                // A missing row is reported as a failure, not as a successful no-op.
                if (dt.Rows.Count == 0)
                {
                    ourRetorno.Correcto = false;
                    ourRetorno.Mensaje = "ERROR El Registro no Existe ";
                    return ourRetorno;
                }
                dt.Rows[0].Delete();
            }
            catch (Exception e)
            {
                ourRetorno.Correcto = false;
                ourRetorno.Mensaje = "ERROR: " + e.Message;
                return ourRetorno;
            }
            try
            {
                da.Update(dt);
                dt.AcceptChanges();
                ourRetorno.Correcto = true;
                ourRetorno.Mensaje = "Registro cUsuario eliminado correctamente";
                return ourRetorno;
            }
            catch (Exception e)
            {
                ourRetorno.Correcto = false;
                ourRetorno.Mensaje = "ERROR cUsuario level: " + e.Message;
                return ourRetorno;
            }
            finally
            {
                objConn.Close();
            }
        }

        /// <summary>
        /// Computes the next numeric id: it takes the highest idUsuario that SQL Server's ISNUMERIC
        /// accepts, adds 1 and passes the result to xComun.ceroPader with width 20. With no numeric
        /// id the sequence starts at "1". Example: a top value of "41" yields "42" before padding.
        /// </summary>
        public static string devolverNuevoIdcUsuario(string idUsuario_)
        {
            string ultimo = "1";
            using (SqlConnection objConn = new SqlConnection(uConexion.cadena_conexion))
            {
                string sql = "SELECT top 1 idUsuario " +
            "FROM Usuario " +
            "WHERE (ISNUMERIC(idUsuario) = 1) order by idUsuario desc " ;

                    objConn.Open();
                    SqlCommand objCmdSelect = new SqlCommand(sql, objConn);
                    SqlDataReader objResult = objCmdSelect.ExecuteReader();
                    if (objResult.HasRows)
                    {
                        objResult.Read();
                        // The SQL sort is on the text column, so the top row is the greatest
                        // string, which is the greatest number only when the ids share one width.
                        ultimo = (Convert.ToInt64(objResult["idUsuario"])+1).ToString();
                    }
                    else
                        ultimo = "1";
                    objConn.Close();
            }
            return xComun.ceroPader(ultimo, 20);
        }

        #endregion

        #region Sobreescribir ToString

        /// <summary>
        /// Returns the key, or an empty string when it is null, so this never returns null.
        /// </summary>
        public override string ToString()
        {
            return _idUsuario ?? "";
        }

        #endregion

        /// <summary>
        /// Identifies this class in the error reports made by row2cUsuario.
        /// </summary>
        public static uClassSign sign = new uClassSign("cUsuario", Convert.ToDateTime("2013/04/18"));
    }
}
