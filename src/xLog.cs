namespace xCore
{
    /// <summary>
    /// Base de uLog: una leyenda con su estado.
    /// </summary>
    public class xLog
    {
        public enum enum_estado
        {
            Ok,
            Aviso,
            Error
        }

        private enum_estado estado;
        private string leyenda;

        public xLog(string leyenda_)
        {
            leyenda = leyenda_;
        }

        public xLog(enum_estado estado_, string leyenda_)
        {
            estado = estado_;
            leyenda = leyenda_;
        }
    }
}
