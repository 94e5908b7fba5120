namespace xCore
{
    /// <summary>
    /// Clase con las propiedades de conexión a la BDD del programa actual.
    /// Esta clase rellena con los valores asignados en uCoreConfig, que son los que se 
    /// configuran por costumbre para conectar con la BDD. Esta clase como su nombre indica
    /// contiene los datos necesarios para lanzar una conexión al servidor de BDD.
    /// </summary>
    public class uDatosConexion
    {
        //bdd
        private string _pass;
        private string _servidor;
        private string _login;
        private string _baseDATOS;

        public string Pass
        {
            get { return _pass; }
            set { _pass = value; }
        }
        public string Servidor
        {
            get { return _servidor; }
            set { _servidor = value; }
        }
        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        public string BaseDATOS
        {
            get { return _baseDATOS; }
            set { _baseDATOS = value; }
        }

        public uDatosConexion()
        {
        }
        /// <summary>
        /// Constructor que permite pasar los parametros de configuración del core
        /// guardados en el xml
        /// </summary>
        public uDatosConexion(string Servidor_, string BaseDATOS_, string Login_, string Pass_)
        {
            _servidor = Servidor_;
            _baseDATOS = BaseDATOS_;
            _login = Login_;
            _pass = Pass_;
        }
        /// <summary>
        /// A null config leaves all four fields null and throws no error.
        /// </summary>
        public uDatosConexion(uCoreConfig core_)
        {
            if (core_ != null)
            {
                _servidor = core_.Servidor;
                _baseDATOS = core_.BaseDATOS;
                _login = core_.Login;
                _pass = core_.Pass;
            }
        }
    }
}
