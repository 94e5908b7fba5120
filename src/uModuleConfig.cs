/*
 * Base type whose concrete subclasses must implement saving to ruta_.
 */
namespace xCore
{
    public abstract class uModuleConfig
    {
        public abstract uRetorno saveConfig(string ruta_);
    }
}
