using System;
using xCore;

namespace xCore
{
    /// <summary>
    /// Clase necesaria para guardar un par de fechas: fecha inicial y fecha final.
    /// </summary>
    public class cParamFechas
    {

        DateTime fechaInicial;
        DateTime fechaFinal;

        public DateTime FechaInicial
        {
            get { return fechaInicial; }
            set {
                  fechaInicial = value; }
        }

        public DateTime FechaFinal
        {
            get { return fechaFinal; }
            set { fechaFinal = value; }
        }

        /// <summary>
        /// Both dates are stored as given, time part included. The constructor does not check that
        /// the initial date comes before the final one.
        /// </summary>
        public cParamFechas(DateTime fechaInicial_, DateTime fechaFinal_)
        {
            fechaInicial = fechaInicial_;
            fechaFinal = fechaFinal_;
        }


    }
}
