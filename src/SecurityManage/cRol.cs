/*
 * Maps rows of the Rol table, keyed by the pair idRol and idCentro, to cRol objects and back, and
 * runs lookups, existence checks, inserts, updates and deletes against that table through
 * uConexion.cadena_conexion. Reads go through SqlDataAdapter.Fill or a SqlDataReader, and row2cRol
 * turns the rows into objects. Writes first load the matching row together with its key schema,
 * then copy the object into it with cRol2row and let the adapter's Update run the hand-written
 * INSERT, UPDATE or DELETE command. The write methods catch errors from Fill and Update and report
 * them in a uRetorno through Correcto and Mensaje. The lookups let database errors reach the
 * caller. CrearModificarDA hands over to CrearDA when no row matches the key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using xCore;

namespace xCore.SecurityManage
{
    /// <summary>
    /// One Rol row held in memory; the instance members only hold and expose values, and all
    /// database work is done by the static methods.
    /// </summary>
    public class cRol
    {

        /// <summary>
        /// Backing fields for the four Rol columns; row2cRol and cRol2row map them one to one by
        /// column name.
        /// </summary>
        private string _idRol;
        private string _idCentro;
        private bool _rolActivo;
        private string _descripcion;

        public string idRol
        {
            set { _idRol = value; }
            get { return _idRol; }
        }
        public string idCentro
        {
            set { _idCentro = value; }
            get { return _idCentro; }
        }
        public bool rolActivo
        {
            set { _rolActivo = value; }
            get { return _rolActivo; }
        }
        public string descripcion
        {
            set { _descripcion = value; }
            get { return _descripcion; }
        }


        /// <summary>
        /// Read-only positional view in column order: 0 idRol, 1 idCentro, 2 rolActivo, 3
        /// descripcion. Any other index gives an empty string. rolActivo comes back through
        /// bool.ToString, so as "True" or "False".
        /// </summary>
        public string this[int index]
        {
            get
            {
                if (index == 0) { return idRol.ToString(); }
                else if (index == 1) { return idCentro.ToString(); }
                else if (index == 2) { return rolActivo.ToString(); }
                else if (index == 3) { return descripcion.ToString(); }
                else return "";
            }
        }

        /// <summary>
        /// Gives the same values looked up by column name with an exact, case-sensitive string
        /// comparison, so "IdRol" or an unknown name returns an empty string.
        /// </summary>
        public string this[string index]
        {
            get
            {
                if (index == "idRol") { return idRol.ToString(); }
                else if ((index == "idCentro")) { return idCentro.ToString(); }
                else if ((index == "rolActivo")) { return rolActivo.ToString(); }
                else if ((index == "descripcion")) { return descripcion.ToString(); }
                else return "";
            }
        }

        /// <summary>
        /// Leaves the strings null and rolActivo false; row2cRol starts from this state and fills
        /// the fields one at a time.
        /// </summary>
        public cRol()
        {

        }

        /// <summary>
        /// Key-only object, enough for the key lookups and for Borrar, which reads only idRol and
        /// idCentro. rolActivo stays false and descripcion stays null.
        /// </summary>
        public cRol(string idRol_, string idCentro_)
        {
            _idRol = idRol_;
            _idCentro = idCentro_;
        }

        public cRol(string idRol_, string idCentro_, bool rolActivo_, string descripcion_)
        {
            _idRol = idRol_;
            _idCentro = idCentro_;
            _rolActivo = rolActivo_;
            _descripcion = descripcion_;
        }


        /// <summary>
        /// Builds a cRol from one row. Each column is read in its own try, so a column that fails
        /// is logged through uComun.mensaje_error with sign and the column name, and only that
        /// field keeps its default; the remaining columns are still read.
        /// </summary>
        private static cRol row2cRol(System.Data.DataRow r)
        {
            cRol o = new cRol();

            // Trim strips the padding a fixed-width char value carries. Convert.ToString turns a
            // database NULL into an empty string, so a NULL key comes back as "" rather than null.
            try { o.idRol = (Convert.ToString(r["idRol"])).Trim(); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.WARNING_LEVEL_3, "idRol"); };
            try { o.idCentro = (Convert.ToString(r["idCentro"])).Trim(); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.WARNING_LEVEL_3, "idCentro"); };
            // A NULL or non-boolean rolActivo makes Convert.ToBoolean throw. The catch logs it and
            // the role is left inactive (false).
            try { o.rolActivo = (Convert.ToBoolean(r["rolActivo"])); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.WARNING_LEVEL_3, "rolActivo"); };
            try { o.descripcion = (Convert.ToString(r["descripcion"])).Trim(); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.WARNING_LEVEL_3, "descripcion"); };

            return o;
        }

        /// <summary>
        /// idRol and idCentro are passed through ajuste_String2Row with the widths 20 and 3, the
        /// same sizes declared on the command parameters below; the text descripcion is kept whole.
        /// </summary>
        private static void cRol2row(cRol ocRol, System.Data.DataRow r)
        {
            r["idRol"] = xComun.ajuste_String2Row(ocRol.idRol, 20);
            r["idCentro"] = xComun.ajuste_String2Row(ocRol.idCentro, 3);
            r["rolActivo"] = ocRol.rolActivo;
            // A null descripcion is stored as an empty string, not as database NULL.
            r["descripcion"] = ocRol.descripcion ?? "";
        }

        /// <summary>
        /// Returns the role for one exact key, or null when no row matches. Null arguments are sent
        /// as empty strings. The adapter opens and closes its own connection from the connection
        /// string.
        /// </summary>
        public static cRol Buscar(string idRol_, string idCentro_)
        {
            cRol o = null;
            SqlDataAdapter MyDataA;
            DataTable MyDataT = new DataTable("Rol");

            //Fill with Data  
            string SQL = "SELECT * FROM Rol WHERE (idRol = @idRol and idCentro = @idCentro)";
            MyDataA = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            MyDataA.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");
            MyDataA.SelectCommand.Parameters.AddWithValue("@idCentro", idCentro_ ?? "");

            // No try here, so a connection or SQL error propagates to the caller instead of
            // becoming a null result.
            MyDataA.Fill(MyDataT);

            if (MyDataT.Rows.Count > 0)
            {
                o = cRol.row2cRol(MyDataT.Rows[0]);
            }

            return o;
        }

        /// <summary>
        /// Same query as Buscar but converts every matching row. When there are no rows it returns
        /// null, not an empty array, so callers must test for null before iterating.
        /// </summary>
        public static cRol[] BuscarMuchos(string idRol_, string idCentro_)
        {

            cRol[] o = null;
            int i = 0;

            SqlDataAdapter MyDataA;
            DataTable MyDataT = new DataTable("Rol");

            //Fill with Data  
            string SQL = "SELECT * FROM Rol WHERE (idRol = @idRol and idCentro = @idCentro)";
            MyDataA = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            MyDataA.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");
            MyDataA.SelectCommand.Parameters.AddWithValue("@idCentro", idCentro_ ?? "");

            MyDataA.Fill(MyDataT);


            if (MyDataT.Rows.Count > 0)
            {
                o = new cRol[MyDataT.Rows.Count];

                // i is the next free slot; the array was sized to Rows.Count, so each row has
                // exactly one slot.
                foreach (DataRow r in MyDataT.Rows)
                {
                    o[i] = cRol.row2cRol(r);
                    i++;
                }
                return o;
            }
            else return null;
        }

        /// <summary>
        /// True when at least one row has the key; it only checks HasRows on the reader, so no row
        /// is turned into an object. The using declaration disposes the connection at the end of
        /// the method even if ExecuteReader throws.
        /// </summary>
        public static bool existe(string idRol_, string idCentro_)
        {
            bool b = false;
            using SqlConnection sql_cnn = new SqlConnection(uConexion.cadena_conexion);
            string SQL = "SELECT * FROM Rol WHERE (idRol = @idRol and idCentro = @idCentro)";

            sql_cnn.Open();
            SqlCommand sql_cmd = new SqlCommand(SQL, sql_cnn);
            sql_cmd.Parameters.AddWithValue("@idRol", idRol_ ?? "");
            sql_cmd.Parameters.AddWithValue("@idCentro", idCentro_ ?? "");
            SqlDataReader dataReader = sql_cmd.ExecuteReader();

            b = dataReader.HasRows;
            sql_cnn.Close();

            return b;
        }

        /// <summary>
        /// Upsert: reads the current row for the object's key, then rewrites it in place, or
        /// inserts it through CrearDA if it is absent. The ref parameter is read here but never
        /// reassigned.
        /// </summary>
        public static uRetorno CrearModificarDA(ref cRol cRol_)
        {
            //Creamos el DataAdapter
            string SQL;
            uRetorno uRetorno_ = new uRetorno();


            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TablecRol");

            SQL = "SELECT top 1 * FROM Rol WHERE (idRol = @idRol and idCentro = @idCentro)";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRol_.idRol ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idCentro", cRol_.idCentro ?? "");

            // AddWithKey makes Fill load the table's primary key and column constraints into dt
            // along with the data.
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;


            // Creamos la instrucción UPDATE

            SQL = "UPDATE Rol SET  idRol = @idRol, idCentro = @idCentro, rolActivo = @rolActivo, descripcion = @descripcion WHERE (idRol = @idRol and idCentro = @idCentro)";
            // The WHERE clause reuses @idRol and @idCentro, which take the row's current values.
            // The statement therefore matches the row by the key the object carries, and the SET
            // of the key columns writes back the same values.
            da.UpdateCommand = new SqlCommand(SQL, cnn);

            // Parameters are bound by source column name, not by value; Update copies each value
            // from the changed row when it executes.
            da.UpdateCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            da.UpdateCommand.Parameters.Add("@idCentro", SqlDbType.Char, 3, "idCentro");
            da.UpdateCommand.Parameters.Add("@rolActivo", SqlDbType.Bit, 1, "rolActivo");
            da.UpdateCommand.Parameters.Add("@descripcion", SqlDbType.Text, 0, "descripcion");

            try
            {
                // Fill opens the closed connection itself and closes it again afterwards. If it
                // fails, the method returns early with an "ERROR: " message and writes nothing.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR: " + ex.Message;
                return uRetorno_;
            }

            // CrearDA builds its own adapter and connection, and its uRetorno is returned
            // unchanged.
            if (dt.Rows.Count == 0)
            {
                //cRol no existe lo creamos
                return CrearDA(ref cRol_);
            }
            else
            {
                //cRol ya existe solo necesitamos actulizar.

                cRol2row(cRol_, dt.Rows[0]);

                // cRol2row has just copied the object into the loaded row, which gives Update a
                // changed row to send through UpdateCommand.
                try
                {
                    // AcceptChanges only resets the row state of this local table after the write
                    // has succeeded.
                    da.Update(dt);
                    dt.AcceptChanges();


                    uRetorno_.Correcto = true;
                    uRetorno_.Mensaje = "Actualizado correctamente cRol";
                    return uRetorno_;
                }
                catch (Exception ex)
                {
                    uRetorno_.Correcto = false;
                    uRetorno_.Mensaje = "ERROR cRol level: " + ex.Message;
                    return uRetorno_;
                }
                finally
                {
                    // Runs on both the success and the error return, so the connection is closed
                    // either way.
                    cnn.Close();
                }

            }
        }

        /// <summary>
        /// Update-only twin of CrearModificarDA, with the same loading and UPDATE wiring, but a
        /// missing row is reported as an error with Correcto false instead of being inserted.
        /// </summary>
        public static uRetorno ModificarDA(ref cRol cRol_)
        {
            //Creamos el DataAdapter
            string SQL;
            uRetorno uRetorno_ = new uRetorno();


            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TablecRol");

            SQL = "SELECT top 1 * FROM Rol WHERE (idRol = @idRol and idCentro = @idCentro)";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRol_.idRol ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idCentro", cRol_.idCentro ?? "");

            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;


            // Creamos la instrucción UPDATE

            SQL = "UPDATE Rol SET  idRol = @idRol, idCentro = @idCentro, rolActivo = @rolActivo, descripcion = @descripcion WHERE (idRol = @idRol and idCentro = @idCentro)";
            da.UpdateCommand = new SqlCommand(SQL, cnn);

            da.UpdateCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            da.UpdateCommand.Parameters.Add("@idCentro", SqlDbType.Char, 3, "idCentro");
            da.UpdateCommand.Parameters.Add("@rolActivo", SqlDbType.Bit, 1, "rolActivo");
            da.UpdateCommand.Parameters.Add("@descripcion", SqlDbType.Text, 0, "descripcion");

            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR: " + ex.Message;
                return uRetorno_;
            }

            if (dt.Rows.Count == 0)
            {
                //cRol no existe no lo podemos actualizar
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR: El Registro No Existe ";
                return uRetorno_;
            }
            else
            {
                //cRol ya existe solo necesitamos actulizar.

                cRol2row(cRol_, dt.Rows[0]);

                try
                {
                    da.Update(dt);
                    dt.AcceptChanges();


                    uRetorno_.Correcto = true;
                    uRetorno_.Mensaje = "Actualizado correctamente cRol";
                    return uRetorno_;
                }
                catch (Exception ex)
                {
                    uRetorno_.Correcto = false;
                    uRetorno_.Mensaje = "ERROR cRol level: " + ex.Message;
                    return uRetorno_;
                }
                finally
                {
                    cnn.Close();
                }

            }
        }


        /// <summary>
        /// Inserts the object as a new Rol row without checking first whether the key already
        /// exists. If the database rejects the insert, the exception message comes back in Mensaje
        /// with Correcto false.
        /// </summary>
        public static uRetorno CrearDA(ref cRol cRol_)
        {
            //Creamos el DataAdapter
            string SQL;
            uRetorno uRetorno_ = new uRetorno();


            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TableRol");

            // top 0 returns no rows, only the column layout and, with AddWithKey, the key. This
            // gives an empty table shaped like Rol for NewRow to use.
            SQL = "SELECT top 0 * FROM Rol WHERE (idRol = @idRol and idCentro = @idCentro)";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRol_.idRol ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idCentro", cRol_.idCentro ?? "");

            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            // Creamos la instrucción INSERT Command

            SQL = "INSERT INTO Rol(idRol, idCentro, rolActivo, descripcion) VALUES (@idRol, @idCentro, @rolActivo, @descripcion);";
            da.InsertCommand = new SqlCommand(SQL, cnn);

            da.InsertCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            da.InsertCommand.Parameters.Add("@idCentro", SqlDbType.Char, 3, "idCentro");
            da.InsertCommand.Parameters.Add("@rolActivo", SqlDbType.Bit, 1, "rolActivo");
            da.InsertCommand.Parameters.Add("@descripcion", SqlDbType.Text, 0, "descripcion");



            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR: " + ex.Message;
                return uRetorno_;
            }


            // NewRow uses the schema loaded above, and adding the row to dt sets its state to
            // Added, which makes Update run InsertCommand for it.
            DataRow r = dt.NewRow();
            cRol2row(cRol_, r);
            dt.Rows.Add(r);

            try
            {
                da.Update(dt);
                dt.AcceptChanges();

                uRetorno_.Correcto = true;
                uRetorno_.Mensaje = "Creado correctamente cRol";
                return uRetorno_;
            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR cRol level: " + ex.Message;
                return uRetorno_;
            }
            finally
            {
                cnn.Close();
            }
        }

        /// <summary>
        /// Deletes the row matching the object's key; idRol and idCentro are the only fields it
        /// reads from the object. A missing row returns Correcto false before any DELETE is sent.
        /// </summary>
        public static uRetorno Borrar(ref cRol cRol_)
        {
            string SQL;
            uRetorno uRetorno_ = new uRetorno();

            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TablecRol");

            SQL = "SELECT top 1 * FROM Rol WHERE (idRol = @idRol and idCentro = @idCentro)";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRol_.idRol ?? "");
            da.SelectCommand.Parameters.AddWithValue("@idCentro", cRol_.idCentro ?? "");

            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            // Only the two key parameters are bound, and their values come from the row loaded by
            // Fill rather than from the object.
            SQL = "DELETE From " + "Rol" + " WHERE (idRol = @idRol and idCentro = @idCentro)";
            da.DeleteCommand = new SqlCommand(SQL, cnn);

            da.DeleteCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            da.DeleteCommand.Parameters.Add("@idCentro", SqlDbType.Char, 3, "idCentro");

            try
            {
                da.Fill(dt);

                if (dt.Rows.Count == 0)
                {
                    //No vale no existe
                    uRetorno_.Correcto = false;
                    uRetorno_.Mensaje = "ERROR El Registro no Existe ";
                    return uRetorno_;
                }

                // Delete only marks the row as Deleted in dt; nothing reaches the database until
                // da.Update below.
                dt.Rows[0].Delete();
            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR: " + ex.Message;
                return uRetorno_;
            }


            try
            {
                // Update sends the DELETE for the row marked above; any failure is turned into an
                // ERROR message.
                da.Update(dt);
                dt.AcceptChanges();

                uRetorno_.Correcto = true;
                uRetorno_.Mensaje = "Registro " + "cRol" + " eliminado correctamente";
                return uRetorno_;

            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR cRol level: " + ex.Message;
                return uRetorno_;
            }
            finally
            {
                cnn.Close();
            }

        }

        /// <summary>
        /// The highest numeric idRol of the centre plus one, or "1" when the centre has none,
        /// padded by ceroPader to 20. Example: stored "5" gives "6" before padding.
        /// </summary>
        public static string devolverNuevoIdcRol(string idRol_, string idCentro_)
        {
            string s = "1";
            using (SqlConnection sql_cnn = new SqlConnection(uConexion.cadena_conexion))
            {
                // ISNUMERIC skips non-numeric ids. The ordering is on the idRol text, so the first
                // row is the largest number only when the stored ids have equal width; text order
                // puts "9" above "10".
                string SQL = "SELECT top 1 idRol FROM Rol WHERE (ISNUMERIC(idRol) = 1 and idCentro = @idCentro) order by idRol desc ";

                sql_cnn.Open();
                SqlCommand sql_cmd = new SqlCommand(SQL, sql_cnn);
                sql_cmd.Parameters.AddWithValue("@idCentro", idCentro_ ?? "");
                SqlDataReader dataReader = sql_cmd.ExecuteReader();

                if (dataReader.HasRows)
                {
                    dataReader.Read();
                    // Convert.ToInt64 parses the stored text, so a top value of 41 yields "42".
                    s = (Convert.ToInt64(dataReader["idRol"]) + 1).ToString();
                }
                else s = "1";
                sql_cnn.Close();

                // The return sits inside the using block, so the connection is disposed after
                // ceroPader has produced the result.
                return xComun.ceroPader(s, 20);
            }
        }

        /// <summary>
        /// Both key fields must be set; idRol "7" with idCentro "001" gives "7 - 001".
        /// </summary>
        public override string ToString()
        {
            return _idRol.ToString() + " - " + _idCentro.ToString();
        }



        /// <summary>
        /// Looks up by idRol alone across all centres and returns the first row Fill yields. With
        /// no ORDER BY, the query does not fix which centre's row comes first when several centres
        /// share the idRol.
        /// </summary>
        public static cRol Buscar(string idRol_)
        {
            cRol o = null;
            SqlDataAdapter MyDataA;
            DataTable MyDataT = new DataTable("Rol");

            //Fill with Data  
            string SQL = "SELECT * FROM Rol WHERE (idRol = @idRol)";
            MyDataA = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            MyDataA.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");

            MyDataA.Fill(MyDataT);

            if (MyDataT.Rows.Count > 0)
            {
                o = cRol.row2cRol(MyDataT.Rows[0]);
            }

            return o;
        }


        



        /// <summary>
        /// Identity passed to uComun.mensaje_error when row2cRol logs a column it could not read.
        /// </summary>
        public static uClassSign sign = new uClassSign("cRol", Convert.ToDateTime("2013/04/18"));

    }
}
