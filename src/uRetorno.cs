namespace xCore
{
    public class uRetorno: xRetorno
    {
        public uRetorno()
        { 
        }
        public uRetorno(bool correcto_)
        {
            Correcto = correcto_;
        }
    }

    /// <summary>
    /// Objeto para retornos de carga que pueden contener un objeto complejo como valor a retornar
    /// </summary>
    public class uRetornoCargado : uRetorno
    {
        /// <summary>
        /// The value can be of any type, and callers must cast it to the expected type.
        /// </summary>
        private object objeto;

        public object Objeto
        {
            get { return objeto; }
            set { objeto = value; }
        }
        public uRetornoCargado()
        { }
        public uRetornoCargado(bool correcto_)
        {
            Correcto = correcto_;
        }
    }
}
