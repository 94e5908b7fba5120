/*
 * Maps rows of RolPrivilegio, which pairs a role's idRol with a numeric idPrivilegio, to
 * cRolPrivilegio objects. It runs the same lookup, create, update and delete pattern as cRol:
 * adapters are filled from uConexion.cadena_conexion, rows are converted by row2cRolPrivilegio and
 * cRolPrivilegio2row, and write results come back in a uRetorno. In the SELECT statements,
 * idPrivilegio is written into the SQL text as digits, while idRol goes as a parameter.
 * CalcularPrivilegios builds on these lookups. For each active cRol it reads the role's links and
 * keeps those whose privilege cPrivilegio.existe confirms. It returns them as cPrivilegioEXT
 * objects tagged with the centre of the role that granted them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using xCore;

namespace xCore.SecurityManage
{
    /// <summary>
    /// One link row; every query here treats the pair idRol and idPrivilegio as its key.
    /// </summary>
    public class cRolPrivilegio
    {

        private string _idRol;
        private long _idPrivilegio;

        public string idRol
        {
            set { _idRol = value; }
            get { return _idRol; }
        }
        public long idPrivilegio
        {
            set { _idPrivilegio = value; }
            get { return _idPrivilegio; }
        }


        /// <summary>
        /// 0 gives idRol, 1 gives idPrivilegio as decimal text, and any other index gives an empty
        /// string.
        /// </summary>
        public string this[int index]
        {
            get
            {
                if (index == 0) { return idRol.ToString(); }
                else if (index == 1) { return idPrivilegio.ToString(); }
                else return "";
            }
        }

        /// <summary>
        /// The name comparison is exact and case-sensitive, so an unknown name returns an empty
        /// string.
        /// </summary>
        public string this[string index]
        {
            get
            {
                if (index == "idRol") { return idRol.ToString(); }
                else if ((index == "idPrivilegio")) { return idPrivilegio.ToString(); }
                else return "";
            }
        }

        /// <summary>
        /// Leaves idRol null and idPrivilegio at 0 for row2cRolPrivilegio to fill.
        /// </summary>
        public cRolPrivilegio()
        {

        }

        public cRolPrivilegio(string idRol_, long idPrivilegio_)
        {
            _idRol = idRol_;
            _idPrivilegio = idPrivilegio_;
        }


        /// <summary>
        /// Each column is read in its own try, so a bad value is only logged with sign and the
        /// column name. A NULL idPrivilegio makes Convert.ToInt64 throw and leaves it at 0, and a
        /// NULL idRol becomes "".
        /// </summary>
        private static cRolPrivilegio row2cRolPrivilegio(System.Data.DataRow r)
        {
            cRolPrivilegio o = new cRolPrivilegio();

            try { o.idRol = (Convert.ToString(r["idRol"])).Trim(); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.WARNING_LEVEL_3, "idRol"); };
            try { o.idPrivilegio = (Convert.ToInt64(r["idPrivilegio"])); }
            catch (Exception ex) { uComun.mensaje_error(ex.ToString(), sign, xComun.enum_errores.WARNING_LEVEL_3, "idPrivilegio"); };

            return o;
        }

        /// <summary>
        /// idRol goes through ajuste_String2Row with width 20, matching the Char 20 parameters used
        /// below; idPrivilegio is copied as a long.
        /// </summary>
        private static void cRolPrivilegio2row(cRolPrivilegio ocRolPrivilegio, System.Data.DataRow r)
        {
            r["idRol"] = xComun.ajuste_String2Row(ocRolPrivilegio.idRol, 20);
            r["idPrivilegio"] = ocRolPrivilegio.idPrivilegio;
        }

        /// <summary>
        /// Returns the first link row for the pair, or null. The long is placed in the query text
        /// as digits, so 42 becomes "idPrivilegio = 42", and only idRol is sent as a parameter.
        /// </summary>
        public static cRolPrivilegio Buscar(string idRol_, long idPrivilegio_)
        {
            cRolPrivilegio o = null;
            SqlDataAdapter MyDataA;
            DataTable MyDataT = new DataTable("RolPrivilegio");

            //Fill with Data  
            string SQL = "SELECT * FROM RolPrivilegio WHERE (idRol = @idRol and idPrivilegio = " + idPrivilegio_.ToString() + ")";
            MyDataA = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            MyDataA.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");

            MyDataA.Fill(MyDataT);

            if (MyDataT.Rows.Count > 0)
            {
                o = cRolPrivilegio.row2cRolPrivilegio(MyDataT.Rows[0]);
            }

            return o;
        }

        /// <summary>
        /// Returns every row matching the pair, or null rather than an empty array when there are
        /// none.
        /// </summary>
        public static cRolPrivilegio[] BuscarMuchos(string idRol_, long idPrivilegio_)
        {

            cRolPrivilegio[] o = null;
            int i = 0;

            SqlDataAdapter MyDataA;
            DataTable MyDataT = new DataTable("RolPrivilegio");

            //Fill with Data  
            string SQL = "SELECT * FROM RolPrivilegio WHERE (idRol = @idRol and idPrivilegio = " + idPrivilegio_.ToString() + ")";
            MyDataA = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            MyDataA.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");

            MyDataA.Fill(MyDataT);


            if (MyDataT.Rows.Count > 0)
            {
                o = new cRolPrivilegio[MyDataT.Rows.Count];

                foreach (DataRow r in MyDataT.Rows)
                {
                    o[i] = cRolPrivilegio.row2cRolPrivilegio(r);
                    i++;
                }
                return o;
            }
            else return null;
        }

        /// <summary>
        /// True when a row for the pair exists. The using declaration disposes the connection at
        /// method end even if the reader call throws.
        /// </summary>
        public static bool existe(string idRol_, long idPrivilegio_)
        {
            bool b = false;
            using SqlConnection sql_cnn = new SqlConnection(uConexion.cadena_conexion);
            string SQL = "SELECT * FROM RolPrivilegio WHERE (idRol = @idRol and idPrivilegio = " + idPrivilegio_.ToString() + ")";

            sql_cnn.Open();
            SqlCommand sql_cmd = new SqlCommand(SQL, sql_cnn);
            sql_cmd.Parameters.AddWithValue("@idRol", idRol_ ?? "");
            SqlDataReader dataReader = sql_cmd.ExecuteReader();

            b = dataReader.HasRows;
            sql_cnn.Close();

            return b;
        }

        /// <summary>
        /// Upsert of a link: Fill loads the row for the pair, a missing row goes to CrearDA, and an
        /// existing row is rewritten and sent through UpdateCommand. Because SET and WHERE use the
        /// same two parameters, the UPDATE writes back the values it matched on.
        /// </summary>
        public static uRetorno CrearModificarDA(ref cRolPrivilegio cRolPrivilegio_)
        {
            //Creamos el DataAdapter
            string SQL;
            uRetorno uRetorno_ = new uRetorno();


            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TablecRolPrivilegio");

            SQL = "SELECT top 1 * FROM RolPrivilegio WHERE (idRol = @idRol and idPrivilegio = " + cRolPrivilegio_.idPrivilegio.ToString() + ")";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRolPrivilegio_.idRol ?? "");

            // AddWithKey loads the table's key and constraints into dt together with the data.
            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;


            // Creamos la instrucción UPDATE

            SQL = "UPDATE RolPrivilegio SET  idRol = @idRol, idPrivilegio = @idPrivilegio WHERE (idRol = @idRol and idPrivilegio = @idPrivilegio)";
            da.UpdateCommand = new SqlCommand(SQL, cnn);

            da.UpdateCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            // BigInt with size 8 matches the long idPrivilegio. Both parameters take their values
            // from the row's columns when Update runs.
            da.UpdateCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");

            try
            {
                // Fill opens and closes the connection by itself; if it fails, the method returns
                // before any row is touched.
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
                //cRolPrivilegio no existe lo creamos
                return CrearDA(ref cRolPrivilegio_);
            }
            else
            {
                //cRolPrivilegio ya existe solo necesitamos actulizar.

                cRolPrivilegio2row(cRolPrivilegio_, dt.Rows[0]);

                try
                {
                    // The row was rewritten by cRolPrivilegio2row just above, so Update sends it
                    // through UpdateCommand, and AcceptChanges then clears the local change state.
                    da.Update(dt);
                    dt.AcceptChanges();


                    uRetorno_.Correcto = true;
                    uRetorno_.Mensaje = "Actualizado correctamente cRolPrivilegio";
                    return uRetorno_;
                }
                catch (Exception ex)
                {
                    uRetorno_.Correcto = false;
                    uRetorno_.Mensaje = "ERROR cRolPrivilegio level: " + ex.Message;
                    return uRetorno_;
                }
                finally
                {
                    // Closes the connection after both the success and the error path.
                    cnn.Close();
                }

            }
        }

        /// <summary>
        /// Same as CrearModificarDA except that a missing pair is reported as "ERROR: El Registro
        /// No Existe" instead of being created.
        /// </summary>
        public static uRetorno ModificarDA(ref cRolPrivilegio cRolPrivilegio_)
        {
            //Creamos el DataAdapter
            string SQL;
            uRetorno uRetorno_ = new uRetorno();


            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TablecRolPrivilegio");

            SQL = "SELECT top 1 * FROM RolPrivilegio WHERE (idRol = @idRol and idPrivilegio = " + cRolPrivilegio_.idPrivilegio.ToString() + ")";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRolPrivilegio_.idRol ?? "");

            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;


            // Creamos la instrucción UPDATE

            SQL = "UPDATE RolPrivilegio SET  idRol = @idRol, idPrivilegio = @idPrivilegio WHERE (idRol = @idRol and idPrivilegio = @idPrivilegio)";
            da.UpdateCommand = new SqlCommand(SQL, cnn);

            da.UpdateCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            da.UpdateCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");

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
                //cRolPrivilegio no existe no lo podemos actualizar
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR: El Registro No Existe ";
                return uRetorno_;
            }
            else
            {
                //cRolPrivilegio ya existe solo necesitamos actulizar.

                cRolPrivilegio2row(cRolPrivilegio_, dt.Rows[0]);

                try
                {
                    da.Update(dt);
                    dt.AcceptChanges();


                    uRetorno_.Correcto = true;
                    uRetorno_.Mensaje = "Actualizado correctamente cRolPrivilegio";
                    return uRetorno_;
                }
                catch (Exception ex)
                {
                    uRetorno_.Correcto = false;
                    uRetorno_.Mensaje = "ERROR cRolPrivilegio level: " + ex.Message;
                    return uRetorno_;
                }
                finally
                {
                    cnn.Close();
                }

            }
        }


        /// <summary>
        /// Inserts a new link without checking for an existing pair first; a rejection by the
        /// database comes back in Mensaje with Correcto false.
        /// </summary>
        public static uRetorno CrearDA(ref cRolPrivilegio cRolPrivilegio_)
        {
            //Creamos el DataAdapter
            string SQL;
            uRetorno uRetorno_ = new uRetorno();


            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TableRolPrivilegio");

            // top 0 fetches only the column layout and key, so dt starts empty but shaped like
            // RolPrivilegio.
            SQL = "SELECT top 0 * FROM RolPrivilegio WHERE (idRol = @idRol and idPrivilegio = " + cRolPrivilegio_.idPrivilegio.ToString() + ")";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRolPrivilegio_.idRol ?? "");

            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            // Creamos la instrucción INSERT Command

            SQL = "INSERT INTO RolPrivilegio(idRol, idPrivilegio) VALUES (@idRol, @idPrivilegio);";
            da.InsertCommand = new SqlCommand(SQL, cnn);

            da.InsertCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            da.InsertCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");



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


            // The new row takes its schema from dt, and adding it sets its state to Added, so
            // Update runs InsertCommand for exactly this row.
            DataRow r = dt.NewRow();
            cRolPrivilegio2row(cRolPrivilegio_, r);
            dt.Rows.Add(r);

            try
            {
                da.Update(dt);
                dt.AcceptChanges();

                uRetorno_.Correcto = true;
                uRetorno_.Mensaje = "Creado correctamente cRolPrivilegio";
                return uRetorno_;
            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR cRolPrivilegio level: " + ex.Message;
                return uRetorno_;
            }
            finally
            {
                cnn.Close();
            }
        }

        /// <summary>
        /// Deletes the link for the object's pair; a missing row returns an error before any DELETE
        /// is sent.
        /// </summary>
        public static uRetorno Borrar(ref cRolPrivilegio cRolPrivilegio_)
        {
            string SQL;
            uRetorno uRetorno_ = new uRetorno();

            SqlConnection cnn = new SqlConnection(uConexion.cadena_conexion);

            DataTable dt = new DataTable("TablecRolPrivilegio");

            SQL = "SELECT top 1 * FROM RolPrivilegio WHERE (idRol = @idRol and idPrivilegio = " + cRolPrivilegio_.idPrivilegio.ToString() + ")";

            SqlDataAdapter da = new SqlDataAdapter(SQL, cnn);
            da.SelectCommand.Parameters.AddWithValue("@idRol", cRolPrivilegio_.idRol ?? "");

            da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            // Both parameters are bound by column name and take their values from the row loaded
            // by Fill.
            SQL = "DELETE From " + "RolPrivilegio" + " WHERE (idRol = @idRol and idPrivilegio = @idPrivilegio)";
            da.DeleteCommand = new SqlCommand(SQL, cnn);

            da.DeleteCommand.Parameters.Add("@idRol", SqlDbType.Char, 20, "idRol");
            da.DeleteCommand.Parameters.Add("@idPrivilegio", SqlDbType.BigInt, 8, "idPrivilegio");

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

                // Delete only marks the row; the DELETE statement runs in da.Update below.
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
                da.Update(dt);
                dt.AcceptChanges();

                uRetorno_.Correcto = true;
                uRetorno_.Mensaje = "Registro " + "cRolPrivilegio" + " eliminado correctamente";
                return uRetorno_;

            }
            catch (Exception ex)
            {
                uRetorno_.Correcto = false;
                uRetorno_.Mensaje = "ERROR cRolPrivilegio level: " + ex.Message;
                return uRetorno_;
            }
            finally
            {
                cnn.Close();
            }

        }

        /// <summary>
        /// The highest numeric idRol of the table plus one, or "1" when there is none, padded to 20.
        /// </summary>
        public static string devolverNuevoIdcRolPrivilegio(string idRol_, long idPrivilegio_)
        {
            string s = "1";
            using (SqlConnection sql_cnn = new SqlConnection(uConexion.cadena_conexion))
            {
                // Neither argument is used in the query. It scans the whole table for numeric
                // idRol values, and since they are ordered as text, "9" sorts above "10".
                string SQL = "SELECT top 1 idRol FROM RolPrivilegio WHERE (ISNUMERIC(idRol) = 1) order by idRol desc ";

                sql_cnn.Open();
                SqlCommand sql_cmd = new SqlCommand(SQL, sql_cnn);
                SqlDataReader dataReader = sql_cmd.ExecuteReader();

                if (dataReader.HasRows)
                {
                    dataReader.Read();
                    // The top text is parsed as a long and incremented, so "41" becomes "42"
                    // before it is padded.
                    s = (Convert.ToInt64(dataReader["idRol"]) + 1).ToString();
                }
                else s = "1";
                sql_cnn.Close();

                return xComun.ceroPader(s, 20);
            }
        }

        /// <summary>
        /// idRol "7" with idPrivilegio 42 gives "7 - 42"; idRol must be set.
        /// </summary>
        public override string ToString()
        {
            return _idRol.ToString() + " - " + _idPrivilegio.ToString();
        }

        /// <summary>
        /// All links of one role, whatever the privilege; null when the role has none.
        /// CalcularPrivilegios calls this once or more per role.
        /// </summary>
        public static cRolPrivilegio[] BuscarMuchosPrivilegiosAXidRol(string idRol_)
        {

            cRolPrivilegio[] o = null;
            int i = 0;

            SqlDataAdapter MyDataA;
            DataTable MyDataT = new DataTable("RolPrivilegio");

            //Fill with Data  
            string SQL = "SELECT * FROM RolPrivilegio WHERE (idRol = @idRol)";
            MyDataA = new SqlDataAdapter(SQL, uConexion.cadena_conexion);
            MyDataA.SelectCommand.Parameters.AddWithValue("@idRol", idRol_ ?? "");

            MyDataA.Fill(MyDataT);


            if (MyDataT.Rows.Count > 0)
            {
                o = new cRolPrivilegio[MyDataT.Rows.Count];

                foreach (DataRow r in MyDataT.Rows)
                {
                    o[i] = cRolPrivilegio.row2cRolPrivilegio(r);
                    i++;
                }
                return o;
            }
            else return null;
        }


        /// <summary>
        /// Collects the privileges granted by the active roles in roles_. A null array returns
        /// null, and an empty array, or one with no active role that has links, also returns null
        /// because r is never assigned. Links are found by idRol only, and each result is tagged
        /// with the idCentro of the role it came through.
        /// </summary>
        public static cPrivilegioEXT[] CalcularPrivilegios(cRol[] roles_)
        {
            if (roles_ == null) return null;

            int totalPrivilegios = 0;
            cPrivilegioEXT[] r = null;

            //Este contador lo hago por que RolPrivilegios puede ser null en algun caso....
            foreach (cRol rol in roles_)
            {
                // First pass: it counts the links of every role, active or not, and queries twice
                // for each role that has links. The total is an upper bound, because inactive
                // roles and missing privileges are skipped later.
                if (BuscarMuchosPrivilegiosAXidRol(rol.idRol) != null) 
                    totalPrivilegios += BuscarMuchosPrivilegiosAXidRol(rol.idRol).Count();
            }

            // Example: role A active with 2 links and role B inactive with 3 gives 5 slots. Only 2
            // are filled, and the rest stay null until the Where below removes them.
            cPrivilegioEXT[] arrayPrivilegios = new cPrivilegioEXT[totalPrivilegios];

            int numeroPrivilegio = 0;
            cRolPrivilegio[] rolPrivilegio;

            //Calculo de privilegios...
            foreach (cRol rol in roles_)
            {
                //Si el rol esta activo calculamso...
                if (rol.rolActivo)
                {
                    // Re-reads the role's links for the second pass; a null result means the role
                    // has none.
                    rolPrivilegio = BuscarMuchosPrivilegiosAXidRol(rol.idRol);
                    // An active role with no links adds nothing; the remaining roles are still read.
                    if (rolPrivilegio == null) continue;

                    //Buscamos la lista de todos los privilegios si estan permitidos los provilegios...
                    foreach (cRolPrivilegio item in rolPrivilegio)
                    {
                        // Only links whose privilege cPrivilegio.existe reports are kept. Each one
                        // gets the full record from cPrivilegio.Buscar and the role's centre, so a
                        // privilege granted by two active roles appears twice.
                        if (cPrivilegio.existe(item._idPrivilegio))
                        {
                                arrayPrivilegios[numeroPrivilegio] = new cPrivilegioEXT(cPrivilegio.Buscar(item.idPrivilegio), rol.idCentro);
                                numeroPrivilegio++;
                        }
                    }
                    r = new cPrivilegioEXT[numeroPrivilegio];
                    // Where drops the unfilled null slots. r is rebuilt after every active role
                    // that has links, so its final value covers all of them.
                    r = arrayPrivilegios.Where(x => x != null).ToArray();
                }
            }
            return r;
        }

        


        /// <summary>
        /// Identity handed to uComun.mensaje_error when row2cRolPrivilegio logs a column it could
        /// not read.
        /// </summary>
        public static uClassSign sign = new uClassSign("cRolPrivilegio", Convert.ToDateTime("2013/04/18"));

    }
}
