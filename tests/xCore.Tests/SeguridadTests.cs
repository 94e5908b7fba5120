/*
 * Tests the security layer against the database that the shared "SqlServer" collection fixture
 * provides. The constructor points the global connection string at miniERP before each test,
 * because xUnit builds a new instance per test and the startup test changes that string. The
 * helpers Alta and Privilegio seed users, roles, links and privileges through the CrearModificarDA
 * calls, and any failed uRetorno fails the test. The tests then cover sign-in, computing
 * privileges from roles, wildcard, centre and module matching, expiry counted from the server
 * date, and create, read, modify and delete round trips for each entity. Rows persist across tests
 * in the collection, so each test uses its own ids to avoid collisions.
 */
using System;
using System.Linq;
using Xunit;
using xCore.SecurityManage;

namespace xCore.Tests
{
    /// <summary>
    /// Every class in this collection shares one ServidorSql instance, and xUnit does not run tests
    /// of the same collection in parallel, so the global connection settings are not raced.
    /// </summary>
    [Collection("SqlServer")]
    public class SeguridadTests
    {
        private readonly ServidorSql sql;

        public SeguridadTests(ServidorSql sql_)
        {
            sql = sql_;
            // This resets the shared static connection string, since StartUpSetsTheConnection...
            // points it at master for part of its run.
            uConexion.cadena_conexion = sql.Cadena("miniERP");
        }

        /// <summary>
        /// Passes rt.Mensaje as the assertion message, so a failing data call shows the database's
        /// own error text.
        /// </summary>
        private static void Ok(uRetorno rt) => Assert.True(rt.Correcto, rt.Mensaje);

        private static void NoExiste(uRetorno rt)
        {
            Assert.False(rt.Correcto);
            // The (?i) prefix makes the match case-insensitive, so only the wording has to match
            // and not its capitalisation.
            Assert.Matches("(?i)El Registro No Existe", rt.Mensaje);
        }

        [Fact]
        public void StartUpSetsTheConnectionTheDecimalSeparatorAndTheServerDate()
        {
            using (Carpeta c = new Carpeta())
            {
                uSistema.coreConfig.RutaSistema = c.Ruta;
                // The connection string is cleared and the separator is set to "," so the
                // assertions below prove that InicializarUCore sets them, rather than finding
                // values left by earlier code.
                uConexion.cadena_conexion = null;
                uSistema.separadorDecimalBDD = ",";
                // With null connection data, the call falls back to the coreConfig that the
                // fixture filled in, so the expected string is the one for miniERP.
                uRetorno rt = uSistema.InicializarUCore(null, c.Ruta);
                Assert.True(rt.Correcto, rt.Mensaje);
                Assert.Equal(sql.Cadena("miniERP"), uConexion.cadena_conexion);
                Assert.Equal(".", uSistema.separadorDecimalBDD);
                // The one-minute window on each side tolerates the gap between the test clock and
                // the date the server returns.
                Assert.InRange(uSistema.FechaActual(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                // The caller's own connection data wins over coreConfig.
                Assert.True(uSistema.InicializarUCore(new uDatosConexion(sql.Servidor, "master", "sa", "sa"), c.Ruta).Correcto);
                Assert.Equal(sql.Cadena("master"), uConexion.cadena_conexion);
                // Restores miniERP for later tests, because the call above left the global string
                // on master.
                uConexion.cadena_conexion = sql.Cadena("miniERP");
            }
        }

        /// <summary>User u1 (active) and u2 (inactive), roles R1 (centre 001, active) and R2 (centre 002, inactive).</summary>
        private static void Alta(string u, bool activo, params (string rol, string centro, bool rolActivo, long[] privilegios)[] roles)
        {
            // Every seeded user gets the password "clave", which the sign-in test relies on.
            cUsuario usuario = new cUsuario(u, "Nombre " + u, activo, "clave");
            Ok(cUsuario.CrearModificarDA(ref usuario));
            foreach (var r in roles)
            {
                // Each tuple creates the role, then the user-role link, then one role-privilege
                // link per id, so the links point at rows that exist.
                cRol rol = new cRol(r.rol, r.centro, r.rolActivo, "rol");
                Ok(cRol.CrearModificarDA(ref rol));
                cUsuarioRol ur = new cUsuarioRol(u, r.rol);
                Ok(cUsuarioRol.CrearModificarDA(ref ur));
                foreach (long p in r.privilegios)
                {
                    cRolPrivilegio rp = new cRolPrivilegio(r.rol, p);
                    Ok(cRolPrivilegio.CrearModificarDA(ref rp));
                }
            }
        }

        private static void Privilegio(long id, string modulo, string clase, string metodo, bool caduca = false, int dias = 0)
        {
            cPrivilegio p = new cPrivilegio(id, modulo, clase, metodo, caduca, dias, "p" + id);
            Ok(cPrivilegio.CrearModificarDA(ref p));
        }

        [Fact]
        public void SignInGivesTheUserItsRolesAndThePrivilegesOfItsActiveRoles()
        {
            Privilegio(101, "Ventas", "cFactura", "Crear");
            Privilegio(102, "Ventas", "cFactura", "Borrar");
            // login1 holds the active role LR1 (centre 001, privilege 101) and the inactive role
            // LR2 (centre 002, privilege 102). Both roles are expected to be returned, but only
            // 101 is expected to count.
            Alta("login1", true, ("LR1", "001", true, new long[] { 101 }), ("LR2", "002", false, new long[] { 102 }));
            Alta("login2", false, ("LR3", "001", true, new long[] { 101 }));

            UserDataAndPrivileges udp = new cUserSecutiry().Login("login1", "clave");
            Assert.Equal("login1", udp.Usuario.idUsuario);
            // The roles are sorted before comparing, because this assertion does not fix their
            // order.
            Assert.Equal(new[] { "LR1", "LR2" }, udp.Roles.Select(r => r.idRol).OrderBy(x => x));
            cPrivilegioEXT p = Assert.Single(udp.Privilegios);
            Assert.Equal(101, p.idPrivilegio);
            // The privilege carries the centre of the role that granted it, which is 001 from LR1
            // and not anything stored on privilege 101.
            Assert.Equal("001", p.IdCentro);
            Assert.True(udp.tieneDerechos("cFactura", "Crear").Tiene);
            Assert.False(udp.tieneDerechos("cFactura", "Borrar").Tiene);

            // A wrong password, a password with a leading space (so no trimming), an inactive user
            // and an unknown user all yield a null Usuario.
            Assert.Null(new cUserSecutiry().Login("login1", "otra").Usuario);
            Assert.Null(new cUserSecutiry().Login("login1", " clave").Usuario);
            Assert.Null(new cUserSecutiry().Login("login2", "clave").Usuario);
            Assert.Null(new cUserSecutiry().Login("nadie", "clave").Usuario);

            // A first active role with no privileges and a link to a deleted role.
            Alta("login3", true, ("LR6", "001", true, new long[0]), ("LR7", "002", true, new long[] { 101, 102 }), ("LR8", "003", true, new long[0]));
            // LR8 is deleted while its user-role link remains, so sign-in has to skip a link to a
            // missing role.
            cRol fantasma = cRol.Buscar("LR8");
            Ok(cRol.Borrar(ref fantasma));

            udp = new cUserSecutiry().Login("login3", "clave");
            // This assertion is not sorted, so it also checks that the roles come back in the
            // order LR6, LR7.
            Assert.Equal(new[] { "LR6", "LR7" }, udp.Roles.Select(r => r.idRol));
            // Only LR7 contributes, so both 101 and 102 are paired with its centre 002. LR6, which
            // has no privileges and is listed first, adds nothing.
            Assert.Equal(new[] { "101 002", "102 002" }, udp.Privilegios.Select(x => x.idPrivilegio + " " + x.IdCentro).OrderBy(x => x));
            Assert.True(udp.tieneDerechos("cFactura", "Borrar").Tiene);
        }

        [Fact]
        public void PrivilegesSkipInactiveRolesAndLinksToMissingPrivileges()
        {
            Privilegio(201, "M", "c", "m");
            cRol activo = new cRol("CR1", "010", true, "a"), inactivo = new cRol("CR2", "020", false, "i");
            Ok(cRol.CrearModificarDA(ref activo));
            Ok(cRol.CrearModificarDA(ref inactivo));
            // Privilege 299 is never created, and CR2 is inactive. Of the three links, only CR1
            // with 201 should survive the calculation.
            foreach (var (rol, priv) in new[] { ("CR1", 201L), ("CR1", 299L), ("CR2", 201L) })
            {
                cRolPrivilegio rp = new cRolPrivilegio(rol, priv);
                Ok(cRolPrivilegio.CrearModificarDA(ref rp));
            }
            // The inactive role is passed first, to show that it is filtered out rather than being
            // taken by position.
            cPrivilegioEXT[] ps = cRolPrivilegio.CalcularPrivilegios(new[] { inactivo, activo });
            cPrivilegioEXT p = Assert.Single(ps);
            Assert.Equal(201, p.idPrivilegio);
            Assert.Equal("010", p.IdCentro);
            // Both CR1 links are still stored, including the one to 299, so the filtering happens
            // in CalcularPrivilegios and not when the links are saved.
            Assert.Equal(2, cRolPrivilegio.BuscarMuchosPrivilegiosAXidRol("CR1").Length);
            // A null role array gives null, not an empty array.
            Assert.Null(cRolPrivilegio.CalcularPrivilegios(null));
        }

        /// <summary>
        /// Builds an in-memory privilege with id 1 and no database row, so the rights tests depend
        /// only on module, class, method, centre and expiry.
        /// </summary>
        private static cPrivilegioEXT Ext(string modulo, string clase, string metodo, string centro, bool caduca = false, int dias = 0) =>
            new cPrivilegioEXT(new cPrivilegio(1, modulo, clase, metodo, caduca, dias, ""), centro);

        [Fact]
        public void RightsFollowTheWildcardsCentreAndModule()
        {
            UserDataAndPrivileges udp = new UserDataAndPrivileges();
            // With Privilegios unset, tieneDerechos returns this message instead of failing.
            Assert.Equal("No registra ningun privilegio", udp.tieneDerechos("c", "m").Mensaje);

            udp.Privilegios = new[] { Ext("Ventas", "*", "Ver", "001", false, 5), Ext("Compras", "cPedido", "Crear", "002") };
            // The two-argument overload ignores module and centre. The class wildcard "*" matches
            // cCualquiera, and DiasValidez 5 is returned even though the privilege does not
            // expire.
            uDerecho d = udp.tieneDerechos("cCualquiera", "Ver");
            Assert.True(d.Tiene);
            Assert.Equal(5, d.DiasValidez);
            Assert.Equal("No tiene privilegios en este metodo/accion", udp.tieneDerechos("cPedido", "Borrar").Mensaje);
            // tieneDerechosOR succeeds if any listed method is granted. Here "Crear" matches the
            // cPedido entry, while "Borrar" alone does not.
            Assert.True(udp.tieneDerechosOR("cPedido", "Borrar", "Crear").Tiene);
            Assert.False(udp.tieneDerechosOR("cPedido", "Borrar").Tiene);

            cModulo ventas = new cModulo("Ventas"), rrhh = new cModulo("RRHH");
            Assert.True(udp.tieneDerechos(ventas, "cFactura", "Ver", "001").Tiene);
            Assert.Equal("No tiene privilegios en este metodo/accion", udp.tieneDerechos(ventas, "cFactura", "Borrar", "001").Mensaje);
            // Module Compras and centre 002 match the second entry, but its class is cPedido, so
            // the message names the class that failed.
            Assert.Equal("No tiene privilegios en esta Clase: cFactura", udp.tieneDerechos(new cModulo("Compras"), "cFactura", "Crear", "002").Mensaje);
            // These messages show which criterion failed: the centre alone, the module alone, or
            // both. For example, RRHH with 009 matches neither the Ventas module nor the 001
            // centre.
            Assert.Equal("No tiene privilegios en este Centro", udp.tieneDerechos(ventas, "cFactura", "Ver", "009").Mensaje);
            Assert.Equal("No tiene privilegios en este Modulo", udp.tieneDerechos(rrhh, "cFactura", "Ver", "001").Mensaje);
            Assert.Equal("No tiene privilegios en este Modulo ni Centro", udp.tieneDerechos(rrhh, "cFactura", "Ver", "009").Mensaje);

            // A privilege that is "*" in all four fields grants any module, class, method and
            // centre.
            udp.Privilegios = new[] { Ext("*", "*", "*", "*") };
            Assert.True(udp.tieneDerechos(rrhh, "x", "y", "123").Tiene);
            Assert.True(udp.tieneDerechos("x", "y").Tiene);
        }

        [Fact]
        public void ExpiringPrivilegesCountFromTheServerDate()
        {
            UserDataAndPrivileges udp = new UserDataAndPrivileges();
            udp.Privilegios = new[] { Ext("Ventas", "cFactura", "Anular", "001", true, 10) };
            cModulo ventas = new cModulo("Ventas");
            // The reference date is the server date from FechaActual, so the 9- and 11-day offsets
            // are measured against the same clock the check uses.
            DateTime hoy = uSistema.FechaActual();
            // The privilege expires and is valid for 10 days. Day 9 falls inside that window and
            // day 11 falls outside it, which gives the "o han caducado" message.
            uDerecho d = udp.tieneDerechosDiasValidez(ventas, "cFactura", "Anular", "001", hoy.AddDays(9));
            Assert.True(d.Tiene);
            Assert.Equal(10, d.DiasValidez);
            d = udp.tieneDerechosDiasValidez(ventas, "cFactura", "Anular", "001", hoy.AddDays(11));
            Assert.False(d.Tiene);
            Assert.Equal("No tiene privilegios en este metodo/accion o han caducado", d.Mensaje);

            // The same privilege without expiry passes on the given date.
            udp.Privilegios = new[] { Ext("Ventas", "cFactura", "Anular", "001") };
            Assert.True(udp.tieneDerechosDiasValidez(ventas, "cFactura", "Anular", "001", hoy).Tiene);
            // Unlike tieneDerechos, this overload's class message does not append the class name.
            Assert.Equal("No tiene privilegios en esta Clase", udp.tieneDerechosDiasValidez(ventas, "cOtra", "Anular", "001", hoy).Mensaje);
        }

        [Fact]
        public void UsersAreCreatedReadChangedAndDeleted()
        {
            cUsuario u = new cUsuario("00000000000000000005", "Ana", true, "pw");
            Ok(cUsuario.CrearDA(ref u));
            Assert.True(cUsuario.existe("00000000000000000005"));
            // Both calls return 00000000000000000006, one past the stored 00000000000000000005, so
            // the argument does not change the result here.
            Assert.Equal("00000000000000000006", cUsuario.devolverNuevoIdcUsuario("00000000000000000005"));
            Assert.Equal("00000000000000000006", cUsuario.devolverNuevoIdcUsuario("00000000000000000001"));
            u.nombreUsuario = "Ana Maria";
            Ok(cUsuario.ModificarDA(ref u));
            Assert.Equal("Ana Maria", cUsuario.Buscar("00000000000000000005").nombreUsuario);
            Assert.Single(cUsuario.BuscarMuchos("00000000000000000005"));
            u.usuarioActivo = false;
            // CrearModificarDA on an existing id updates the row instead of failing as a
            // duplicate.
            Ok(cUsuario.CrearModificarDA(ref u));
            Assert.False(cUsuario.Buscar("00000000000000000005").usuarioActivo);
            Ok(cUsuario.Borrar(ref u));
            Assert.Null(cUsuario.Buscar("00000000000000000005"));
            // BuscarMuchos returns null, not an empty array, when no row matches.
            Assert.Null(cUsuario.BuscarMuchos("00000000000000000005"));
            // Modifying or deleting a row that has gone fails with "El Registro No Existe".
            NoExiste(cUsuario.ModificarDA(ref u));
            NoExiste(cUsuario.Borrar(ref u));
        }

        [Fact]
        public void RolesAreCreatedReadChangedAndDeleted()
        {
            cRol r = new cRol("00000000000000000007", "003", true, "Caja");
            Ok(cRol.CrearDA(ref r));
            // A role exists only as an id and centre pair, so the same id under centre 004 is
            // absent.
            Assert.True(cRol.existe("00000000000000000007", "003"));
            Assert.False(cRol.existe("00000000000000000007", "004"));
            // New role ids are worked out per centre: centre 003, which holds ...0007, gives
            // ...0008, while the empty centre 004 starts at ...0001.
            Assert.Equal("00000000000000000008", cRol.devolverNuevoIdcRol("00000000000000000001", "003"));
            Assert.Equal("00000000000000000001", cRol.devolverNuevoIdcRol("00000000000000000007", "004"));
            r.descripcion = "Caja 2 de la tienda del centro";
            r.rolActivo = false;
            Ok(cRol.ModificarDA(ref r));
            cRol leido = cRol.Buscar("00000000000000000007");
            Assert.Equal(new object[] { "Caja 2 de la tienda del centro", false }, new object[] { leido.descripcion, leido.rolActivo });
            Assert.Single(cRol.BuscarMuchos("00000000000000000007", "003"));
            Ok(cRol.Borrar(ref r));
            Assert.Null(cRol.Buscar("00000000000000000007", "003"));
            NoExiste(cRol.ModificarDA(ref r));
            // Deleting a role that is gone fails, but its message is not checked, unlike
            // ModificarDA above.
            Assert.False(cRol.Borrar(ref r).Correcto);
        }

        [Fact]
        public void PrivilegesAreCreatedReadChangedAndDeleted()
        {
            cPrivilegio p = new cPrivilegio(501, "Ventas", "cFactura", "Crear", true, 30, "Alta de facturas de venta");
            Ok(cPrivilegio.CrearDA(ref p));
            Assert.True(cPrivilegio.existe(501));
            // 502 is returned for both arguments, one past the stored 501.
            Assert.Equal(502, cPrivilegio.devolverNuevoIdcPrivilegio(501));
            Assert.Equal(502, cPrivilegio.devolverNuevoIdcPrivilegio(1));
            p.diasValidez = 60;
            p.metodoAccion = "Anular";
            Ok(cPrivilegio.ModificarDA(ref p));
            cPrivilegio leido = cPrivilegio.Buscar(501);
            // Every field is read back, so a change to the method and the days must leave module,
            // class, expiry flag and description as they were.
            Assert.Equal(new object[] { "Ventas", "cFactura", "Anular", true, 60, "Alta de facturas de venta" },
                new object[] { leido.modulo, leido.clase, leido.metodoAccion, leido.privilegioCaduca, leido.diasValidez, leido.descripcion });
            Assert.Single(cPrivilegio.BuscarMuchos(501));
            Ok(cPrivilegio.Borrar(ref p));
            Assert.False(cPrivilegio.existe(501));
            NoExiste(cPrivilegio.ModificarDA(ref p));
            Assert.False(cPrivilegio.Borrar(ref p).Correcto);
        }

        [Fact]
        public void RolePrivilegeLinksAreCreatedReadChangedAndDeleted()
        {
            // Neither role ...0009 nor privilege 601 exists, yet CrearDA accepts the link.
            cRolPrivilegio rp = new cRolPrivilegio("00000000000000000009", 601);
            Ok(cRolPrivilegio.CrearDA(ref rp));
            Assert.True(cRolPrivilegio.existe("00000000000000000009", 601));
            Assert.Equal("00000000000000000010", cRolPrivilegio.devolverNuevoIdcRolPrivilegio("00000000000000000001", 1));
            // ModificarDA with unchanged values still reports success while the row exists.
            Ok(cRolPrivilegio.ModificarDA(ref rp));
            Assert.Equal(601, cRolPrivilegio.Buscar("00000000000000000009", 601).idPrivilegio);
            Assert.Single(cRolPrivilegio.BuscarMuchos("00000000000000000009", 601));
            Ok(cRolPrivilegio.Borrar(ref rp));
            // After the delete, looking the role up returns null rather than an empty array.
            Assert.Null(cRolPrivilegio.BuscarMuchosPrivilegiosAXidRol("00000000000000000009"));
            NoExiste(cRolPrivilegio.ModificarDA(ref rp));
            Assert.False(cRolPrivilegio.Borrar(ref rp).Correcto);
        }

        [Fact]
        public void UserRoleLinksAreCreatedReadChangedAndDeleted()
        {
            // The user and role ids are not created first; only the link row is stored.
            cUsuarioRol ur = new cUsuarioRol("00000000000000000011", "00000000000000000012");
            Ok(cUsuarioRol.CrearDA(ref ur));
            Assert.True(cUsuarioRol.existe("00000000000000000011", "00000000000000000012"));
            Assert.Equal("00000000000000000012", cUsuarioRol.devolverNuevoIdcUsuarioRol("00000000000000000001", "x"));
            Ok(cUsuarioRol.ModificarDA(ref ur));
            Assert.Equal("00000000000000000012", cUsuarioRol.Buscar("00000000000000000011", "00000000000000000012").idRol);
            Assert.Single(cUsuarioRol.BuscarMuchosRolesUsuarioXidUsuario("00000000000000000011"));
            Ok(cUsuarioRol.Borrar(ref ur));
            Assert.Null(cUsuarioRol.BuscarMuchos("00000000000000000011", "00000000000000000012"));
            NoExiste(cUsuarioRol.ModificarDA(ref ur));
            Assert.False(cUsuarioRol.Borrar(ref ur).Correcto);
        }
    }
}
