/*
 * Sets up and exercises xCore from the command line. It loads coreConfig.xml from the given folder
 * into uSistema.coreConfig and creates the database, running Sql/Security.sql, when the check
 * reports it missing. It then initialises the core, saves one user, one role, two privileges and
 * their links, logs in and prints the roles, the privileges and the tieneDerechos answer. Exit
 * codes show where it stopped: 2 for too few arguments, 1 for a configuration, database or save
 * failure, 3 for a failed login, 0 otherwise.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using xCore;
using xCore.Clase;
using xCore.SecurityManage;

namespace xCore.Example
{
    /// <summary>
    /// Arranca xCore como lo hace un programa que lo carga: lee la configuracion, crea la base y sus
    /// tablas si faltan, inicializa el nucleo, da de alta un usuario con un rol y privilegios, inicia
    /// sesion y muestra los derechos.
    /// Uso: xCore.Example.exe carpeta usuario password clase metodo
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.WriteLine("Uso: xCore.Example.exe <carpeta con coreConfig.xml> <usuario> <password> <clase> <metodo>");
                return 2;
            }
            string carpeta = args[0];

            // LoadCoreConfig fills uSistema.coreConfig through the ref argument, so cfg is taken
            // from it only after Correcto has been checked.
            uRetorno rt = new uCoreConfig().LoadCoreConfig(Path.Combine(carpeta, "coreConfig.xml"), ref uSistema.coreConfig);
            if (!rt.Correcto) { Console.WriteLine("Configuracion: " + rt.Mensaje); return 1; }
            uSistema.masterPath = carpeta;
            uCoreConfig cfg = uSistema.coreConfig;

            uOperaciones_BDD op = new uOperaciones_BDD();
            if (!op.verificar_si_BDD_Existe_cnn(cfg.BaseDATOS, cfg.Servidor, cfg.Login, cfg.Pass))
            {
                if (!op.crear_BDD_cnn(cfg.BaseDATOS, cfg.Servidor, cfg.Login, cfg.Pass)) return 1;
                // The script is read from the Sql folder beside the executable, not from the
                // configuration folder, and is sent as a single command; it runs only when the
                // database was just created.
                string script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sql", "Security.sql"));
                using (SqlConnection cn = new SqlConnection(uConexion.definir_cadena_conexion_SQL(cfg.Servidor, cfg.BaseDATOS, cfg.Login, cfg.Pass)))
                {
                    cn.Open();
                    new SqlCommand(script, cn).ExecuteNonQuery();
                }
                Console.WriteLine("Base " + cfg.BaseDATOS + " creada con sus tablas");
            }

            // The server date is printed before Correcto is checked, so it is requested even when
            // initialisation failed.
            rt = uSistema.InicializarUCore(new uDatosConexion(cfg), carpeta);
            Console.WriteLine(rt.Mensaje + "; fecha del servidor: " + uSistema.FechaActual());
            if (!rt.Correcto) return 1;

            cUsuario usuario = new cUsuario("admin", "Administrador", true, "admin");
            cRol rol = new cRol("ADMIN", "001", true, "Administrador");
            // The privilege ids 1 and 2 must match the ids in the two cRolPrivilegio links, which
            // also refer to role ADMIN.
            cPrivilegio lectura = new cPrivilegio(1, "*", "cUsuario", "Buscar", false, 0, "Leer usuarios");
            cPrivilegio escritura = new cPrivilegio(2, "*", "cUsuario", "CrearModificarDA", true, 30, "Alta usuarios");
            cRolPrivilegio enlace1 = new cRolPrivilegio("ADMIN", 1), enlace2 = new cRolPrivilegio("ADMIN", 2);
            cUsuarioRol usuarioRol = new cUsuarioRol("admin", "ADMIN");
            // All seven saves run while the array is built, before any result is checked; the loop
            // then stops at the first failure, so later saves may already have been made.
            foreach (uRetorno alta in new[] { cUsuario.CrearModificarDA(ref usuario), cRol.CrearModificarDA(ref rol),
                cPrivilegio.CrearModificarDA(ref lectura), cPrivilegio.CrearModificarDA(ref escritura),
                cRolPrivilegio.CrearModificarDA(ref enlace1), cRolPrivilegio.CrearModificarDA(ref enlace2), cUsuarioRol.CrearModificarDA(ref usuarioRol) })
                if (!alta.Correcto) { Console.WriteLine(alta.Mensaje); return 1; }

            // User and password come from the command line, not from the user saved above; a null
            // Usuario is taken as a failed login.
            UserDataAndPrivileges udp = new cUserSecutiry().Login(args[1], args[2]);
            if (udp.Usuario == null)
            {
                Console.WriteLine("Inicio de sesion fallido para '" + args[1] + "'");
                return 3;
            }
            uSistema.userDataAndPrivileges = udp;
            Console.WriteLine("Usuario: " + udp.Usuario.idUsuario + " - " + udp.Usuario.nombreUsuario);
            foreach (cRol r in udp.Roles) Console.WriteLine("Rol: " + r.idRol + " centro " + r.idCentro + (r.rolActivo ? " activo" : " inactivo"));
            foreach (cPrivilegioEXT p in udp.Privilegios)
                Console.WriteLine("Privilegio " + p.idPrivilegio + ": " + p.modulo + "/" + p.clase + "/" + p.metodoAccion + " centro " + p.IdCentro);
            // The class and method come from the fourth and fifth arguments, e.g. cUsuario Buscar
            // asks about the class and method of privilege 1.
            uDerecho derecho = udp.tieneDerechos(args[3], args[4]);
            Console.WriteLine("tieneDerechos(" + args[3] + ", " + args[4] + "): " + derecho.Tiene + " - " + derecho.Mensaje);
            return 0;
        }
    }
}
