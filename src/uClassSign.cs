using System;
using System.Data.SqlClient;
using xCore;



namespace xCore
{
    /// <summary>
    /// RENOMBRADA CORENAME DE CORE: "CLASS_SIGN"
    /// RENAMED BY DE CORE: CLASS_SIGN
    /// </summary>
    public class uClassSign : xClassSign //necesario el obj inicializado para que no de error de Nul
    {
       
        /// <summary>
        /// Passes the name and release date straight to xClassSign and adds no state.
        /// </summary>
        public uClassSign(String name_, DateTime release_) : base(name_, release_) {}
    }
}
