/*
 * Extends cPrivilegio with a centro identifier and builds each instance as a copy of an existing
 * privilege plus that identifier.
 */
using System;

namespace xCore.SecurityManage
{
    public class cPrivilegioEXT : cPrivilegio
    {
        /// <summary>
        /// Declares its own sign, which hides cPrivilegio.sign when accessed through this class.
        /// </summary>
        public static uClassSign sign = new uClassSign("cPrivilegioEXT", Convert.ToDateTime("2013/04/18"));

        private string _idCentro;


        // Propiedades

        public string IdCentro
        {
            get { return _idCentro; }
            set { _idCentro = value; }
        }
        // Constructor de la clase

        public cPrivilegioEXT(cPrivilegio privilegio_, string idCentro_)
        {
            // Copies all seven base fields, so privilegio_ must not be null.
            this.idPrivilegio = privilegio_.idPrivilegio;
            this.modulo = privilegio_.modulo;
            this.clase = privilegio_.clase;
            this.metodoAccion = privilegio_.metodoAccion;
            this.diasValidez = privilegio_.diasValidez;
            this.descripcion = privilegio_.descripcion;
            this.privilegioCaduca = privilegio_.privilegioCaduca;
            this._idCentro = idCentro_;
        }
    }
}
