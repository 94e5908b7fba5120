/*
 * Maps rows of the Privilegio table to cPrivilegio objects and back, and offers static lookup,
 * existence, insert, update, upsert, delete and next-id operations on that table. Reads go through
 * row2cPrivilegio, which copies each column into a new object one field at a time. Writes go
 * through cPrivilegio2row, which fills a DataRow that a SqlDataAdapter then sends with a
 * hand-built Update, Insert or Delete command. Every database method builds its own connection
 * from uConexion.cadena_conexion and selects by idPrivilegio, so the id must be set before any
 * write. The write methods catch failures of Fill and Update and report them through a uRetorno
 * with Correcto and Mensaje.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace xCore.SecurityManage
{
    /// <summary>
    /// Holds one privilege record whose seven fields match the seven columns named in the INSERT
    /// and UPDATE statements below.
    /// </summary>
    public class cPrivilegio
    {
        /// <summary>
        /// Identifies this class when row2cPrivilegio reports a column conversion error through
        /// uComun.mensaje_error.
        /// </summary>
        public static uClassSign sign = new uClassSign("cPrivilegio", Convert.ToDateTime("2013/04/18"));
        // Campos de la clase
        // ------------------

        private long _idPrivilegio;
        private string _modulo;
        private string _clase;
        private string _metodoAccion;
        private bool _privilegioCaduca;
        private int _diasValidez;
        private string _descripcion;

        // Propiedades de la clase
        // ------------------------

        public long idPrivilegio
        {
            get { return _idPrivilegio; }
            set { _idPrivilegio = value; }
        }

        public string modulo
        {
            get { return _modulo; }
            set { _modulo = value; }
        }

        public string clase
        {
            get { return _clase; }
            set { _clase = value; }
        }

        public string metodoAccion
        {
            get { return _metodoAccion; }
            set { _metodoAccion = value; }
        }

        public bool privilegioCaduca
        {
            get { return _privilegioCaduca; }
            set { _privilegioCaduca = value; }
        }

        public int diasValidez
        {
            get { return _diasValidez; }
            set { _diasValidez = value; }
        }

        public string descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; }
        }

        // indexadores de la clase

        /// <summary>
        /// Devuelve como string el atributo del cPrivilegio indicado en el indice
        /// </summary>
        public string this[int index]
        {
            // Maps positions 0 to 6 to the fields in declaration order; for example, index 5
            // returns diasValidez as text such as "30". Null strings come back as "", and so does
            // any other index, negative or above 6, so a caller cannot tell an unknown position
            // from an empty field.
            get
            {
                if (index == 0) { return idPrivilegio.ToString(); }
                if (index == 1) { return modulo ?? ""; }
                if (index == 2) { return clase ?? ""; }
                if (index == 3) { return metodoAccion ?? ""; }
                if (index == 4) { return privilegioCaduca.ToString(); }
                if (index == 5) { return diasValidez.ToString(); }
                if (index == 6) { return descripcion ?? ""; }
                return "";
            }
        }

        /// <summary>
        /// Devuelve como string el atributo del cPrivilegio indicado en el indice
        /// </summary>
        public string this[string index]
        {
            // Matches the property name exactly and case-sensitively, so "Modulo" falls through to
            // the final "" like any unknown name; bool values come back as "True" or "False".
            get
            {
                if (index == "idPrivilegio") { return idPrivilegio.ToString(); }
                if (index == "modulo") { return modulo ?? ""; }
                if (index == "clase") { return clase ?? ""; }
                if (index == "metodoAccion") { return metodoAccion ?? ""; }
                if (index == "privilegioCaduca") { return privilegioCaduca.ToString(); }
                if (index == "diasValidez") { return diasValidez.ToString(); }
                if (index == "descripcion") { return descripcion ?? ""; }
                return "";
            }
        }


        // Constructores
        // ------------

        public cPrivilegio()
        { }
        /// <summary>
        /// Sets only the id and leaves strings null, numbers 0 and privilegioCaduca false, which is
        /// enough for Borrar, since it reads only idPrivilegio.
        /// </summary>
        public cPrivilegio(long idPrivilegio_)
        {
            _idPrivilegio = idPrivilegio_;
        }
        public cPrivilegio(long idPrivilegio_, string modulo_, string clase_, string metodoAccion_, bool privilegioCaduca_, int diasValidez_, string descripcion_)
        {
            _idPrivilegio = idPrivilegio_;
            _modulo = modulo_;
            _clase = clase_;
            _metodoAccion = metodoAccion_;
            _privilegioCaduca = privilegioCaduca_;
            _diasValidez = diasValidez_;
            _descripcion = descripcion_;
        }

        // Bases de datos Metodos Staticos
        // ------------------------------

        private static cPrivilegio row2cPrivilegio(DataRow r)
        {
            // Each column is converted in its own try block, so one bad value is logged with its
            // column name while the remaining columns are still read. A field that fails keeps its
            // default of 0, false or null, and the object is still returned.
            cPrivilegio ocPrivilegio = new cPrivilegio();

            // idPrivilegio
            try
            {
                // A DBNull id makes Convert.ToInt64 throw, which is logged and leaves idPrivilegio
                // at 0.
                ocPrivilegio.idPrivilegio = Convert.ToInt64(r["idPrivilegio"]);
            }
            catch (Exception ex)
            {
                uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.ERROR, "idPrivilegio");
            }

            // modulo
            try
            {
                // Convert.ToString turns DBNull into an empty string, so Trim never receives null
                // here; Trim also strips the padding of fixed-width Char values, so a 20-wide
                // "ADMIN" comes back as "ADMIN".
                ocPrivilegio.modulo = Convert.ToString(r["modulo"]).Trim();
            }
            catch (Exception ex)
            {
                uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.ERROR, "modulo");
            }

            // clase
            try
            {
                ocPrivilegio.clase = Convert.ToString(r["clase"]).Trim();
            }
            catch (Exception ex)
            {
                uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.ERROR, "clase");
            }

            // metodoAccion
            try
            {
                ocPrivilegio.metodoAccion = Convert.ToString(r["metodoAccion"]).Trim();
            }
            catch (Exception ex)
            {
                uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.ERROR, "metodoAccion");
            }

            // privilegioCaduca
            try
            {
                // Convert.ToBoolean accepts the bool value read from the column; DBNull throws and
                // leaves privilegioCaduca false.
                ocPrivilegio.privilegioCaduca = Convert.ToBoolean(r["privilegioCaduca"]);
            }
            catch (Exception ex)
            {
                uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.ERROR, "privilegioCaduca");
            }

            // diasValidez
            try
            {
                // A DBNull or non-numeric value throws and leaves diasValidez at 0 after logging.
                ocPrivilegio.diasValidez = Convert.ToInt32(r["diasValidez"]);
            }
            catch (Exception ex)
            {
                uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.ERROR, "diasValidez");
            }

            // descripcion
            try
            {
                ocPrivilegio.descripcion = Convert.ToString(r["descripcion"]).Trim();
            }
            catch (Exception ex)
            {
                uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.ERROR, "descripcion");
            }
            return ocPrivilegio;
        }


        /// <summary>
        /// Writes the object into an existing DataRow column by column. The widths 20 and 50 given
        /// to xComun.ajuste_String2Row equal the Char sizes declared on the command parameters. No
        /// trimming happens here, so row2cPrivilegio does the trimming on the way back.
        /// </summary>
        private static void cPrivilegio2row(cPrivilegio ocPrivilegio, DataRow r)
        {
            r["idPrivilegio"] = ocPrivilegio.idPrivilegio;
            r["modulo"] = xComun.ajuste_String2Row(ocPrivilegio.modulo, 20);
            r["clase"] = xComun.ajuste_String2Row(ocPrivilegio.clase, 50);
            r["metodoAccion"] = xComun.ajuste_String2Row(ocPrivilegio.metodoAccion, 50);
            r["privilegioCaduca"] = ocPrivilegio.privilegioCaduca;
            r["diasValidez"] = ocPrivilegio.diasValidez;
            // descripcion is sent as a Text parameter with no width, so it skips the width
            // adjustment and only null is replaced by "".
            r["descripcion"] = ocPrivilegio.descripcion ?? "";
        }



        /// <summary>
        /// Returns the first row with this id as a cPrivilegio, or null when none matches; database
        /// errors are not caught and reach the caller.
        /// </summary>
        public static cPrivilegio Buscar(long idPrivilegio_)
        {
            #region Buscar
            cPrivilegio ocPrivilegio = null;
            SqlDataAdapter odataadapter;
            DataTable odatatable = new DataTable("Privilegio");
            string cadenaSql = "SELECT * FROM Privilegio WHERE (idPrivilegio = " + idPrivilegio_.ToString() + ")";
            // Given a connection string, the adapter opens and closes its own connection inside
            // Fill.
            odataadapter = new SqlDataAdapter(cadenaSql, uConexion.cadena_conexion);
            odataadapter.Fill(odatatable);
            if (odatatable.Rows.Count > 0)
            {
                ocPrivilegio = row2cPrivilegio(odatatable.Rows[0]);
            }
            return ocPrivilegio;
            #endregion
        }

        /// <summary>
        /// Runs the same query as Buscar but returns every matching row, in the order Fill produced
        /// them. When nothing matches it returns null rather than an empty array, so callers must
        /// check for null before reading Length.
        /// </summary>
        public static cPrivilegio[] BuscarMuchos(long idPrivilegio_)
        {
            #region BuscarMuchos
            cPrivilegio[] aPrivilegio = null;
            int i = 0;
            SqlDataAdapter odataadapter;
            DataTable odatatable = new DataTable("Privilegio");
            string cadenaSql = "SELECT * FROM Privilegio WHERE (idPrivilegio = " + idPrivilegio_.ToString() + ")";
            odataadapter = new SqlDataAdapter(cadenaSql, uConexion.cadena_conexion);
            odataadapter.Fill(odatatable);
            if (odatatable.Rows.Count > 0)
            {
                // The array is sized from the row count, and i walks it in step with the foreach,
                // so each slot is filled exactly once.
                aPrivilegio = new cPrivilegio[odatatable.Rows.Count];
                foreach (DataRow myrow in odatatable.Rows)
                {
                    aPrivilegio[i] = row2cPrivilegio(myrow);
                    i++;
                }
                return aPrivilegio;
            }
            else return null;
            #endregion
        }



        /// <summary>
        /// Si existe devolvera un true ya que utilizara HasRows
        /// </summary>
        public static bool existe(long idPrivilegio_)
        {
            // Reports only whether the reader has at least one row and never reads a column.
            // Exceptions from Open or ExecuteReader reach the caller.
            bool correcto = false;
            using SqlConnection conn = new SqlConnection(uConexion.cadena_conexion);

            string cadenaSql = "SELECT * FROM Privilegio WHERE (idPrivilegio = " + idPrivilegio_.ToString() + ")";

            conn.Open();
            SqlCommand cmd = new SqlCommand(cadenaSql, conn);
            SqlDataReader reader = cmd.ExecuteReader();

            correcto = reader.HasRows;
            // The using declaration disposes conn again when the method ends; the explicit Close
            // runs first.
            conn.Close();
            return correcto;
        }



        /// <summary>
        /// Creará un registro en la tabla si el registro no existe, y si existe realizará una modificación del mismo
        /// </summary>
        public static uRetorno CrearModificarDA(ref cPrivilegio cPrivilegio_)
        {
            #region CrearModificarDA
            // Works as an upsert: it fills a table with at most one row for the id and hands the
            // call to CrearDA when that table is empty. Otherwise it overwrites the row from the
            // object and lets UpdateCommand write it back.
            string myUpdateString, myConsulta;
            uRetorno oretorno = new uRetorno();
            SqlConnection myConnection;
            SqlDataAdapter myDataAdapter;
            DataTable myTable = new DataTable("TablecPrivilegio");

            myConnection = new SqlConnection(uConexion.cadena_conexion);
            // top 1 keeps at most one row in myTable, so only Rows[0] is ever edited.
            myConsulta = "SELECT top 1 * FROM Privilegio WHERE (idPrivilegio = " + cPrivilegio_.idPrivilegio.ToString() + ")";
            myDataAdapter = new SqlDataAdapter(myConsulta, myConnection);
            // AddWithKey makes Fill also load the table's primary key into myTable's schema along
            // with the columns.
            myDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            myUpdateString = "UPDATE Privilegio SET " +
                " idPrivilegio = @idPrivilegio," +
                " modulo = @modulo," +
                " clase = @clase," +
                " metodoAccion = @metodoAccion," +
                " privilegioCaduca = @privilegioCaduca," +
                " diasValidez = @diasValidez," +
                " descripcion = @descripcion" +
                " WHERE (idPrivilegio = @idPrivilegio)";
            myDataAdapter.UpdateCommand = new SqlCommand(myUpdateString, myConnection);
            // Each parameter is bound by source column name, so Update takes its value from the
            // edited DataRow. @idPrivilegio serves both SET and WHERE; it matches the selected row
            // because cPrivilegio2row writes back the same id that the query used.
            myDataAdapter.UpdateCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");
            myDataAdapter.UpdateCommand.Parameters.Add("@modulo", SqlDbType.Char, 20, "modulo");
            myDataAdapter.UpdateCommand.Parameters.Add("@clase", SqlDbType.Char, 50, "clase");
            myDataAdapter.UpdateCommand.Parameters.Add("@metodoAccion", SqlDbType.Char, 50, "metodoAccion");
            myDataAdapter.UpdateCommand.Parameters.Add("@privilegioCaduca", SqlDbType.Bit, 1, "privilegioCaduca");
            myDataAdapter.UpdateCommand.Parameters.Add("@diasValidez", SqlDbType.Int, 4, "diasValidez");
            // Size 0 leaves the length of the Text parameter unbounded by the parameter itself.
            myDataAdapter.UpdateCommand.Parameters.Add("@descripcion", SqlDbType.Text, 0, "descripcion");
            try
            {
                // A failed Fill returns Correcto false with the exception message before anything
                // is changed.
                myDataAdapter.Fill(myTable);
            }
            catch (Exception ex)
            {
                oretorno.Correcto = false;
                oretorno.Mensaje = "ERROR: " + ex.Message;
                return oretorno;
            }

            // When no row has this id, the record is inserted instead and CrearDA's result is
            // returned as is.
            if (myTable.Rows.Count == 0)
            {
                uRetorno oretorno2 = new uRetorno();
                oretorno2 = CrearDA(ref cPrivilegio_);
                return oretorno2;
            }
            else
            {
                cPrivilegio2row(cPrivilegio_, myTable.Rows[0]);
                try
                {
                    // Update sends the edited row through UpdateCommand; AcceptChanges then marks
                    // the in-memory row as unchanged.
                    myDataAdapter.Update(myTable);
                    myTable.AcceptChanges();
                    oretorno.Correcto = true;
                    oretorno.Mensaje = "Actualizado correctamente cPrivilegio";
                    return oretorno;
                }
                catch (Exception ex)
                {
                    oretorno.Correcto = false;
                    oretorno.Mensaje = "ERROR cPrivilegio level: " + ex.Message;
                    return oretorno;
                }
                finally
                {
                    // The finally block runs after either return, so the connection is closed on
                    // success and on failure.
                    myConnection.Close();
                }
            }
            #endregion
        }




        /// <summary>
        /// Actualiza el registro en la tabla
        /// </summary>
        public static uRetorno ModificarDA(ref cPrivilegio cPrivilegio_)
        {
            #region ModificarDA
            // Follows the same steps as CrearModificarDA, except that a missing id is reported as
            // an error instead of creating the record.
            string myUpdateString, myConsulta;
            uRetorno oretorno = new uRetorno();
            SqlConnection myConnection;
            SqlDataAdapter myDataAdapter;
            DataTable myTable = new DataTable("TablecPrivilegio");

            myConnection = new SqlConnection(uConexion.cadena_conexion);
            myConsulta = "SELECT top 1 * FROM Privilegio WHERE (idPrivilegio = " + cPrivilegio_.idPrivilegio.ToString() + ")";
            myDataAdapter = new SqlDataAdapter(myConsulta, myConnection);
            myDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            myUpdateString = "UPDATE Privilegio SET " +
                " idPrivilegio = @idPrivilegio," +
                " modulo = @modulo," +
                " clase = @clase," +
                " metodoAccion = @metodoAccion," +
                " privilegioCaduca = @privilegioCaduca," +
                " diasValidez = @diasValidez," +
                " descripcion = @descripcion" +
                " WHERE (idPrivilegio = @idPrivilegio)";
            myDataAdapter.UpdateCommand = new SqlCommand(myUpdateString, myConnection);
            myDataAdapter.UpdateCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");
            myDataAdapter.UpdateCommand.Parameters.Add("@modulo", SqlDbType.Char, 20, "modulo");
            myDataAdapter.UpdateCommand.Parameters.Add("@clase", SqlDbType.Char, 50, "clase");
            myDataAdapter.UpdateCommand.Parameters.Add("@metodoAccion", SqlDbType.Char, 50, "metodoAccion");
            myDataAdapter.UpdateCommand.Parameters.Add("@privilegioCaduca", SqlDbType.Bit, 1, "privilegioCaduca");
            myDataAdapter.UpdateCommand.Parameters.Add("@diasValidez", SqlDbType.Int, 4, "diasValidez");
            myDataAdapter.UpdateCommand.Parameters.Add("@descripcion", SqlDbType.Text, 0, "descripcion");
            try
            {
                myDataAdapter.Fill(myTable);
            }
            catch (Exception ex)
            {
                oretorno.Correcto = false;
                oretorno.Mensaje = "ERROR: " + ex.Message;
                return oretorno;
            }

            // An id with no row yields Correcto false, and no command is sent.
            if (myTable.Rows.Count == 0)
            {
                oretorno.Correcto = false;
                oretorno.Mensaje = "ERROR: El Registro No Existe ";
                return oretorno;
            }
            else
            {
                cPrivilegio2row(cPrivilegio_, myTable.Rows[0]);
                try
                {
                    myDataAdapter.Update(myTable);
                    myTable.AcceptChanges();
                    oretorno.Correcto = true;
                    oretorno.Mensaje = "Actualizado correctamente cPrivilegio";
                    return oretorno;
                }
                catch (Exception ex)
                {
                    oretorno.Correcto = false;
                    oretorno.Mensaje = "ERROR cPrivilegio level: " + ex.Message;
                    return oretorno;
                }
                finally
                {
                    myConnection.Close();
                }
            }
            #endregion
        }



        /// <summary>
        /// Crea el registro en la tabla
        /// </summary>
        public static uRetorno CrearDA(ref cPrivilegio cPrivilegio_)
        {
            #region CrearDA
            // Inserts the object as a new row. A top 0 select builds the column schema, a new row
            // is filled from the object and added, and Update sends it through InsertCommand. An
            // existing id is not checked here; any database error from the insert comes back as
            // Correcto false.
            string myUpdateString, myConsulta;
            uRetorno oretorno = new uRetorno();
            SqlConnection myConnection;
            SqlDataAdapter myDataAdapter;
            DataTable myTable = new DataTable("TablePrivilegio");
            myConnection = new SqlConnection(uConexion.cadena_conexion);
            // top 0 returns no rows whatever the WHERE clause, so Fill only supplies the columns
            // and key that NewRow needs.
            myConsulta = "SELECT top 0 * FROM Privilegio WHERE (idPrivilegio = " + cPrivilegio_.idPrivilegio.ToString() + ")";
            myDataAdapter = new SqlDataAdapter(myConsulta, myConnection);
            myDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            myUpdateString = "INSERT INTO Privilegio(" +
                "idPrivilegio, modulo, clase, metodoAccion, privilegioCaduca, diasValidez, descripcion)" +
                " VALUES (@idPrivilegio, @modulo, @clase, @metodoAccion, @privilegioCaduca, @diasValidez, @descripcion);";
            myDataAdapter.InsertCommand = new SqlCommand(myUpdateString, myConnection);
            myDataAdapter.InsertCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");
            myDataAdapter.InsertCommand.Parameters.Add("@modulo", SqlDbType.Char, 20, "modulo");
            myDataAdapter.InsertCommand.Parameters.Add("@clase", SqlDbType.Char, 50, "clase");
            myDataAdapter.InsertCommand.Parameters.Add("@metodoAccion", SqlDbType.Char, 50, "metodoAccion");
            myDataAdapter.InsertCommand.Parameters.Add("@privilegioCaduca", SqlDbType.Bit, 1, "privilegioCaduca");
            myDataAdapter.InsertCommand.Parameters.Add("@diasValidez", SqlDbType.Int, 4, "diasValidez");
            myDataAdapter.InsertCommand.Parameters.Add("@descripcion", SqlDbType.Text, 0, "descripcion");

            try
            {
                myDataAdapter.Fill(myTable);
            }
            catch (Exception ex)
            {
                oretorno.Correcto = false;
                oretorno.Mensaje = "ERROR: " + ex.Message;
                return oretorno;
            }
            DataRow myRow;
            // NewRow gives a detached row with myTable's columns; adding it marks the row as
            // Added, which makes Update run InsertCommand for it.
            myRow = myTable.NewRow();
            cPrivilegio2row(cPrivilegio_, myRow);
            myTable.Rows.Add(myRow);

            try
            {
                myDataAdapter.Update(myTable);
                myTable.AcceptChanges();
                oretorno.Correcto = true;
                oretorno.Mensaje = "Creado correctamente cPrivilegio";
                return oretorno;
            }
            catch (Exception ex)
            {
                oretorno.Correcto = false;
                oretorno.Mensaje = "ERROR cPrivilegio level: " + ex.Message;
                return oretorno;
            }
            finally
            {
                myConnection.Close();
            }
            #endregion
        }




        /// <summary>
        /// Borra el registro de la tabla
        /// </summary>
        public static uRetorno Borrar(ref cPrivilegio cPrivilegio_)
        {
            #region Borrar
            // Deletes by id: it loads the row, marks it as deleted and lets Update run
            // DeleteCommand; only the argument's idPrivilegio is read.
            string myUpdateString, myConsulta;
            uRetorno oretorno = new uRetorno();
            SqlConnection myConnection;
            SqlDataAdapter myDataAdapter;
            DataTable myTable = new DataTable("TablecPrivilegio");
            myConnection = new SqlConnection(uConexion.cadena_conexion);
            myConsulta = "SELECT top 1 * FROM Privilegio WHERE (idPrivilegio = " + cPrivilegio_.idPrivilegio.ToString() + ")";
            myDataAdapter = new SqlDataAdapter(myConsulta, myConnection);
            myDataAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            myUpdateString = "DELETE From Privilegio" +
                " WHERE (idPrivilegio = @idPrivilegio)";
            myDataAdapter.DeleteCommand = new SqlCommand(myUpdateString, myConnection);
            myDataAdapter.DeleteCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");
            try
            {
                myDataAdapter.Fill(myTable);
                // A missing row is reported inside the try and returns before Delete, so nothing
                // is sent to the database.
                if (myTable.Rows.Count == 0)
                {
                    oretorno.Correcto = false;
                    oretorno.Mensaje = "ERROR El Registro no Existe ";
                    return oretorno;
                }
                // Delete only marks the row; the database is not touched until Update below.
                myTable.Rows[0].Delete();
            }
            catch (Exception ex)
            {
                oretorno.Correcto = false;
                oretorno.Mensaje = "ERROR: " + ex.Message;
                return oretorno;
            }

            try
            {
                // Update sends the row marked as deleted through DeleteCommand, and AcceptChanges
                // then removes it from myTable.
                myDataAdapter.Update(myTable);
                myTable.AcceptChanges();
                oretorno.Correcto = true;
                oretorno.Mensaje = "Registro cPrivilegio eliminado correctamente";
                return oretorno;
            }
            catch (Exception ex)
            {
                oretorno.Correcto = false;
                oretorno.Mensaje = "ERROR cPrivilegio level: " + ex.Message;
                return oretorno;
            }
            finally
            {
                myConnection.Close();
            }
            #endregion
        }

        /// <summary>
        /// Returns one more than the highest idPrivilegio in the table, for example 41 when the
        /// largest id is 40, or 1 when the table is empty.
        /// </summary>
        public static long devolverNuevoIdcPrivilegio(long idPrivilegio_)
        {
            long nuevo = 1;
            using (SqlConnection conn = new SqlConnection(uConexion.cadena_conexion))
            {
                // Sorting descending with top 1 yields the single largest id, or no row for an
                // empty table.
                string cadenaSql = "SELECT top 1 idPrivilegio FROM Privilegio order by idPrivilegio desc ";
                conn.Open();
                SqlCommand cmd = new SqlCommand(cadenaSql, conn);
                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    // Read must come before indexing the reader, because HasRows alone does not
                    // move it onto the first row.
                    nuevo = Convert.ToInt64(reader["idPrivilegio"]) + 1;
                }
                else nuevo = 1;
                conn.Close();
            }
            return nuevo;
        }


        /// <summary>
        /// Metodo convertido a sobreescritura de la función ToString()
        /// </summary>
        public override string ToString()
        {
            #region ToString
            // Returns only the id as text, for example "12" for idPrivilegio 12.
            return this._idPrivilegio.ToString();
            #endregion
        }

    }

}
