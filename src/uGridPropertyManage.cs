using System.Reflection;
using System.ComponentModel;

namespace xCore
{
    public class uGridPropertyManage
    {
        private object _objeto;

        public object Objeto
        {
            get { return _objeto; }
            set { _objeto = value; }
        }
        public uGridPropertyManage(object objeto_)
        {
            _objeto = objeto_;
        }



        /// <summary>
        /// Utilizado sobre un PropertyGrid y un objeto seleccionado este método activa y desactiva un atributo de propiedad
        /// para que en tiempo de ejecución no sea visualizado.
        /// Ejemplo de Uso: uGridPropertyManage.changeBrowsableAttribute(camera.Name,"ExposureTimes",false);
        /// El método es muy útil ya que cuando implementamos este tipo de configuraciones con un Property Grid siempre tenemos
        /// un conjunto de propiedades que son configurables, pero quizás en ocasiones necesitaremos que 
        /// no estén todas disponibles.
        /// </summary>
        public void changeBrowsableAttribute(string attributeName_,bool browsable_)
        {
            // The lookup uses TypeDescriptor's shared metadata for the type, so an unknown name
            // gives a null descriptor and throws below.
            PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(_objeto.GetType())[attributeName_];

            BrowsableAttribute browsableAttribute = (BrowsableAttribute)
                                                propertyDescriptor.Attributes[typeof(BrowsableAttribute)];

            if (browsableAttribute != null)
            {
                // This sets the private field of the BrowsableAttribute instance by reflection:
                // "browsable" in .NET Framework, "<Browsable>k__BackingField" in Mono. That
                // instance is shared by every object of the same type, so the change affects them
                // all, not only _objeto.
                FieldInfo isBrowsable = browsableAttribute.GetType().GetField("browsable",
                                   BindingFlags.NonPublic | BindingFlags.Instance)
                                   ?? browsableAttribute.GetType().GetField("<Browsable>k__BackingField",
                                   BindingFlags.NonPublic | BindingFlags.Instance);

                // A property without an explicit Browsable attribute may still return a default
                // instance here, and this write changes it.
                isBrowsable.SetValue(browsableAttribute, browsable_);

            }
        }
    }
}
