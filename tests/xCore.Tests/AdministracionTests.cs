/*
 * Integration tests of uOperaciones_BDD and of the backup tab of ufConfig, run against the
 * SqlServer collection fixture ServidorSql. One test takes a database through creation, backup and
 * restore by file, two backups on one device restored by set number, detach, attach and drop,
 * counting rows after each restore. Another checks that failing calls return false, or an
 * unsuccessful uRetorno with the error text. A third plans a restore from the form and runs it
 * through uSistema.tareasInicio.
 */
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using xCore.Clase;
using xCore.Formulario;

namespace xCore.Tests
{
    [Collection("SqlServer")]
    public class AdministracionTests
    {
        private readonly ServidorSql sql;

        public AdministracionTests(ServidorSql sql_)
        {
            sql = sql_;
            // uSistema.coreConfig is static, so each test instance sets it again: the miniERP
            // database on the fixture's server, with the fixture's data folder as system path.
            uSistema.coreConfig = new uCoreConfig { Servidor = sql.Servidor, BaseDATOS = "miniERP", Login = "sa", Pass = "sa", RutaSistema = sql.Datos };
        }

        /// <summary>Rows of a table; the pooled connection is released, as a restore needs the database to itself.</summary>
        private long Filas(string bdd, string tabla)
        {
            long n;
            using (SqlConnection cn = new SqlConnection(sql.Cadena(bdd)))
            {
                cn.Open();
                // count(*) comes back boxed as int, so it is unboxed as int and then widened;
                // unboxing straight to long would throw.
                n = (int)new SqlCommand("SELECT count(*) FROM " + tabla, cn).ExecuteScalar();
            }
            SqlConnection.ClearAllPools();
            return n;
        }

        private void Ejecutar(string bdd, string sentencia)
        {
            sql.Ejecutar(bdd, sentencia);
            SqlConnection.ClearAllPools();
        }

        [Fact]
        public void DatabasesAreCreatedBackedUpRestoredDetachedAttachedAndDropped()
        {
            using (Carpeta c = new Carpeta())
            {
                uOperaciones_BDD op = new uOperaciones_BDD();
                string s = sql.Servidor;
                Assert.False(op.verificar_si_BDD_Existe_cnn("prueba", s, "sa", "sa"));
                Assert.True(op.crear_BDD_cnn("prueba", s, "sa", "sa"));
                Assert.True(op.verificar_si_BDD_Existe_cnn("Prueba", s, "sa", "sa"));
                Ejecutar("prueba", "CREATE TABLE T (id int); INSERT INTO T VALUES (1)");

                Assert.True(op.command_backup_BDD_to_FILE_cnn("prueba", c["prueba.bak"], s, "sa", "sa"));
                // Row 2 is added after the backup, so a count of 1 after the restore shows that
                // the backup's data replaced it.
                Ejecutar("prueba", "INSERT INTO T VALUES (2)");
                Assert.True(op.restaurar_BDD_de_Backup_cnn("prueba", c["prueba.bak"], s, "sa", "sa"));
                Assert.Equal(1, Filas("prueba", "T"));

                string maestra = sql.Cadena("master");
                Assert.True(op.backup_BDD_to_FILE("prueba", c["smo.bak"], "dispPrueba", maestra, true).Correcto);
                Ejecutar("prueba", "INSERT INTO T VALUES (3); INSERT INTO T VALUES (4)");
                // Set 1 holds row 1 only; rows 3 and 4 are added before this second call, so set 2
                // holds 3 rows. The two restores below pick each set by number from the same file.
                Assert.True(op.backup_BDD_to_FILE("prueba", c["smo.bak"], "dispPrueba", maestra, false).Correcto);
                uRetorno rt = op.restore_File_Backup_to_BDD("prueba", c["smo.bak"], "dispPrueba", maestra, 1);
                Assert.True(rt.Correcto, rt.Mensaje);
                Assert.Equal(1, Filas("prueba", "T"));
                Assert.True(op.restore_File_Backup_to_BDD("prueba", c["smo.bak"], "dispPrueba", maestra, 2).Correcto);
                Assert.Equal(3, Filas("prueba", "T"));

                // killSQLConections and attach_BDD_cnn take no server arguments, so the static
                // uConexion.cadena_conexion is pointed at master first and set back to miniERP
                // after the drop.
                uConexion.cadena_conexion = maestra;
                op.killSQLConections("prueba", "sa");
                Assert.True(op.detach_BDD_cnn("prueba", s, "sa", "sa"));
                Assert.False(op.verificar_si_BDD_Existe_cnn("prueba", s, "sa", "sa"));
                // The detached prueba.mdf is taken from the fixture's data folder; 3 rows show it
                // is the database as last restored.
                Assert.True(op.attach_BDD_cnn("prueba", Path.Combine(sql.Datos, "prueba.mdf")));
                Assert.Equal(3, Filas("prueba", "T"));
                Assert.True(op.eliminar_BDD_cnn("prueba", s, "sa", "sa"));
                Assert.False(op.verificar_si_BDD_Existe_cnn("prueba", s, "sa", "sa"));
                uConexion.cadena_conexion = sql.Cadena("miniERP");
            }
        }

        [Fact]
        public void FailuresShowTheirMessageAndReturnFalse()
        {
            uOperaciones_BDD op = new uOperaciones_BDD();
            string s = sql.Servidor, maestra = sql.Cadena("master");
            // One OK answer for each of the four failing calls below; their texts are checked in
            // the order the calls are made.
            using (Dialogos d = new Dialogos(DialogResult.OK, DialogResult.OK, DialogResult.OK, DialogResult.OK))
            {
                Assert.False(op.crear_BDD_cnn("miniERP", s, "sa", "sa"));
                Assert.False(op.eliminar_BDD_cnn("noexiste", s, "sa", "sa"));
                Assert.False(op.detach_BDD_cnn("noexiste", s, "sa", "sa"));
                uConexion.cadena_conexion = maestra;
                Assert.False(op.attach_BDD_cnn("otra", "/no/existe.mdf"));
                uConexion.cadena_conexion = sql.Cadena("miniERP");
                Assert.Equal(4, d.Textos.Count);
                Assert.StartsWith("Database 'miniERP' already exists.", d.Textos[0]);
                // The text expected for dropping a missing database is the server's permission
                // error, not a "does not exist" message.
                Assert.StartsWith("User does not have permission to alter database 'noexiste'", d.Textos[1]);
                Assert.StartsWith("The database 'noexiste' does not exist.", d.Textos[2]);
                Assert.Contains("/no/existe.mdf", d.Textos[3]);
            }
            Assert.False(op.verificar_si_BDD_Existe_cnn("otra", s, "sa", "sa"));

            // The device-based methods report failure in the returned uRetorno. A device name that
            // does not exist gives a fixed message, and a restore from a missing file gives the
            // server's error.
            uRetorno rt = op.backup_BDD_to_FILE("miniERP", "/tmp/x.bak", "sinDispositivo", maestra, false);
            Assert.False(rt.Correcto);
            Assert.Equal("Error el Dispositivo de Backup no existe", rt.Mensaje);
            rt = op.restore_File_Backup_to_BDD("miniERP", "/no/existe.bak", "dispFalla", maestra, 1);
            Assert.False(rt.Correcto);
            Assert.Contains("Cannot open backup device", rt.Mensaje);
        }

        [Fact]
        public void TheBackupTabGeneratesAndPlansARestoreThatRunsAtTheNextStart()
        {
            using (Carpeta c = new Carpeta())
            {
                // The backup is taken while CopiaProgramada holds one row; the second row, added
                // after the backup, must be gone once the planned restore has run.
                Ejecutar("miniERP", "CREATE TABLE CopiaProgramada (id int); INSERT INTO CopiaProgramada VALUES (1)");
                using (Dialogos d = new Dialogos(DialogResult.OK))
                {
                    ufConfig f = new ufConfig(new uParametroForm(0, "Config"), uSistema.coreConfig);
                    f.Show();
                    Dialogos.Escribir(f, "txt_RutaPrincipalGenerar", c["miniERP.bak"]);
                    Dialogos.Pulsar(f, "btn_GenerarBackup");
                    Assert.Equal(new[] { "El Backup se genero exitosamente" }, d.Textos);
                    Assert.True(File.Exists(c["miniERP.bak"]));
                    Assert.True(f.IsDisposed);
                }
                Ejecutar("miniERP", "INSERT INTO CopiaProgramada VALUES (2)");

                using (Dialogos d = new Dialogos(DialogResult.Yes, DialogResult.Yes, DialogResult.OK))
                {
                    ufConfig f = new ufConfig(new uParametroForm(0, "Config"), uSistema.coreConfig);
                    f.Show();
                    Dialogos.Escribir(f, "txt_RutaPrincipalRestaurar", c["miniERP.bak"]);
                    // The restore button gets Yes, Yes and OK for its three dialogs and writes the
                    // planned restore to TareasINICIO.xml in the folder.
                    Dialogos.Pulsar(f, "btn_RestaurarBackup");
                    Assert.Equal(3, d.Textos.Count);
                }
                XmlDocument plan = new XmlDocument();
                plan.Load(c["TareasINICIO.xml"]);
                XmlElement restore = (XmlElement)plan.SelectSingleNode("Planificacion/RestoreBackup");
                Assert.Equal(new[] { "miniERP", c["miniERP.bak"], "MiniERPBackupDEVICE_Re7" },
                    new[] { restore.GetAttribute("bdd"), restore.GetAttribute("rutaFichero"), restore.GetAttribute("backupDeviceName") });

                using (Dialogos d = new Dialogos(DialogResult.OK, DialogResult.OK, DialogResult.OK))
                {
                    // tareasInicio runs the planned restore and then deletes the plan file; the
                    // table is back to its one row.
                    uRetorno rt = uSistema.tareasInicio(null, c.Ruta);
                    Assert.True(rt.Correcto, rt.Mensaje);
                    Assert.Equal("Restaurado Correctamente: miniERP", d.Textos.Last());
                }
                Assert.False(File.Exists(c["TareasINICIO.xml"]));
                Assert.Equal(1, Filas("miniERP", "CopiaProgramada"));

                // A plan with a task element the code does not know makes the run fail, naming the
                // element, and the file is kept.
                File.WriteAllText(c["TareasINICIO.xml"], "<?xml version=\"1.0\" encoding=\"utf-8\"?><Planificacion><CopiarTodo /></Planificacion>");
                using (new Dialogos(DialogResult.OK))
                {
                    uRetorno rt = uSistema.tareasInicio(null, c.Ruta);
                    Assert.False(rt.Correcto);
                    Assert.Contains("no reconocido: 'CopiarTodo'", rt.Mensaje);
                }
                Assert.True(File.Exists(c["TareasINICIO.xml"]));
                // Cancelled, the planned tasks wait for the next start.
                using (new Dialogos(DialogResult.Cancel))
                    Assert.True(uSistema.tareasInicio(null, c.Ruta).Correcto);
                Assert.True(File.Exists(c["TareasINICIO.xml"]));
                // Dropping the table lets a later run create it again in the shared miniERP
                // database.
                Ejecutar("miniERP", "DROP TABLE CopiaProgramada");
            }
        }
    }
}
