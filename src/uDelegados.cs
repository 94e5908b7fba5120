/*
 * Groups three delegate signatures; the class itself holds no state.
 */
namespace xCore
{
    public class uDelegados
    {
        public uDelegados()
        { }

        public delegate void DELEG_proxy(object parametros);
        public delegate void Callback_añadeLog(uLog log);
        public delegate void emptydelegate();
    }
}
