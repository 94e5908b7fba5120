namespace  xCore
{
    public class uParametroForm
    {
        public delegate void Delegado_CallBack_Form(uParametroForm param);
        public delegate void Delegado_Log(uLog log);

        private Delegado_CallBack_Form _deleg_callBack;
        private Delegado_Log _deleg_log;

        private object _modo;
        private string _descripcion;
        private bool _triggers;
        private bool _form_enabled; //determina si el formulario de datos debe estar activo o inactivo
        private bool _cancelo;

        /// <summary>
        /// The stated meanings are 1 for a generic search, 2 for a search by idObjeto and 3 for a
        /// search by idFamilia.
        /// </summary>
        private int _modo_busqueda; //Este campo se usa en el Form_Search, Si 1 Busqueda generica, 2 Busqueda por idObjeto, 3 Busqueda por idFamilia

        private object _objeto;  //Este campo es Objeto del salvapantallas

        public uParametroForm()
            : this(0, "Undefinided",false,false)
        { }
        public uParametroForm(int modo_, string descripcion)
            : this(modo_, descripcion, false, false)
        { }
        /// <summary>
        /// This overload leaves triggers and form_enabled false and sets no delegates.
        /// </summary>
        public uParametroForm(int modo_, string descripcion_, bool cancelo_)
        { _modo = modo_; _descripcion = descripcion_; _cancelo = cancelo_; }
        public uParametroForm(int modo_, string descripcion_, bool triggers_, bool form_enabled_)
        {
            _modo = modo_;
            _descripcion = descripcion_;
            _triggers = triggers_;
            _form_enabled = form_enabled_;
        }
        /// <summary>
        /// Constructor que permite la posibilidad de trabajar con un object como modo.
        /// De esta forma podemos pasar un struct u objeto a un xFormBASE, esto no es necesario con los
        /// xForm, pero si puede serlo con los ctrl_coreForm, ya que en este caso los modos y acciones
        /// que puede realizar el usuario puede ser muy extensa, y al contruir este tipo de ctrl_form
        /// lo que queremos también también es crear tipos también de acciones o modos, nos permite esto.
        /// NOTA: ten en cuenta claro esta que si queremos poder pasar metodos que nos permitan obtener y confirmar datos
        /// para estos enumeradores, debemos asegurarnos de que es capaz de castear a INT.
        /// </summary>
        public uParametroForm(object modoObjeto_, string descripcion_, bool triggers_, bool form_enabled_)
        {
            // The unboxing cast needs a boxed int exactly: a boxed enum or long throws
            // InvalidCastException, and null throws as well.
            _modo = (int)modoObjeto_;
            _descripcion = descripcion_;
            _triggers = triggers_;
            _form_enabled = form_enabled_;
        }

        /// <summary>
        /// The int mode is boxed into an object here, so the chained constructor stores it without
        /// any cast.
        /// </summary>
        public uParametroForm(int modo_, string descripcion_, bool triggers_, bool form_enabled_, Delegado_CallBack_Form deleg_param_ret_)
            : this(modo_, descripcion_, triggers_, form_enabled_, deleg_param_ret_, null)
        { }
        public uParametroForm(object modo_, string descripcion_, bool triggers_, bool form_enabled_, Delegado_CallBack_Form deleg_param_ret_, Delegado_Log deleg_log_)
            : this(modo_, descripcion_, triggers_, form_enabled_, deleg_param_ret_, deleg_log_, null)
        {}
        public uParametroForm(object modo_, string descripcion_, bool triggers_, bool form_enabled_, Delegado_CallBack_Form deleg_callBack_, Delegado_Log deleg_log_,  object objeto_)
        {
            // This overload stores the mode as given, with no int cast, so readers of modo must
            // cast it themselves.
            _modo = modo_;
            _descripcion = descripcion_;
            _triggers = triggers_;
            _form_enabled = form_enabled_;
            _deleg_callBack = deleg_callBack_;
            _deleg_log = deleg_log_;
            _objeto = objeto_;
        }

        public object Objeto
        {
            get { return _objeto; }
            set { _objeto = value; }
        }
        public int Modo_busqueda
        {
            get { return _modo_busqueda; }
            set { _modo_busqueda = value; }
        }
        public object modo
        {
            get { return _modo; }
            set { _modo = value; }
        }
        public string descripcion
        { 
            get { return _descripcion; }
            set { _descripcion = value; }
        }
        public bool triggers
        { 
            get { return _triggers; }
            set { _triggers = value; }
        }
        public bool formEnabled
        { 
            get { return _form_enabled; }
            set { _form_enabled = value; }
        }
        public bool Cancelo
        { 
            get { return _cancelo; }
            set { _cancelo = value; } }

        public Delegado_CallBack_Form Deleg_param_retorn
        {
            get { return _deleg_callBack; }
            set { _deleg_callBack = value; }
        }
        public Delegado_Log Deleg_log
        {
            get { return _deleg_log; }
            set { _deleg_log = value; }
        }
        
    }
}
