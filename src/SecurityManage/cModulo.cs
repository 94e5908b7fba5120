/*
 * Holds a module's name, expiry date and activation flag as plain read-write properties; the
 * constructor sets only the name, so the date starts at DateTime.MinValue and the flag at false.
 */
using System;

namespace xCore.SecurityManage
{
    public class cModulo
    {

        private string nombre;
        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        private DateTime fechaCADUCIDAD;
        public DateTime FechaCADUCIDAD
        {
            get { return fechaCADUCIDAD; }
            set { fechaCADUCIDAD = value; }
        }


        private bool activado;
        public bool Activado
        {
            get { return activado; }
            set { activado = value; }
        }

        public cModulo(string nombre_)
        {
            nombre = nombre_;
        }
        
        public override string ToString()
        {
            // Texto que se muestra en el combo
            return nombre;
        }
        
    }
}
