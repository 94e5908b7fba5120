/*
 * Authenticates a user against stored records, then answers permission questions from the
 * privileges attached to that user's roles. Login looks the user up by id and compares the stored
 * password with the supplied one after trimming trailing spaces. For an active user it gathers the
 * roles and has cRolPrivilegio compute the privilege list. The resulting UserDataAndPrivileges
 * holds the user, roles and privileges, and its tieneDerechos overloads filter the privilege array
 * by centre, module, class and method/action, where "*" in a privilege field can match any value.
 * Each check returns a uDerecho carrying a yes/no flag, a validity-day count and a message.
 */
namespace xCore.SecurityManage
{
    using System;
    using System.Linq;

    public class cUserSecutiry
    {
        /// <summary>
        /// Every failure path (unknown id, wrong password, inactive user) replaces UDP with a fresh
        /// empty object, so the caller sees Usuario, Roles and Privilegios all null and can test
        /// Usuario for null to detect a failed login.
        /// </summary>
        public UserDataAndPrivileges Login(string idUsuario, string pass)
        {
            UserDataAndPrivileges UDP = new UserDataAndPrivileges();
            // existe and Buscar each query the Usuario table separately; existe runs first so that
            // Buscar here is expected to find the row.
            if (cUsuario.existe(idUsuario))
            {
                UDP.Usuario = cUsuario.Buscar(idUsuario);
                // Only trailing spaces of the typed password are removed, matching row2cUsuario,
                // which applies TrimEnd to the stored value; leading spaces still count, and
                // string == compares ordinally and case-sensitively.
                if (UDP.Usuario.password == pass.TrimEnd())
                {
                    if (UDP.Usuario.usuarioActivo)
                    {
                        // When this lookup returns null the user stays logged in with Usuario set
                        // but Roles and Privilegios null, so every tieneDerechos overload then
                        // denies.
                        cUsuarioRol[] AUR = cUsuarioRol.BuscarMuchosRolesUsuarioXidUsuario(UDP.Usuario.idUsuario);
                        if (AUR != null)
                        {
                            // Sized for every role link up front; links whose cRol.Buscar returns
                            // null are skipped, and count tracks how many slots were actually
                            // filled.
                            UDP.Roles = new cRol[AUR.Count()];
                            int count = 0;
                            cRol x;
                            foreach (var item in AUR)
                            {
                                x = cRol.Buscar(item.idRol);
                                if (x != null)
                                {
                                    UDP.Roles[count] = x;
                                    count++;
                                }
                            }
                            // Drops the unused trailing slots: for example, 3 links with one
                            // missing role give an array of 2 roles with no nulls.
                            UDP.Roles = UDP.Roles.Take(count).ToArray();
                            // calculos de los privilegios
                            UDP.Privilegios = cRolPrivilegio.CalcularPrivilegios(UDP.Roles);
                        }
                    }
                    else
                    {
                        // Discarding the already loaded Usuario makes an inactive user look the
                        // same to the caller as an unknown id.
                        UDP = new UserDataAndPrivileges();
                    }
                }
                else
                {
                    // The same applies to a wrong password: the loaded record, including its
                    // stored password, is not handed back.
                    UDP = new UserDataAndPrivileges();
                }
            }
            else
            {
                UDP = new UserDataAndPrivileges();
            }
            return UDP;
        }
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public static bool MensajePrivilegio(bool evalPrivilegio_)
        {
            if (evalPrivilegio_ != true)
            {
            }
            return evalPrivilegio_;
        }
    }

    /// <summary>
    /// Holds the logged-in user and the privileges computed at login. Every permission check reads
    /// only _privilegios, which is null after a failed login or when no roles were found, and then
    /// every check denies.
    /// </summary>
    public class UserDataAndPrivileges
    {
        private cUsuario _usuario;
        private cRol[] _roles;
        private cPrivilegioEXT[] _privilegios;

        public UserDataAndPrivileges()
        { }
        public UserDataAndPrivileges(cUsuario usuario_)
        {
            _usuario = usuario_;
        }

        public cUsuario Usuario { get { return _usuario; } set { _usuario = value; } }
        public cRol[] Roles { get { return _roles; } set { _roles = value; } }
        public cPrivilegioEXT[] Privilegios { get { return _privilegios; } set { _privilegios = value; } }

        //Metodos

        public static bool MensajePrivilegio(uDerecho evalPrivilegio_){
            // Returns the Tiene flag of the given result; a null argument throws
            // NullReferenceException.
            if (evalPrivilegio_.Tiene != true)
            {
            }
            return evalPrivilegio_.Tiene;
        }

        public static bool MensajePrivilegio(bool evalPrivilegio_)
        {
            return evalPrivilegio_;
        }

        /// <summary>
        /// Tries each action name in order with the two-argument tieneDerechos and returns the
        /// first granting result. If none grants, or the list is empty, the result is the fresh
        /// uDerecho with Tiene false and a null Mensaje, not the last denial message.
        /// </summary>
        public uDerecho tieneDerechosOR(string clase_, params string [] arrayAccionMetodos_) {

            uDerecho derecho = new uDerecho(false);
            uDerecho dw;
            foreach (var item in arrayAccionMetodos_)
            {
                dw = this.tieneDerechos(clase_, item);
                if (dw.Tiene) {
                    derecho = dw;
                    break;
                }
            }
            return derecho;
        }

        /// <summary>
        /// Ignores module and centre. A privilege matches when both its class and method/action are
        /// "*", or when its trimmed method/action equals the requested one and its class equals the
        /// requested class or is "*". Example: (*,*) grants anything, while (Factura,*) grants
        /// nothing here, because a "*" method/action on its own is not a wildcard in this overload.
        /// </summary>
        public uDerecho tieneDerechos(string clase_, string metodoAccion_)
        {
            uDerecho derecho = new uDerecho(false);
            derecho.Mensaje = "No registra ningun privilegio";
            if (_privilegios != null)
            {
                cPrivilegioEXT[] encontrados = _privilegios.Where(x => (x.clase == "*" && x.metodoAccion == "*")
                    || ((x.clase.Trim() == clase_.Trim() || x.clase == "*") && x.metodoAccion.Trim() == metodoAccion_.Trim())
                    ).ToArray();

                if (encontrados.Count() > 0)
                {
                    derecho.Mensaje = "Tiene privilegios";
                    // When several privileges match, DiasValidez comes from the first one in array
                    // order, the order in which CalcularPrivilegios returned them.
                    derecho.DiasValidez = encontrados[0].diasValidez;
                    derecho.Tiene = true;
                }
                else
                {
                    derecho.Mensaje = "No tiene privilegios en este metodo/accion";
                    derecho.DiasValidez = 0;
                    derecho.Tiene = false;
                }
            }
            return derecho;
        }

        /// <summary>
        /// Filters in stages so that the denial message names the first level that failed. A full
        /// wildcard (module, class and method/action all "*") for this centre or centre "*" grants
        /// at once. Otherwise the privileges are narrowed by centre plus module, then class, then
        /// exact method/action. Beyond that full wildcard, a "*" method/action is not honoured
        /// here.
        /// </summary>
        public uDerecho tieneDerechos(cModulo modulo_, string clase_, string metodoAccion_, string idCentro_)
        {
            uDerecho derecho = new uDerecho(false);
            derecho.Mensaje = "No registra ningun privilegio";
            if (_privilegios != null)
            {         
                // buscamos equivalencias comparando con modulo=* clase=*  metodo=*
                // buscando por *-*-*  el primero que encuentre ya sale con derechos sin importar mas condiciones
                if (_privilegios.Where(x => x.modulo == "*" && x.clase == "*" && x.metodoAccion == "*"
                    && (x.IdCentro.Trim() == "*" || x.IdCentro.Trim() == idCentro_.Trim())
                    ).Count() > 0)
                {
                    // This grant sets only Tiene, so Mensaje stays "No registra ningun privilegio"
                    // and DiasValidez stays 0.
                    derecho.Tiene = true;
                }
                else
                {
                    // filtramos por el Id_Centro
                    cPrivilegioEXT[] nuevo_array = _privilegios.Where(x => (x.IdCentro.Trim() == idCentro_.Trim()|| x.IdCentro.Trim() == "*" )
                    && (x.modulo.Trim() == modulo_.Nombre.Trim() || x.modulo == "*")
                    ).ToArray();

                    if (nuevo_array.Count() > 0)
                    {
                        // Class "*" is kept at this stage, so a (module, *, Guardar) privilege
                        // reaches the method/action test for any class.
                        cPrivilegioEXT[] nuevo_array1 = nuevo_array.Where(x => x.clase.Trim() == clase_.Trim() || x.clase == "*").ToArray();

                        if (nuevo_array1.Count() > 0)
                        {
                            cPrivilegioEXT[] nuevo_array2 = nuevo_array1.Where(x => x.metodoAccion.Trim() == metodoAccion_.Trim()).ToArray();

                            if (nuevo_array2.Count() > 0)
                            {
                                derecho.Mensaje = "Tiene privilegios";
                                derecho.DiasValidez = nuevo_array2[0].diasValidez;
                                derecho.Tiene = true;
                            }
                            else
                            {
                                derecho.Mensaje = "No tiene privilegios en este metodo/accion";
                                derecho.DiasValidez = 0;
                                derecho.Tiene = false;
                            }
                        }
                        else
                        {
                            derecho.Mensaje = "No tiene privilegios en esta Clase: "+ clase_.Trim();
                            derecho.DiasValidez = 0;
                            derecho.Tiene = false;
                        }
                    }
                    else
                    {
                        // No privilege matched centre and module together, so each is tested alone
                        // to word the message. A module match in some other centre blames the
                        // centre; a centre match with another module blames the module; otherwise
                        // both are blamed.
                        if (_privilegios.Where(x => x.modulo.Trim() == modulo_.Nombre.Trim() || x.modulo == "*").Count() > 0)
                            derecho.Mensaje = "No tiene privilegios en este Centro";
                        else if (_privilegios.Where(x => x.IdCentro.Trim() == idCentro_.Trim()|| x.IdCentro == "*").Count() > 0)
                            derecho.Mensaje = "No tiene privilegios en este Modulo";
                        else derecho.Mensaje = "No tiene privilegios en este Modulo ni Centro";
                        derecho.DiasValidez = 0;
                        derecho.Tiene = false;
                    }
                }
            }
            return derecho;
        }

        /// <summary>
        /// Uses the same staged filtering as the four-argument tieneDerechos, then checks expiry at
        /// the method/action level. A non-expiring privilege grants; an expiring one grants only if
        /// the system date plus its diasValidez is on or after fecha_. Example: today plus 30 days
        /// grants against a fecha_ 10 days ahead but not against one 40 days ahead. Mensaje starts
        /// null and stays null on the full-wildcard grant.
        /// </summary>
        public uDerecho tieneDerechosDiasValidez(cModulo modulo_, string clase_, string metodoAccion_, string idCentro_,  DateTime fecha_)
        {
            uDerecho derecho = new uDerecho(false);
            if (_privilegios != null)
            {
                if (_privilegios.Where(x => x.modulo == "*" && x.clase == "*" && x.metodoAccion == "*"
                    && (x.IdCentro.Trim() == "*" || x.IdCentro.Trim() == idCentro_.Trim()) 
                    ).Count() > 0)
                {
                    derecho.Tiene = true;
                }
                else
                {
                    //filtramos por el Id_Centro
                    cPrivilegioEXT[] nuevo_array = _privilegios.Where(x => (x.IdCentro.Trim() == idCentro_.Trim() || x.IdCentro.Trim() == "*")
                    && (x.modulo.Trim() == modulo_.Nombre.Trim()|| x.modulo=="*" )
                    ).Select(y => y).ToArray();

                    if (nuevo_array.Count() > 0)
                    {
                        cPrivilegioEXT[] nuevo_array1 = nuevo_array.Where(x => x.clase.Trim() == clase_.Trim() || x.clase=="*").ToArray();

                        if (nuevo_array1.Count() > 0)
                        {
                            cPrivilegioEXT[] nuevo_array2 = nuevo_array1.Where(x => x.metodoAccion.Trim() == metodoAccion_.Trim()).ToArray();

                            if (nuevo_array2.Count() > 0)
                            {
                                // Every candidate is examined with no early exit; any granting one
                                // leaves Tiene true, and DiasValidez is taken from the first
                                // candidate even when only a later one granted.
                                foreach (var item in nuevo_array2)
                                {

                                    if (item.privilegioCaduca)
                                    {
                                        //calculamos la caducidad, la fecha de hoy + los dias de validez del privilegio
                                        if (uSistema.FechaActual().AddDays(item.diasValidez) >= fecha_)
                                        {
                                            derecho.Mensaje = "Tiene privilegios";
                                            derecho.DiasValidez = nuevo_array2[0].diasValidez;
                                            derecho.Tiene = true;
                                        }
                                    }
                                    else
                                    {
                                        derecho.Mensaje = "Tiene privilegios";
                                        derecho.DiasValidez = nuevo_array2[0].diasValidez;
                                        derecho.Tiene = true;
                                    }
                                }
                                // Reached when candidates existed but none granted, so the message
                                // also mentions expiry.
                                if (derecho.Tiene == false)
                                {
                                    derecho.Mensaje = "No tiene privilegios en este metodo/accion o han caducado";
                                    derecho.DiasValidez = 0;
                                    derecho.Tiene = false;
                                }
                            }
                            else
                            {
                                derecho.Mensaje = "No tiene privilegios en este metodo/accion";
                                derecho.DiasValidez = 0;
                                derecho.Tiene = false;
                            }
                        }
                        else
                        {
                            // Unlike the four-argument overload, this message does not include the
                            // class name.
                            derecho.Mensaje = "No tiene privilegios en esta Clase";
                            derecho.DiasValidez = 0;
                            derecho.Tiene = false;
                        }
                    }
                    else
                    {
                        if (_privilegios.Where(x => x.modulo.Trim() == modulo_.Nombre.Trim() || x.modulo == "*").Count() > 0)
                            derecho.Mensaje = "No tiene privilegios en este Centro";
                        else if (_privilegios.Where(x => x.IdCentro.Trim() == idCentro_.Trim() || x.IdCentro == "*").Count() > 0)
                            derecho.Mensaje = "No tiene privilegios en este Modulo";
                        else derecho.Mensaje = "No tiene privilegios en este Modulo ni Centro";
                        derecho.DiasValidez = 0;
                        derecho.Tiene = false;
                    }
                }
            }
            return derecho;
        }
    }

    /// <summary>
    /// Result of a permission check: Tiene is the answer, DiasValidez holds the validity days of
    /// the matching privilege (0 on a denial), and Mensaje explains the outcome. Mensaje can be
    /// null when a check never sets it.
    /// </summary>
    public class uDerecho
    {
        private bool _tiene;
        private int _diasValidez;
        private string _mensaje;
        public bool Tiene { get { return _tiene; } set { _tiene = value; } }
        public int DiasValidez { get { return _diasValidez; } set { _diasValidez = value; } }
        public string Mensaje { get { return _mensaje; } set { _mensaje = value; } }

        public uDerecho(bool tiene_)
        {
            _tiene = tiene_;
        }
    }
}
