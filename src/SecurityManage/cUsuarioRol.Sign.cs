/*
 * Class signature passed to uComun.mensaje_error when a column fails to convert.
 */
using System;

namespace xCore.SecurityManage
{
    public partial class cUsuarioRol
    {
       
        public static xCore.uClassSign sign = new xCore.uClassSign("cUsuarioRol", Convert.ToDateTime("2013/04/18"));
    }// end class
}
