namespace xCore
{
    /// <summary>
    /// Base de uRetorno: si la operacion fue correcta y su mensaje.
    /// </summary>
    public class xRetorno
    {
        private bool correcto;
        private string mensaje;

        public bool Correcto
        {
            get { return correcto; }
            set { correcto = value; }
        }

        public string Mensaje
        {
            get { return mensaje; }
            set { mensaje = value; }
        }
    }
}
