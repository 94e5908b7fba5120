/*
 * Checks loading of languageXX.xml dictionaries from the folder that Carpeta sets as masterPath,
 * and translating with them. uSistema.diccionarios is a static list, so tests first remove any
 * earlier copy of the language they load.
 */
using System.IO;
using System.Linq;
using Xunit;
using xCore.ucFuncionales;

namespace xCore.Tests
{
    public class DiccionarioTests
    {
        internal static void Escribir(Carpeta c, string idIdioma, string cuerpo)
        {
            File.WriteAllText(c["language" + idIdioma + ".xml"], "<?xml version=\"1.0\" encoding=\"utf-8\"?><Idioma>" + cuerpo + "</Idioma>");
        }

        [Fact]
        public void ALoadedDictionaryTranslatesAndAMissingPhraseSaysSo()
        {
            using (Carpeta c = new Carpeta())
            {
                uSistema.diccionarios.RemoveAll(d => d.IdIdioma == "T1");
                Escribir(c, "T1", "<Version Core_Version=\"1\" /><translations><frase idFrase=\"Pagado\" value=\"Paid\" /><frase idFrase=\"Pagado\" value=\"Settled\" /></translations>");
                uRetorno rt = uSistema.cargarDiccionario("T1");
                Assert.True(rt.Correcto, rt.Mensaje);
                // Loading adds exactly one dictionary for T1 to the shared list.
                Assert.Single(uSistema.diccionarios.Where(d => d.IdIdioma == "T1"));
                Assert.Equal("Paid", uDiccionario.Traducir("Pagado", "T1"));
                // A missing phrase, or a language that is not loaded, gives "Cant Translate:
                // phrase -> language" instead of an exception.
                Assert.Equal("Cant Translate: Otra -> T1", uDiccionario.Traducir("Otra", "T1"));
                Assert.Equal("Cant Translate: Pagado -> XX", uDiccionario.Traducir("Pagado", "XX"));
            }
        }

        [Fact]
        public void UnknownElementsOrAMissingFileFailTheLoad()
        {
            using (Carpeta c = new Carpeta())
            {
                // An unknown element inside translations and an unknown top-level element are both
                // reported in one message, so the load collects errors instead of stopping at the
                // first.
                Escribir(c, "T2", "<translations><palabra idFrase=\"a\" /></translations><Extra />");
                uRetornoCargado rt = uDiccionario.cargarDiccionario("T2");
                Assert.False(rt.Correcto);
                Assert.Contains("Elemento Desconocido: palabra", rt.Mensaje);
                Assert.Contains("parametro no reconocido: 'Extra'", rt.Mensaje);

                // No languageT3.xml was written, so the load fails and returns no object.
                rt = uDiccionario.cargarDiccionario("T3");
                Assert.False(rt.Correcto);
                Assert.Null(rt.Objeto);
            }
        }
    }
}
