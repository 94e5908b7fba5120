/*
 * Holds one centro record as twenty fields, eighteen strings and two bools, which are set through
 * the properties or the constructors and read back as text through two read-only indexers. The
 * integer indexer maps positions 0 to 19 in the order the fields are declared, which is also the
 * order of the full constructor's arguments. The string indexer maps the exact property names.
 * Both indexers turn a null string into "" and a bool into "True" or "False". An unknown position
 * or name also gives "", so a caller cannot tell an unknown key from an empty field. A new field
 * has to be added to the constructor and to both indexers together.
 */
namespace xCore
{
    #region  tCentro
    //<CodeTable>
    public class uCentro
    {
        #region Public_properties
    	/// <summary>
    	/// Each property is a plain get/set over its field with no checks, so null, empty or text
    	/// of any length is stored as given.
    	/// </summary>
    	private string _idCentro;
		public string idCentro
		{
			get { return _idCentro; }
			set { _idCentro = value; }
		}

    	private string _Descripcion;
		public string Descripcion
		{
			get { return _Descripcion; }
			set { _Descripcion = value; }
		}

    	private string _Direccion1;
		public string Direccion1
		{
			get { return _Direccion1; }
			set { _Direccion1 = value; }
		}

    	private string _Direccion2;
		public string Direccion2
		{
			get { return _Direccion2; }
			set { _Direccion2 = value; }
		}

    	private string _IdPais;
		public string IdPais
		{
			get { return _IdPais; }
			set { _IdPais = value; }
		}

    	private string _Telefono;
		public string Telefono
		{
			get { return _Telefono; }
			set { _Telefono = value; }
		}

    	private string _PersonaContacto;
		public string PersonaContacto
		{
			get { return _PersonaContacto; }
			set { _PersonaContacto = value; }
		}

    	private string _Celular;
		public string Celular
		{
			get { return _Celular; }
			set { _Celular = value; }
		}

    	private string _CIF;
		public string CIF
		{
			get { return _CIF; }
			set { _CIF = value; }
		}

    	private string _RazonSocial;
		public string RazonSocial
		{
			get { return _RazonSocial; }
			set { _RazonSocial = value; }
		}

    	private string _NombreComercial;
		public string NombreComercial
		{
			get { return _NombreComercial; }
			set { _NombreComercial = value; }
		}

    	private string _CodigoPostal;
		public string CodigoPostal
		{
			get { return _CodigoPostal; }
			set { _CodigoPostal = value; }
		}

    	private string _Email;
		public string Email
		{
			get { return _Email; }
			set { _Email = value; }
		}

    	private string _TextoLateralFactura;
		public string TextoLateralFactura
		{
			get { return _TextoLateralFactura; }
			set { _TextoLateralFactura = value; }
		}

    	private string _idUsuarioCreo;
		public string idUsuarioCreo
		{
			get { return _idUsuarioCreo; }
			set { _idUsuarioCreo = value; }
		}

    	private string _idUsuarioModifico;
		public string idUsuarioModifico
		{
			get { return _idUsuarioModifico; }
			set { _idUsuarioModifico = value; }
		}

    	/// <summary>
    	/// Both bools start false under the parameterless and one-argument constructors. The
    	/// indexers give them as "True" or "False", never as "", since a bool cannot be null.
    	/// </summary>
    	private bool _centroEmiteFactura;
		public bool centroEmiteFactura
		{
			get { return _centroEmiteFactura; }
			set { _centroEmiteFactura = value; }
		}

    	private string _idMoneda;
		public string idMoneda
		{
			get { return _idMoneda; }
			set { _idMoneda = value; }
		}

    	private string _site;
		public string site
		{
			get { return _site; }
			set { _site = value; }
		}

    	private bool _marcaBorrado;
		public bool marcaBorrado
		{
			get { return _marcaBorrado; }
			set { _marcaBorrado = value; }
		}

        #endregion
        
        #region Indexers
                /// <summary>
        /// tCentro[i] retorna el campo i de los leidos en el datatable, para enteros
        /// </summary>
        public string this[int index]
        {
            // Positions are checked in order from 0. For example, this[11] returns CodigoPostal,
            // and this[16] returns centroEmiteFactura as "False" while it is unset.
            get
            {
            	if (index == 0)
				{
				    // A string field that is null gives an empty string.
				    return idCentro ?? "";
			 	}
				else if (index == 1)
				{
				    return Descripcion ?? "";
			 	}
				else if (index == 2)
				{
				    return Direccion1 ?? "";
			 	}
				else if (index == 3)
				{
				    return Direccion2 ?? "";
			 	}
				else if (index == 4)
				{
				    return IdPais ?? "";
			 	}
				else if (index == 5)
				{
				    return Telefono ?? "";
			 	}
				else if (index == 6)
				{
				    return PersonaContacto ?? "";
			 	}
				else if (index == 7)
				{
				    return Celular ?? "";
			 	}
				else if (index == 8)
				{
				    return CIF ?? "";
			 	}
				else if (index == 9)
				{
				    return RazonSocial ?? "";
			 	}
				else if (index == 10)
				{
				    return NombreComercial ?? "";
			 	}
				else if (index == 11)
				{
				    return CodigoPostal ?? "";
			 	}
				else if (index == 12)
				{
				    return Email ?? "";
			 	}
				else if (index == 13)
				{
				    return TextoLateralFactura ?? "";
			 	}
				else if (index == 14)
				{
				    return idUsuarioCreo ?? "";
			 	}
				else if (index == 15)
				{
				    return idUsuarioModifico ?? "";
			 	}
				else if (index == 16)
				{
				    // bool.ToString gives "True" or "False" with a capital first letter, whatever
				    // the current culture.
				    return centroEmiteFactura.ToString();
			 	}
				else if (index == 17)
				{
				    return idMoneda ?? "";
			 	}
				else if (index == 18)
				{
				    return site ?? "";
			 	}
				else if (index == 19)
				{
				    return marcaBorrado.ToString();
			 	}
                // Reached for any index below 0 or above 19, such as -1 or 20; no exception is
                // thrown.
                return "";
            }
        }

        /// <summary>
        /// tCentro[string] retorna el campo i de los leidos en el datatable, para cadenas
        /// </summary>
        public string this[string index]
        {
            // The == comparison is ordinal and case-sensitive, so this["Email"] matches but
            // this["email"] or " Email" falls through to "". A null index matches nothing and also
            // returns "".
            get
            {
            	if (index == "idCentro")
				{
				    return idCentro ?? "";
			 	}
				else if (index == "Descripcion")
				{
				    return Descripcion ?? "";
			 	}
				else if (index == "Direccion1")
				{
				    return Direccion1 ?? "";
			 	}
				else if (index == "Direccion2")
				{
				    return Direccion2 ?? "";
			 	}
				else if (index == "IdPais")
				{
				    return IdPais ?? "";
			 	}
				else if (index == "Telefono")
				{
				    return Telefono ?? "";
			 	}
				else if (index == "PersonaContacto")
				{
				    return PersonaContacto ?? "";
			 	}
				else if (index == "Celular")
				{
				    return Celular ?? "";
			 	}
				else if (index == "CIF")
				{
				    return CIF ?? "";
			 	}
				else if (index == "RazonSocial")
				{
				    return RazonSocial ?? "";
			 	}
				else if (index == "NombreComercial")
				{
				    return NombreComercial ?? "";
			 	}
				else if (index == "CodigoPostal")
				{
				    return CodigoPostal ?? "";
			 	}
				else if (index == "Email")
				{
				    return Email ?? "";
			 	}
				else if (index == "TextoLateralFactura")
				{
				    return TextoLateralFactura ?? "";
			 	}
				else if (index == "idUsuarioCreo")
				{
				    return idUsuarioCreo ?? "";
			 	}
				else if (index == "idUsuarioModifico")
				{
				    return idUsuarioModifico ?? "";
			 	}
				else if (index == "centroEmiteFactura")
				{
				    // Gives the same text as this[16]; the two indexers must map each field to the
				    // same value.
				    return centroEmiteFactura.ToString();
			 	}
				else if (index == "idMoneda")
				{
				    return idMoneda ?? "";
			 	}
				else if (index == "site")
				{
				    return site ?? "";
			 	}
				else if (index == "marcaBorrado")
				{
				    return marcaBorrado.ToString();
			 	}
                return "";
            }
        }
       
   #endregion
        #region Public constructors

        /// <summary>
        /// Leaves every string null and both bools false; the indexers still return "" or "False"
        /// for them.
        /// </summary>
        public uCentro()
        { }

        /// <summary>
        /// Only the id is set; every other string field stays null, which both indexers give as
        /// "" until it is filled in.
        /// </summary>
        public uCentro(string idCentro_)
        {
            //Este constructor es preparado para cargar desde el uMR exclusivamente.
            _idCentro = idCentro_;
        }
        
       /// <summary>
       /// The arguments follow the integer indexer's order, so the nth argument is what this[n-1]
       /// returns. For example, the seventeenth argument, centroEmiteFactura_, is this[16]. Values
       /// are stored as passed, nulls included.
       /// </summary>
       public uCentro(string idCentro_,string Descripcion_,string Direccion1_,string Direccion2_,string IdPais_,string Telefono_,string PersonaContacto_,string Celular_,string CIF_,string RazonSocial_,string NombreComercial_,string CodigoPostal_,string Email_,string TextoLateralFactura_,string idUsuarioCreo_,string idUsuarioModifico_,bool centroEmiteFactura_,string idMoneda_,string site_,bool marcaBorrado_)
        {
            //Este constructor se emplea si requerimos de crear un nuevo tCentro.
           _idCentro = idCentro_;
           _Descripcion = Descripcion_;
           _Direccion1 = Direccion1_;
           _Direccion2 = Direccion2_;
           _IdPais = IdPais_;
           _Telefono = Telefono_;
           _PersonaContacto = PersonaContacto_;
           _Celular = Celular_;
           _CIF = CIF_;
           _RazonSocial = RazonSocial_;
           _NombreComercial = NombreComercial_;
           _CodigoPostal = CodigoPostal_;
           _Email = Email_;
           _TextoLateralFactura = TextoLateralFactura_;
           _idUsuarioCreo = idUsuarioCreo_;
           _idUsuarioModifico = idUsuarioModifico_;
           _centroEmiteFactura = centroEmiteFactura_;
           _idMoneda = idMoneda_;
           _site = site_;
           _marcaBorrado = marcaBorrado_;
        }
        #endregion
    }
    #endregion
    //</CodeTable>
}
