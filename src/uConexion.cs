namespace xCore
{
    /// <summary>
    /// Cadena de conexion de la aplicacion al servidor SQL.
    /// </summary>
    public class uConexion
    {
        public static string cadena_conexion;

        /// <summary>
        /// Cadena de conexion con usuario y contraseña de SQL Server.
        /// </summary>
        public static string definir_cadena_conexion_SQL(string servidor_, string baseDatos_, string login_, string pass_)
        {
            return "Data Source=" + servidor_ + ";Initial Catalog=" + baseDatos_ + ";User ID=" + login_ + ";Password=" + pass_ + ";";
        }
    }
}
