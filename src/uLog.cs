/*
 * Extends xLog with a category tag. The first two constructors leave tipo at its default,
 * Informacion, the enum's first member.
 */
namespace xCore
{ 

    public class uLog:xLog
    {
        public delegate void DelegadoLOG(uLog log);
        private enum_tipo tipo;
        public enum enum_tipo
        {
            Informacion,
            Coherencia,
            Parafraser,
            Voz,
            Servidor,
            Plu,
            Material,
            MaterialProveedor,
            Inventario,
            PluDA,
            Proveedor,
            Familia,
            Dpto,
            Tienda,
            Picking,
            MusicCHANNEL,

            PosPrint

        }

        public uLog(string leyenda_)
            : base(leyenda_)
        {
        }

        public uLog(enum_estado estado_, string leyenda_)
            :base(estado_,leyenda_)
        {
        }

        public uLog(enum_estado estado_, string leyenda_,enum_tipo tipo_)
            : base(estado_, leyenda_)
        {
            // Only this constructor sets tipo.
            tipo = tipo_;
        }
    }
}
