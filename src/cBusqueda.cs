using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Data.SqlClient;
using xCore;


//  Establecida necesidad de gestionar Ordenes de despliegue: 26/-8/2010

namespace xCore
{
    /// <summary>
    /// Necesita para poder ser utilizada le siguiente plantilla de datagrid:
    /// <BSG:DataGrid.Columns>
    ///     <BSG:GridTemplateColumn Header="" Width="20">
    ///        <BSG:GridTemplateColumn.CellTemplate>
    ///        <DataTemplate>
    ///             <Image Source="/ERP.LANNOBEX;component/Images/bullet_green.png" Height="16"/>              
    ///         </DataTemplate>
    ///        </BSG:GridTemplateColumn.CellTemplate>
    //      </BSG:DataGrid.Columns>
    /// 
    /// Con estas Columnas (Anchuras dependiendo del mensaje Headers="130", por ejemplo)
    /// <BSG:GridTextColumn Header="Codigo" />
    /// <BSG:GridTextColumn Header="#" Width="33">
    ///       <BSG:GridTextColumn.DataConverter>
    ///          <local:ConversorDataGridOrden />
    ///       </BSG:GridTextColumn.DataConverter>    
    ///  </BSG:GridTextColumn>                              
    ///  <BSG:GridTextColumn Header="Descripcion" />
    ///  <BSG:GridTextColumn Header="Correo Electronico" />
    ///  <BSG:GridTextColumn Headers="Telefono" />
    /// Añadir una referencia y escribir en el header de la pagina principal:
    /// xmlns:local="clr-namespace:[nombre del proyecto].Busquedas_PagerPanel"
    /// </summary>
    public abstract class cBusqueda<TTorigen>
    {
        /// <summary>
        /// The query text comes from getQuery, not from this field, except for derived types that
        /// getQuery does not list by name.
        /// </summary>
        string _sqlQuery;
        string _cadenaConexion;
        DataGrid _dataGridBusqueda;

        /// <summary>
        /// False by default, so both built-in queries add "al.activo=1" and return only active
        /// students until IncludeInactives is set.
        /// </summary>
        bool _includeInactives = false;
        /// <summary>
        /// makeSearch only appends to this list. A caller wanting fresh results replaces or clears
        /// it through ListaOrigen before searching again.
        /// </summary>
        List<TTorigen> listaOrigen = new List<TTorigen>();


        #region metodosAbstractos

        /// <summary>
        /// Establece las preferencias de despliegue del dataGrid, importante la plantilla declarada en el XAML.
        /// *No importa la dimension del ase Datagriod
        /// GridColumn.Width = (ColumnClientWidth - (posFactor*(ColumnClientWidth/10)))
        ///  ColumnClientWidth = GridColumn.Width + 48
        ///  dataGrid_ = factor de ensanchamiento elegido
        /// </summary>
        /// <param name="dataGrid_">Supongo que habra que pasarlo como referencia si queda algo extraño</param>
        /// <param name="factor">numero para variar el ancho de las filas(no supera el 10)</param>
        public abstract void dataGridAdjust(ref DataGrid dataGrid_, int factor);

        public abstract uRetorno addGridRow(SqlDataReader reader);

        /// <summary>
        /// Sobrecargamos Metodo para añadir los items concretos.
        /// </summary>
        public abstract uRetorno addItemToListaOrigen(ref SqlDataReader reader);


        #endregion


        #region propiedades

        /// <summary>
        /// Picks the SQL by the runtime type name. Renaming or moving either listed class makes it
        /// fall back to SqlQuery. Every query used here must return a column named "criterio",
        /// because makeSearch filters on it.
        /// </summary>
        public string getQuery
        {
            get
            {
                string selectQ = "";
                // This is the full type name unless a derived class overrides ToString, and an
                // override changes which query is chosen.
                switch (this.ToString())
                {
                    case "ERP.LANNOBEX.Clase.cuAlumnoAsistencia_BusquedaBasica":

                        // criterio joins the access date in style 121, the dni, the surname, the
                        // name and the persona id, so any of them can be typed. A null date
                        // becomes ' noValidDate '. Rows are limited to the current Mandt and to
                        // accesses from last year onward: in 2024, year >= 2023.
                        selectQ = "select acc.idPersona ,ltrim(rtrim(isnull(dep.dni,''))) as dniDependiente   , acc.fechaHora    , ltrim(rtrim( ltrim(rtrim(isnull(dep.dni,'')))+ ' '+ ltrim(rtrim(isnull(dep.apellido, ''))) +' '+ ltrim(rtrim(isnull(dep.nombre,''))) )) as datosDependiente    , (isnull(Convert(varchar,  acc.fechaHora  ,121), ' noValidDate ')+ ' ' +   ltrim(rtrim(isnull(dep.dni,''))) + ' ' +    	ltrim(rtrim( ltrim(rtrim(isnull(dep.apellido,''))) +' '+ ltrim(rtrim(isnull(dep.nombre,''))) )) + ' '+ cast(dep.id as varchar)   ) as criterio      from persona dep, Alumno al, AlumnoAccesos acc where dep.id = acc.idPersona and dep.id=al.idPersona and dep.mandt=acc.mandt and dep.mandt=" + uSistema.coreConfig.Mandt.ToString() + " and year(acc.fechaHora)>=" + (DateTime.Now.Year - 1).ToString();
                        // Appended after the last WHERE condition, so it must begin with " and".
                        if (!_includeInactives) selectQ += " and al.activo=1";
                        break;

                    case "ERP.LANNOBEX.Clase.cuAlumno_BusquedaBasica":
                        // criterio holds the id, dni, name, surname, address, fechaAlta in style
                        // 121, and 'activo' or 'inact'. Typing INACT therefore finds inactive
                        // students when they are included. A null fechaAlta shows as ' noValidDate
                        // ' in criterio but as the current date in the fechaAlta column.
                        selectQ = "select (cast(id as nvarchar) + ' '+ltrim(rtrim(ISNULL(dni,'')))+' '+ltrim(rtrim(ISNULL(nombre,''))) +' '+ltrim(rtrim(ISNULL(apellido,'')))+' '+ltrim(rtrim(ISNULL(direccion,''))) + ' '  + isnull(Convert(varchar, al.fechaAlta  ,121), ' noValidDate ') + ' ' +  CASE WHEN activo=1 THEN 'activo' ELSE 'inact' END ) as criterio , id, dni, nombre, apellido, direccion, isnull(al.fechaAlta, getDate()) as fechaAlta, activo  from Persona pers, Alumno al Where pers.id = al.idPersona and al.mandt=pers.mandt and al.mandt=" + uSistema.coreConfig.Mandt.ToString();
                        if (!_includeInactives) selectQ += " and al.activo=1";
                        break;

                    default:
                        // Any other derived type runs SqlQuery as given. Without a "criterio"
                        // column, reader["criterio"] throws IndexOutOfRangeException, which comes
                        // back as a failed uRetorno.
                        return _sqlQuery;

                }
                return selectQ;

            }

        }


        public string SqlQuery { get { return _sqlQuery; } set { _sqlQuery = value; } }

        public string CadenaConexion { get { return _cadenaConexion; } set { _cadenaConexion = value; } }

        public System.Windows.Controls.DataGrid DataGridBusqueda { get { return _dataGridBusqueda; } set { _dataGridBusqueda = value; } }

        public List<TTorigen> ListaOrigen { get { return listaOrigen; } set { listaOrigen = value; } }
        public bool IncludeInactives { get { return _includeInactives; } set { _includeInactives = value; } }

        #endregion


        public cBusqueda() { }
        /// <summary>
        /// Unlike the three-argument constructor, this one does not call dataGridAdjust.
        /// </summary>
        public cBusqueda(ref DataGrid dataGridBusqueda_)
        {
            _dataGridBusqueda = dataGridBusqueda_;
            _cadenaConexion = uConexion.cadena_conexion;
        }


        public cBusqueda(string sqlQuery_, ref DataGrid dataGridBusqueda_) : this(sqlQuery_, ref dataGridBusqueda_, uConexion.cadena_conexion) { }

        /// <summary>
        /// dataGridAdjust runs here, before the body of any derived constructor, so an override can
        /// rely only on the grid passed in.
        /// </summary>
        public cBusqueda(string sqlQuery_, ref DataGrid dataGridBusqueda_, string cadenaConexion_)
        {
            _sqlQuery = sqlQuery_;
            _cadenaConexion = cadenaConexion_;
            _dataGridBusqueda = dataGridBusqueda_;
            dataGridAdjust(ref dataGridBusqueda_, 5);
        }

        /// <summary>  
        /// Metodo Principal, Realiza la busqueda y carga la lista operando sobre las referencias cargadas con el constructor,
        /// Retorna casi casi siempre cierto, pero si que aporta como mensaje el resultado de la busqueda
        /// </summary>  
        public virtual uRetorno makeSearch(string criterio)
        {
            // Stays true when no row matches; only an exception turns it false.
            uRetorno err = new uRetorno(true);

            // Both the typed text and criterio are upper-cased, so matching ignores case. A null
            // criterio throws here, outside the try, and is not turned into a uRetorno.
            string[] criterios = xComun.partirStringEnXpedazosPorEspacios(criterio.ToUpper().Trim());

            try
            {

                using SqlConnection dbcon = new SqlConnection(CadenaConexion);
                SqlCommand dbcmd = new SqlCommand(getQuery, dbcon);
                dbcon.Open();

                SqlDataReader reader = dbcmd.ExecuteReader();


                while (reader.Read())
                {
                    // When the split yields null or no words, no row is added at all.
                    if (criterios != null && criterios.Count() > 0)
                    {
                        // A row is kept if any one word appears inside criterio. Typing "ANA 2023"
                        // keeps every row containing ANA or 2023. The break adds a row only once
                        // even when several words match.
                        foreach (string crit in criterios)
                            if (reader["criterio"].ToString().ToUpper().Contains(crit))
                            {
                                // The override reads the current row. Calling Read inside it would
                                // skip the following row.
                                addItemToListaOrigen(ref reader);
                                break;
                            }
                    }
                }
                reader.Close();
                dbcon.Close();
            }
            catch (Exception e)
            {

                // Rows added before the exception stay in ListaOrigen.
                err.Correcto = false;
                err.Mensaje = e.Message;
            }

            return err;
        }


        /// <summary>
        /// Metodo para sobreescritura del DataGrid y el campo de busqueda
        /// </summary>
        public virtual string delegadoMetodoLeyenda()
        {
            // Derived searches override this to supply their own legend text.
            return "Informacion...";
        }



    }
}
