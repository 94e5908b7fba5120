/*
 * Writes a restore plan with cXml into a Carpeta path, reads it back, and queries attributes by
 * node path. A missing node or attribute yields null. A second test checks that reading a path
 * that does not exist fails with cXml's error prefix instead of throwing.
 */
using System.Xml;
using Xunit;
using xCore.Manage;

namespace xCore.Tests
{
    public class XmlTests
    {
        [Fact]
        public void ThePlanFileIsWrittenAndReadBack()
        {
            using (Carpeta c = new Carpeta())
            {
                cXml cxml = new cXml();
                uRetorno rt = cxml.XML_planificacion_backup("/copias/sc.bak", "DispositivoSC", "Data Source=x", c["plan.xml"]);
                Assert.True(rt.Correcto, rt.Mensaje);

                XmlDocument doc = new XmlDocument();
                rt = cxml.LeerFicheroXML(c["plan.xml"], ref doc);
                Assert.True(rt.Correcto, rt.Mensaje);
                // The bdd attribute is StoreControl although no such argument is passed, so the
                // writer sets this value itself.
                Assert.Equal("StoreControl", cXml.xmlNodeGetValue(ref doc, "Planificacion/RestoreBackup_SC", "bdd"));
                Assert.Equal("/copias/sc.bak", cXml.xmlNodeGetValue(ref doc, "Planificacion/RestoreBackup_SC", "rutaFichero"));
                Assert.Null(cXml.xmlNodeGetValue(ref doc, "Planificacion/Otro", "bdd"));
                Assert.Null(cXml.xmlNodeGetValue(ref doc, "Planificacion/RestoreBackup_SC", "otro"));

                XmlElement e = doc.CreateElement("RestoreBackup");
                // generateXMLbackupPlan fills the element it is given and returns that same
                // instance.
                Assert.Same(e, cxml.generateXMLbackupPlan(ref e, "miniERP", "/b.bak", "Dev", "cnn"));
                Assert.Equal("Dev", e.GetAttribute("backupDeviceName"));
            }
        }

        [Fact]
        public void AMissingFileFailsTheRead()
        {
            XmlDocument doc = new XmlDocument();
            // The read fails through Correcto and a message rather than an exception, and the
            // message begins with the prefix checked below.
            uRetorno rt = new cXml().LeerFicheroXML("/no/existe/plan.xml", ref doc);
            Assert.False(rt.Correcto);
            Assert.StartsWith("Error al Intentar leer el fichero XML", rt.Mensaje);
        }
    }
}
