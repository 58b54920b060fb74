/*
 * Reads and writes rows of the TBAUSUARIO table as Usuario entities through static methods, each
 * opening its own SqlConnection from a connection string passed in. Every read binds its filters
 * as parameters and hands each row to ToEntity. ToEntity's flag decides whether IDAPLICACION is
 * read and the composite IDCOMPUESTO key built, so each select list has to agree with the flag its
 * caller passes. Insert and Update first call ValoresUsuarioDuplicados for EMAIL and USUARIO and
 * return -2 or -4 on a clash, then bind the entity's fields through ToSql. Delete asks
 * usuarioVenta whether the user is referenced by stock, purchase or sale tables, and deactivates
 * the row instead of deleting it when it is. Most methods write exception messages to the console
 * and return a default value, while Update rethrows.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Acceso a datos de usuarios.
    /// </summary>
    public class UsuarioSql
    {
        /// <summary>
        /// Set only by the constructor; the static methods below take their own connString argument
        /// and never read this property.
        /// </summary>
        private string connString { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public UsuarioSql(string connectionString)
        {
            // Stores the string as given, with no check for null or empty.
            this.connString = connectionString;
        }

        /// <summary>
        /// Valida un supervisor de pocket con la clave que se le pasa como parámetro
        /// </summary>
        /// <param name="contrasenia"></param>
        /// <param name="esRalveTiaHabilitado"></param>
        /// <returns></returns>
        public static Usuario ValidarSupervisorPos(string contrasenia, string connString, bool esRalveTiaHabilitado = false)
        {
            // Stays null when no active row has this password, which is how callers learn that
            // validation failed.
            Usuario usr = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string strSQL = string.Empty;
                // The two queries differ only in IDAPLICACION. ToEntity reads that column only
                // when this same flag is true, so the flag and the column list must change
                // together; a true flag with no IDAPLICACION selected makes the reader's indexer
                // throw.
                if(esRalveTiaHabilitado)
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                                        "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                                        "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                                        "CANCELACIONES, DEVOLUCIONES," +
                                        "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO," +
                                        "IDSUCURSAL,VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                        "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                                        " FROM TBAUSUARIO WHERE CONTRASENIA = @CONTRASENIA AND ACTIVO = -1";
                else
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                       "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                       "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                       "CANCELACIONES, DEVOLUCIONES," +
                       "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, ESTIPOROL, IDPUESTO," +
                       "IDSUCURSAL,VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                        "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                       " FROM TBAUSUARIO WHERE CONTRASENIA = @CONTRASENIA AND ACTIVO = -1";


                // The filter is the password alone among rows with ACTIVO = -1, the value GetAll
                // uses by default and that Delete changes to 0 when deactivating; no user name
                // takes part, so any active user with that password matches.
                SqlCommand cmd = new SqlCommand(strSQL, conn);

                // The password is bound as a parameter and never concatenated into the SQL text.
                cmd.Parameters.AddWithValue("@CONTRASENIA", contrasenia);                

                conn.Open();
                // Unlike the other readers there is no try/catch here, so connection and query
                // errors propagate to the caller.
                SqlDataReader dr = cmd.ExecuteReader();

                // Each row read overwrites usr, so if two active users share the password the one
                // read last is returned.
                while (dr.Read())
                {
                    // The caller's flag is passed on, so IDAPLICACION and IDCOMPUESTO are filled
                    // only in the branch that selected IDAPLICACION.
                    usr = ToEntity(dr, esRalveTiaHabilitado);
                }
            }
            return usr;
        }

        /// <summary>
        /// Obtiene un usuario por su identificador y aplicación.
        /// </summary>
        public static Usuario Get(int id, Guid appId, string connString, bool esRalveTiaHabilitado = false)
        {
            // Null is returned both when no row matches and when an exception is caught below, so
            // callers cannot tell the two apart.
            Usuario usr = null;
            try 
	        {   
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSQL = string.Empty;
                    // This column list has no IDSUCURSAL. ToEntity checks for that column with
                    // Helpers.HasColumn, so the result's IDSUCURSAL is simply left unset instead
                    // of failing.
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                               "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                               "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                               "CANCELACIONES, DEVOLUCIONES," +
                               "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO" +
                                ",VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                                " FROM TBAUSUARIO WHERE IDUSUARIO = @IDUSUARIO AND IDAPLICACION = @IDAPLICACION";

                    SqlCommand cmd = new SqlCommand(strSQL, conn);

                    cmd.Parameters.AddWithValue("@IDUSUARIO", id);
                    // appId is bound as a Guid to match IDAPLICACION; together with the id it
                    // identifies one user within one application.
                    cmd.Parameters.AddWithValue("@IDAPLICACION", appId);

                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    // With IDUSUARIO and IDAPLICACION both fixed, normally one row comes back; if
                    // more did, the last one read would be kept.
                    while (dr.Read())
                    {
                        // Insert calls this overload with the flag false, only to test for an
                        // existing row, so the entity's application fields are not needed there.
                        usr = ToEntity(dr, esRalveTiaHabilitado);
                    }
                }
	        }
	        catch (Exception ex)
	        {
                // The error is only written to the console; execution continues to the return with
                // usr still null unless a row had already been read.
                System.Console.Write(ex.Message);
	        }
            
            return usr;
        }

        /// <summary>
        /// Looks a user up by IDUSUARIO alone, across every IDAPLICACION; if the same id exists
        /// under several applications, the row read last is returned.
        /// </summary>
        public static Usuario Get(int id, string connString)
        {
            Usuario usr = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSQL = string.Empty;
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                               "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                               "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                               "CANCELACIONES, DEVOLUCIONES," +
                               "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO, IDSUCURSAL" +
                                ",VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                                " FROM TBAUSUARIO WHERE IDUSUARIO = @IDUSUARIO";

                    SqlCommand cmd = new SqlCommand(strSQL, conn);

                    cmd.Parameters.AddWithValue("@IDUSUARIO", id);
                    
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        // ToEntity gets its default flag false here, so IDAPLICACION is selected
                        // but not copied to the entity, and IDCOMPUESTO stays unset.
                        usr = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure null is returned, the same result as a missing id.
                System.Console.Write(ex.Message);
            }

            return usr;
        }

        /// <summary>
        /// Obtiene a un usuario por medio del nombre de usuario.
        /// </summary>
        /// <param name="User">Es el usuario con el cual va a hacer la búsqueda.</param>
        /// <param name="connString">Es la cadena de conexión.</param>
        /// <param name="esRalveTiaHabilitado">Es la indicación para indicar si el teltelin cloud esta habilitado.</param>
        /// <returns></returns>
        public static Usuario GetByUsuario(string User, string connString, bool esRalveTiaHabilitado)
        {
            Usuario usr = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSQL = string.Empty;
                    // Matches USUARIO exactly under the database's collation rules. Insert and
                    // Update reject duplicate logins through ValoresUsuarioDuplicados, so one row
                    // is expected; if several exist, the last read wins.
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                               "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                               "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                               "CANCELACIONES, DEVOLUCIONES," +
                               "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO" +
                                ",IDSUCURSAL,VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                                " FROM TBAUSUARIO WHERE USUARIO = @USUARIO";

                    SqlCommand cmd = new SqlCommand(strSQL, conn);

                    // The login is bound as a parameter; a null User is sent as given and matches
                    // no row.
                    cmd.Parameters.AddWithValue("@USUARIO", User);

                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        // The flag is passed straight through, and IDAPLICACION is in this select
                        // list, so either value is valid here.
                        usr = ToEntity(dr, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed and null is returned, as when the login is not found.
                System.Console.Write(ex.Message);
            }

            return usr;
        }

        /// <summary>
        /// Comprueba si existen valores duplicados en una lista de usuarios.
        /// </summary>
        /// <param name="campo">Es el campo donde va a realizar la búsqueda.</param>
        /// <param name="valor">Es el valor que va a buscar.</param>
        /// <param name="connString">Es la cadena de conexión.</param>
        /// <param name="idUsuario">Es el identificador del usuario que se a excluir de la búsqueda</param>
        /// <returns>Retorna la validación de la lista si existen valores encontrados.</returns>
        public static bool ValoresUsuarioDuplicados(string campo, string valor, string connString, int idUsuario = -1)
        {
            // Blank or whitespace-only values count as not duplicated, so an empty e-mail or login
            // never blocks a save. valor must not be null, because Trim is called on it; Insert
            // and Update check for null before calling.
            if (valor.Trim().Equals(""))
            {
                return false;
            }
            else
            {
                var status = false;

                // campo is pasted into the SQL text as a column name and also forms the parameter
                // name, so only letters, digits and underscore are allowed. For example "EMAIL"
                // passes, while "EMAIL;" or "E MAIL" returns false without any query.
                if (string.IsNullOrEmpty(campo) || !Regex.IsMatch(campo, "^[A-Za-z0-9_]+$"))
                {
                    return false;
                }

                try
                {
                    using (SqlConnection conn = new SqlConnection(connString))
                    {
                        string strSQL = string.Empty;
                        // For campo "EMAIL" this builds the parameter name @EMAIL and the text
                        // SELECT IDUSUARIO FROM TBAUSUARIO WHERE EMAIL = @EMAIL.
                        var nombreParametro = "@" + campo;
                        strSQL = "SELECT IDUSUARIO FROM TBAUSUARIO WHERE " + campo + " = " + nombreParametro;

                        // -1 means exclude nobody, as Insert passes. Update passes the record's
                        // own id so it does not clash with itself: when user 7 saves an e-mail
                        // that only row 7 holds, row 7 is excluded and the result is false.
                        if (idUsuario != -1)
                        {
                            strSQL += " AND IDUSUARIO != @IDUSUARIO";
                        }

                        SqlCommand cmd = new SqlCommand(strSQL, conn);
                        // The value goes in under the same name built above, so the text and the
                        // parameter collection stay in step.
                        cmd.Parameters.AddWithValue(nombreParametro, valor);

                        // This parameter is added only when the matching AND clause was appended,
                        // keeping the parameters aligned with the SQL text.
                        if (idUsuario != -1)
                        {
                            cmd.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                        }

                        conn.Open();
                        SqlDataReader dr = cmd.ExecuteReader();

                        // Any returned row is enough to set status; the IDUSUARIO values
                        // themselves are not used.
                        while (dr.Read())
                        {
                            status = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On error status keeps its false value, so a failed check reports no
                    // duplicate and the save goes ahead.
                    System.Console.Write(ex.Message);
                }

                return status;
            }
        }

        /// <summary>
        /// Gets the content from the database.
        /// </summary>
        public static List<Usuario> GetAll(string connString, bool esRalveTiaHabilitado, short activo = -1)
        {
            // Created before the try, so callers always get a list, never null: empty when nothing
            // matches or an exception is caught.
            List<Usuario> UsuarioColl = new List<Usuario>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSQL = string.Empty;
                    // Only rows whose ACTIVO equals the argument are returned, sorted by login.
                    // The default -1 is the value the supervisor lookup treats as active, and
                    // passing 0 lists the users Delete has deactivated.
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                                "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                                "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                                "CANCELACIONES, DEVOLUCIONES," +
                                "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO,IDSUCURSAL" +
                                ",VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                                " FROM TBAUSUARIO WHERE ACTIVO=@ACTIVO ORDER BY USUARIO";

                    SqlCommand cmd = new SqlCommand(strSQL, conn);

                    // activo is a short, so AddWithValue sends it as a smallint.
                    cmd.Parameters.AddWithValue("@ACTIVO", activo);
                    conn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Rows are appended in reader order, which keeps the ORDER BY USUARIO
                        // ordering in the list.
                        UsuarioColl.Add(ToEntity(dr, esRalveTiaHabilitado));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through returns the users read so far; a failure before the
                // first row returns an empty list.
                System.Console.Write(ex.Message);
            }

            return UsuarioColl;
        }

        /// <summary>
        /// Filters on ACTIVO and a single IDPUESTO, with no ORDER BY. It always passes true to
        /// ToEntity, so IDAPLICACION and IDCOMPUESTO are filled without any caller flag.
        /// </summary>
        public static List<Usuario> GetAllByPuesto(string connString, int IDPUESTO, short activo = -1)
        {
            List<Usuario> UsuarioColl = new List<Usuario>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSQL = string.Empty;
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                                "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                                "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                                "CANCELACIONES, DEVOLUCIONES," +
                                "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO,IDSUCURSAL" +
                                ",VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                 "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                                " FROM TBAUSUARIO WHERE ACTIVO=@ACTIVO AND IDPUESTO=@IDPUESTO";

                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    cmd.Parameters.AddWithValue("@ACTIVO", activo);
                    cmd.Parameters.AddWithValue("@IDPUESTO", IDPUESTO);
                    conn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // IDAPLICACION is in this select list, which the true flag requires.
                        UsuarioColl.Add(ToEntity(dr, true));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }

            return UsuarioColl;
        }

        public static List<Usuario> GetAllByMultiPuesto(string connString, string IDPUESTO, bool esRalveTiaHabilitado, short activo = -1)
        {
            List<Usuario> UsuarioColl = new List<Usuario>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Splits the comma-separated list and drops empty pieces, and null is treated
                    // as empty. For example "3, 7,,9" gives "3", " 7" and "9", which become
                    // @IDPUESTO0, @IDPUESTO1 and @IDPUESTO2 in the IN list.
                    string[] puestos = (IDPUESTO ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    var nombresPuesto = new List<string>();
                    for (int i = 0; i < puestos.Length; i++)
                    {
                        nombresPuesto.Add("@IDPUESTO" + i);
                    }

                    string strSQL = string.Empty;
                    // The IN list is built only from generated parameter names, never from the
                    // caller's text. With no pieces the text ends in IN (), which SQL Server
                    // rejects; the error is caught below and an empty list is returned.
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                                "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                                "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                                "CANCELACIONES, DEVOLUCIONES," +
                                "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO,IDSUCURSAL" +
                                ",VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG " +
                                " FROM TBAUSUARIO WHERE ACTIVO=@ACTIVO AND IDPUESTO IN (" + string.Join(",", nombresPuesto) + ")";

                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    cmd.Parameters.AddWithValue("@ACTIVO", activo);
                    cmd.Parameters.AddWithValue("@IDPUESTO", IDPUESTO);
                    for (int i = 0; i < puestos.Length; i++)
                    {
                        // Each piece is trimmed and bound as a string under the name built at the
                        // same index, so " 7" is sent as "7" for @IDPUESTO1.
                        cmd.Parameters.AddWithValue(nombresPuesto[i], puestos[i].Trim());
                    }
                    conn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // The caller's flag decides whether the application fields are filled;
                        // IDAPLICACION is selected either way.
                        UsuarioColl.Add(ToEntity(dr, esRalveTiaHabilitado));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, including the empty IN list or a failed comparison, end up here and
                // leave the list empty or partly filled.
                System.Console.Write(ex.Message);
            }

            return UsuarioColl;
        }

        public static List<Usuario> GetAllByMultiSucursal(string connString, string IDSUCURSAL, bool esRalveTiaHabilitado, short activo = -1)
        {
            List<Usuario> UsuarioColl = new List<Usuario>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // A null or all-comma argument yields no pieces and therefore an empty IN
                    // list, which fails and is caught below.
                    string[] sucursales = (IDSUCURSAL ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    var nombresSucursal = new List<string>();
                    for (int i = 0; i < sucursales.Length; i++)
                    {
                        nombresSucursal.Add("@IDSUCURSAL" + i);
                    }

                    string strSQL = string.Empty;
                    strSQL = "SELECT IDUSUARIO, NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL, " +
                                "OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, " +
                                "SOLOMESA, IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                                "CANCELACIONES, DEVOLUCIONES," +
                                "REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO,IDSUCURSAL" +
                                ",VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG " +
                                " FROM TBAUSUARIO WHERE ACTIVO=@ACTIVO AND IDSUCURSAL IN (" + string.Join(",", nombresSucursal) + ")";

                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    cmd.Parameters.AddWithValue("@ACTIVO", activo);
                    cmd.Parameters.AddWithValue("@IDSUCURSAL", IDSUCURSAL);
                    for (int i = 0; i < sucursales.Length; i++)
                    {
                        // Names and values are paired by index i, so both loops must run over the
                        // same sucursales array.
                        cmd.Parameters.AddWithValue(nombresSucursal[i], sucursales[i].Trim());
                    }
                    conn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        UsuarioColl.Add(ToEntity(dr, esRalveTiaHabilitado));
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other list readers, the exception is swallowed and whatever was
                // collected is returned.
                System.Console.Write(ex.Message);
            }

            return UsuarioColl;
        }

        /// <summary>
        /// Saves new item to the database.
        /// </summary>
        public static int Insert(Usuario item, string connString)
        {
            // Return codes: the new IDUSUARIO on success, -2 when EMAIL is taken, -4 when USUARIO
            // is taken, and 0 when a row with the same IDUSUARIO and IDAPLICACION already exists
            // or an exception is caught.
            var id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // This runs before this method's connection is opened, on a connection of its
                    // own. When a row with the item's id and application exists, nothing is
                    // written and 0 is returned.
                    Usuario usuario = Get(item.IDUSUARIO, item.IDAPLICACION, connString, false);

                    //Valida email
                    if (item.EMAIL != null)
                    {
                        // E-mail is checked before login, so an item clashing on both gets -2. -1
                        // excludes no user, since the new row has no id yet.
                        if (ValoresUsuarioDuplicados("EMAIL", item.EMAIL, connString, -1))
                        {
                            return -2;
                        }
                    }

                    //Valida el login de usuario
                    if (item.USUARIO != null)
                    {
                        // Blank logins pass this check, because ValoresUsuarioDuplicados returns
                        // false for whitespace-only values.
                        if (ValoresUsuarioDuplicados("USUARIO", item.USUARIO, connString, -1))
                        {
                            return -4;
                        }
                    }

                    if (usuario == null)
                    {
                        // IDUSUARIO is not in the column list; the database generates it, and
                        // SELECT SCOPE_IDENTITY() in the same batch returns it.
                        SqlCommand cmd = new SqlCommand("INSERT TBAUSUARIO" +
                                                        "(NOMBRE, APELLIDO, USUARIO, DOMICILIO, TELEFONO, EMAIL," +
                                                        " OBSERVACIONES, CONTRASENIA, ACTIVO, VALIDACIONESCAJA, SOLOMESA," +
                                                        " IDMESA, EPRECIO1, EPRECIO2, EPRECIO3, EPRECIO4, EPRECIO5," +
                                                        " CANCELACIONES, DEVOLUCIONES, REEMBOLSOS, RETIROS, ESSUPERVISORPOS, IDAPLICACION, ESTIPOROL, IDPUESTO, IDSUCURSAL" +
                                                        ",VALIDARAPERTURACAJON,VALIDARDEPOSITO,VALIDARRETIRO,VALIDARMOVCAJA,VALIDARPRECIO,VALIDARDEVOLUCION," +
                                                        "VALIDARCANCELAR,VALIDARDESHACER,VALIDARDESCMAXIMO,VALIDARDESCIMPORTE,VALIDARREIMPRIMIR,VALIDARQUITARPROD,VALIDARELIMVTAG" +
                                                        ") VALUES " +
                                                        "(@NOMBRE, @APELLIDO, @USUARIO, @DOMICILIO, @TELEFONO, @EMAIL," +
                                                        " @OBSERVACIONES, @CONTRASENIA, @ACTIVO, @VALIDACIONESCAJA, @SOLOMESA," +
                                                        " @IDMESA, @EPRECIO1, @EPRECIO2, @EPRECIO3, @EPRECIO4, @EPRECIO5," +
                                                        " @CANCELACIONES, @DEVOLUCIONES, @REEMBOLSOS, @RETIROS, @ESSUPERVISORPOS, @IDAPLICACION, @ESTIPOROL, @IDPUESTO, @IDSUCURSAL" +
                                                        ",@VALIDARAPERTURACAJON,@VALIDARDEPOSITO,@VALIDARRETIRO,@VALIDARMOVCAJA,@VALIDARPRECIO,@VALIDARDEVOLUCION," +
                                                        "@VALIDARCANCELAR,@VALIDARDESHACER,@VALIDARDESCMAXIMO,@VALIDARDESCIMPORTE,@VALIDARREIMPRIMIR,@VALIDARQUITARPROD,@VALIDARELIMVTAG" +
                                                        ") " +
                                                        "SELECT SCOPE_IDENTITY();", conn);
                        // IDAPLICACION is bound here because ToSql does not add it; ToSql supplies
                        // every other VALUES parameter.
                        cmd.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
                        ToSql(item, ref cmd);
                        conn.Open();
                        // ExecuteScalar returns the SCOPE_IDENTITY value, the identity created by
                        // this insert's scope, and Convert.ToInt32 turns it into the returned id.
                        id = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves id at 0, the same code as an existing row.
                System.Console.Write(ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Updates record from database.
        /// </summary>
        public static int Update(Usuario item, string connString, bool ralveTiaEsActivo)
        {
            // Returns the number of rows changed (0 when nothing matched), or -2 and -4 for a
            // duplicate e-mail or login as in Insert. Unlike the reader methods, database errors
            // go back to the caller.
            int result = 0;

            //Valida email
            if (item.EMAIL != null)
            {
                // Passing item.IDUSUARIO excludes the record being updated, so keeping its current
                // e-mail is not a clash.
                if (ValoresUsuarioDuplicados("EMAIL", item.EMAIL, connString, item.IDUSUARIO))
                {
                    return -2;
                }
            }

            //Valida el login de usuario
            if (item.USUARIO != null)
            {
                // Same exclusion for the login; both checks run before any connection for the
                // update is opened.
                if (ValoresUsuarioDuplicados("USUARIO", item.USUARIO, connString, item.IDUSUARIO))
                {
                    return -4;
                }
            }

            try
            {
                SqlCommand cmd = new SqlCommand();
                string strSQL = string.Empty;
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // Every column bound by ToSql is set, so a null or empty field on item clears
                    // the stored value. IDUSUARIO and IDAPLICACION appear only in the WHERE clause
                    // and are never changed.
                    strSQL = "UPDATE TBAUSUARIO " +
                            "SET NOMBRE = @NOMBRE, APELLIDO = @APELLIDO, USUARIO = @USUARIO " +
                            ",DOMICILIO = @DOMICILIO, TELEFONO = @TELEFONO, EMAIL = @EMAIL, OBSERVACIONES = @OBSERVACIONES " +
                            ",CONTRASENIA = @CONTRASENIA, ACTIVO = @ACTIVO, VALIDACIONESCAJA = @VALIDACIONESCAJA, SOLOMESA = @SOLOMESA" +
                            ",IDMESA = @IDMESA, EPRECIO1 = @EPRECIO1, EPRECIO2 = @EPRECIO2, EPRECIO3 = @EPRECIO3" +
                            ",EPRECIO4 = @EPRECIO4, EPRECIO5 = @EPRECIO5, CANCELACIONES = @CANCELACIONES, DEVOLUCIONES = @DEVOLUCIONES" +
                            ",REEMBOLSOS = @REEMBOLSOS, RETIROS = @RETIROS, ESSUPERVISORPOS = @ESSUPERVISORPOS, ESTIPOROL=@ESTIPOROL" +
                            ",IDPUESTO=@IDPUESTO, IDSUCURSAL = @IDSUCURSAL" +
                            ",VALIDARAPERTURACAJON = @VALIDARAPERTURACAJON,VALIDARDEPOSITO = @VALIDARDEPOSITO,VALIDARRETIRO = @VALIDARRETIRO" +
                            ",VALIDARMOVCAJA = @VALIDARMOVCAJA,VALIDARPRECIO = @VALIDARPRECIO,VALIDARDEVOLUCION = @VALIDARDEVOLUCION" +
                            ",VALIDARCANCELAR = @VALIDARCANCELAR,VALIDARDESHACER = @VALIDARDESHACER,VALIDARDESCMAXIMO = @VALIDARDESCMAXIMO" +
                            ",VALIDARDESCIMPORTE = @VALIDARDESCIMPORTE,VALIDARREIMPRIMIR = @VALIDARREIMPRIMIR,VALIDARQUITARPROD = @VALIDARQUITARPROD" +
                            ",VALIDARELIMVTAG = @VALIDARELIMVTAG" +
                            " WHERE " +
                            " IDUSUARIO = @IDUSUARIO ";

                    // With the flag set the update is limited to the item's application as well as
                    // its id; without it every row with that IDUSUARIO, in any application, is
                    // updated.
                    if (ralveTiaEsActivo)
                    {
                        strSQL = strSQL + " AND IDAPLICACION = @IDAPLICACION;";
                        cmd = new SqlCommand(strSQL, conn);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
                    }
                    else
                    {
                        cmd = new SqlCommand(strSQL, conn);
                    }
                    
                    cmd.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
                    // Adds all the SET parameters; the WHERE parameters were added just above, and
                    // none of the names overlap.
                    ToSql(item, ref cmd);

                    // The connection was opened before the command was built, which is valid
                    // because the command only needs an open connection when it executes.
                    result = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Deletes record from database.
        /// </summary>
        public static int Delete(int id, string connString, Guid usuarioIdApp)
        {
            // Returns the number of rows affected, 0 when no row matched or a SqlException was
            // caught. Other exception types reach the caller.
            int afectados = 0;
            string strSQL = "";

            // A user referenced by stock, purchase or sale records is only deactivated by setting
            // ACTIVO to 0, so the row those records point to stays in place; otherwise it is
            // removed. Both statements are limited to the given application.
            if (usuarioVenta(id, usuarioIdApp, connString))
            {
                strSQL = "UPDATE TBAUSUARIO SET ACTIVO = 0 WHERE IDUSUARIO = @IDUSUARIO AND IDAPLICACION = @IDAPLICACION";
            }
            else
            {
                strSQL = "DELETE FROM TBAUSUARIO WHERE IDUSUARIO = @IDUSUARIO AND IDAPLICACION = @IDAPLICACION";
            }

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    cmd.Parameters.AddWithValue("@IDUSUARIO", id);
                    // Both statements use the same two parameters, so one binding serves whichever
                    // text was chosen.
                    cmd.Parameters.AddWithValue("@IDAPLICACION", usuarioIdApp);
                    conn.Open();
                    afectados = cmd.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught; the method returns 0.
                System.Console.Write(ex.Message);
            }
            return afectados;
        }

        /// <summary>
        /// Consulta en las tablas correspondientes si el usuario a sido utilizado en alguna transacción de venta
        /// </summary>
        public static bool usuarioVenta(int idUsuario, Guid usuarioIdApp, string connString)
        {
            // Defaults to false: no usage found means the user can be deleted outright.
            bool existeVenta = false;

            // Returns the user's row only when the user exists in this application and at least
            // one of TBAKARDEX, TBAALMMOV or TBACOMPRA (by IDUSUARIO), or TBAVENTA (by IDCAJERO),
            // has a row for the same user and USUARIOIDAPP. A user absent from the table yields no
            // row and false, and Delete's DELETE then affects 0 rows.
            string strSQL = " SELECT * FROM TBAUSUARIO " +
                        " WHERE IDUSUARIO = @IDUSUARIO AND IDAPLICACION = @IDAPLICACION" +
                        " AND ( ((SELECT COUNT(*) FROM TBAKARDEX WHERE TBAKARDEX.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBAKARDEX.USUARIOIDAPP = TBAUSUARIO.IDAPLICACION) > 0) " +
                        " OR ((SELECT COUNT(*) FROM TBAALMMOV WHERE TBAALMMOV.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBAALMMOV.USUARIOIDAPP = TBAUSUARIO.IDAPLICACION) > 0) " +
                        " OR ((SELECT COUNT(*) FROM TBACOMPRA WHERE TBACOMPRA.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBACOMPRA.USUARIOIDAPP = TBAUSUARIO.IDAPLICACION) > 0) " +
                        " OR ((SELECT COUNT(*) FROM TBAVENTA WHERE TBAVENTA.IDCAJERO = TBAUSUARIO.IDUSUARIO AND TBAVENTA.USUARIOIDAPP = TBAUSUARIO.IDAPLICACION) > 0))";

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand(strSQL, conn);
                    cmd.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                    cmd.Parameters.AddWithValue("@IDAPLICACION", usuarioIdApp);
                    conn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    // Finding any row is enough; its contents are ignored.
                    while (dr.Read())
                    {
                        existeVenta = true;
                    }
                }
            }
            catch (SqlException)
            {
                // A failed check counts as used, so Delete falls back to deactivating the user
                // rather than removing the row.
                existeVenta = true;
            }

            return existeVenta;
        }

        /// <summary>
        /// Converts from business entity to sql parameters.
        /// </summary>
        private static void ToSql(Usuario item, ref SqlCommand qry, bool esRalveTiaHabilitado = false)
        {
            // Adds one parameter for each SET or VALUES name used by Insert and Update, except
            // IDUSUARIO and IDAPLICACION, which the callers add. Empty strings are sent as DBNull
            // just like null ones, so an empty NOMBRE is stored as NULL, not as an empty string.
            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.APELLIDO))
                qry.Parameters.AddWithValue("@APELLIDO", item.APELLIDO);
            else
                qry.Parameters.AddWithValue("@APELLIDO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.USUARIO))
                qry.Parameters.AddWithValue("@USUARIO", item.USUARIO);
            else
                qry.Parameters.AddWithValue("@USUARIO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.DOMICILIO))
                qry.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO);
            else
                qry.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.TELEFONO))
                qry.Parameters.AddWithValue("@TELEFONO", item.TELEFONO);
            else
                qry.Parameters.AddWithValue("@TELEFONO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CONTRASENIA))
                qry.Parameters.AddWithValue("@CONTRASENIA", item.CONTRASENIA);
            else
                qry.Parameters.AddWithValue("@CONTRASENIA", DBNull.Value);

            // Nullable values follow a HasValue rule: a present value is bound as it is, and an
            // absent one as DBNull, which stores NULL.
            if (item.ACTIVO.HasValue)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);

            if (item.VALIDACIONESCAJA.HasValue)
                qry.Parameters.AddWithValue("@VALIDACIONESCAJA", item.VALIDACIONESCAJA);
            else
                qry.Parameters.AddWithValue("@VALIDACIONESCAJA", DBNull.Value);

            if (item.SOLOMESA.HasValue)
                qry.Parameters.AddWithValue("@SOLOMESA", item.SOLOMESA);
            else
                qry.Parameters.AddWithValue("@SOLOMESA", DBNull.Value);

            if (item.IDMESA.HasValue)
                qry.Parameters.AddWithValue("@IDMESA", item.IDMESA);
            else
                qry.Parameters.AddWithValue("@IDMESA", DBNull.Value);

            if (item.EPRECIO1.HasValue)
                qry.Parameters.AddWithValue("@EPRECIO1", item.EPRECIO1);
            else
                qry.Parameters.AddWithValue("@EPRECIO1", DBNull.Value);

            if (item.EPRECIO2.HasValue)
                qry.Parameters.AddWithValue("@EPRECIO2", item.EPRECIO2);
            else
                qry.Parameters.AddWithValue("@EPRECIO2", DBNull.Value);

            if (item.EPRECIO3.HasValue)
                qry.Parameters.AddWithValue("@EPRECIO3", item.EPRECIO3);
            else
                qry.Parameters.AddWithValue("@EPRECIO3", DBNull.Value);

            if (item.EPRECIO4.HasValue)
                qry.Parameters.AddWithValue("@EPRECIO4", item.EPRECIO4);
            else
                qry.Parameters.AddWithValue("@EPRECIO4", DBNull.Value);

            if (item.EPRECIO5.HasValue)
                qry.Parameters.AddWithValue("@EPRECIO5", item.EPRECIO5);
            else
                qry.Parameters.AddWithValue("@EPRECIO5", DBNull.Value);

            if (item.CANCELACIONES.HasValue)
                qry.Parameters.AddWithValue("@CANCELACIONES", item.CANCELACIONES);
            else
                qry.Parameters.AddWithValue("@CANCELACIONES", DBNull.Value);

            if (item.DEVOLUCIONES.HasValue)
                qry.Parameters.AddWithValue("@DEVOLUCIONES", item.DEVOLUCIONES);
            else
                qry.Parameters.AddWithValue("@DEVOLUCIONES", DBNull.Value);

            if (item.REEMBOLSOS.HasValue)
                qry.Parameters.AddWithValue("@REEMBOLSOS", item.REEMBOLSOS);
            else
                qry.Parameters.AddWithValue("@REEMBOLSOS", DBNull.Value);

            if (item.RETIROS.HasValue)
                qry.Parameters.AddWithValue("@RETIROS", item.RETIROS);
            else
                qry.Parameters.AddWithValue("@RETIROS", DBNull.Value);

            if (item.ESSUPERVISORPOS.HasValue)
                qry.Parameters.AddWithValue("@ESSUPERVISORPOS", item.ESSUPERVISORPOS);
            else
                qry.Parameters.AddWithValue("@ESSUPERVISORPOS", DBNull.Value);

            if (item.ESTIPOROL.HasValue)
                qry.Parameters.AddWithValue("@ESTIPOROL", item.ESTIPOROL);
            else
                qry.Parameters.AddWithValue("@ESTIPOROL", DBNull.Value);

            if (item.IDPUESTO.HasValue)
                qry.Parameters.AddWithValue("@IDPUESTO", item.IDPUESTO);
            else
                qry.Parameters.AddWithValue("@IDPUESTO", DBNull.Value);

            if (item.IDSUCURSAL.HasValue)
                qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);

            // EMAIL follows the string rule, so an empty e-mail is stored as NULL;
            // ValoresUsuarioDuplicados likewise treats blank e-mails as never duplicated.
            if (!string.IsNullOrEmpty(item.EMAIL))
                qry.Parameters.AddWithValue("@EMAIL", item.EMAIL);
            else
                qry.Parameters.AddWithValue("@EMAIL", DBNull.Value);

            if (item.VALIDARAPERTURACAJON.HasValue)
                qry.Parameters.AddWithValue("@VALIDARAPERTURACAJON", item.VALIDARAPERTURACAJON);
            else
                qry.Parameters.AddWithValue("@VALIDARAPERTURACAJON", DBNull.Value);

            if (item.VALIDARDEPOSITO.HasValue)
                qry.Parameters.AddWithValue("@VALIDARDEPOSITO", item.VALIDARDEPOSITO);
            else
                qry.Parameters.AddWithValue("@VALIDARDEPOSITO", DBNull.Value);

            if (item.VALIDARRETIRO.HasValue)
                qry.Parameters.AddWithValue("@VALIDARRETIRO", item.VALIDARRETIRO);
            else
                qry.Parameters.AddWithValue("@VALIDARRETIRO", DBNull.Value);

            if (item.VALIDARMOVCAJA.HasValue)
                qry.Parameters.AddWithValue("@VALIDARMOVCAJA", item.VALIDARMOVCAJA);
            else
                qry.Parameters.AddWithValue("@VALIDARMOVCAJA", DBNull.Value);

            if (item.VALIDARPRECIO.HasValue)
                qry.Parameters.AddWithValue("@VALIDARPRECIO", item.VALIDARPRECIO);
            else
                qry.Parameters.AddWithValue("@VALIDARPRECIO", DBNull.Value);

            if (item.VALIDARDEVOLUCION.HasValue)
                qry.Parameters.AddWithValue("@VALIDARDEVOLUCION", item.VALIDARDEVOLUCION);
            else
                qry.Parameters.AddWithValue("@VALIDARDEVOLUCION", DBNull.Value);

            if (item.VALIDARCANCELAR.HasValue)
                qry.Parameters.AddWithValue("@VALIDARCANCELAR", item.VALIDARCANCELAR);
            else
                qry.Parameters.AddWithValue("@VALIDARCANCELAR", DBNull.Value);

            if (item.VALIDARDESHACER.HasValue)
                qry.Parameters.AddWithValue("@VALIDARDESHACER", item.VALIDARDESHACER);
            else
                qry.Parameters.AddWithValue("@VALIDARDESHACER", DBNull.Value);

            if (item.VALIDARDESCMAXIMO.HasValue)
                qry.Parameters.AddWithValue("@VALIDARDESCMAXIMO", item.VALIDARDESCMAXIMO);
            else
                qry.Parameters.AddWithValue("@VALIDARDESCMAXIMO", DBNull.Value);

            if (item.VALIDARDESCIMPORTE.HasValue)
                qry.Parameters.AddWithValue("@VALIDARDESCIMPORTE", item.VALIDARDESCIMPORTE);
            else
                qry.Parameters.AddWithValue("@VALIDARDESCIMPORTE", DBNull.Value);

            if (item.VALIDARREIMPRIMIR.HasValue)
                qry.Parameters.AddWithValue("@VALIDARREIMPRIMIR", item.VALIDARREIMPRIMIR);
            else
                qry.Parameters.AddWithValue("@VALIDARREIMPRIMIR", DBNull.Value);

            if (item.VALIDARQUITARPROD.HasValue)
                qry.Parameters.AddWithValue("@VALIDARQUITARPROD", item.VALIDARQUITARPROD);
            else
                qry.Parameters.AddWithValue("@VALIDARQUITARPROD", DBNull.Value);

            if (item.VALIDARELIMVTAG.HasValue)
                qry.Parameters.AddWithValue("@VALIDARELIMVTAG", item.VALIDARELIMVTAG);
            else
                qry.Parameters.AddWithValue("@VALIDARELIMVTAG", DBNull.Value);
        }

        /// <summary>
        /// Convierte de Sql a entidad de negocio.
        /// </summary>
        public static Usuario ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado = false)
        {
            // Builds a Usuario from the reader's current row, so the caller must already have
            // called Read. Columns are read by name, so their order in the select lists does not
            // matter, but every name read without a HasColumn check must be present or the indexer
            // throws.
            var item = new Usuario();

            // IDUSUARIO is parsed without a DBNull check, so it must be non-null in every row.
            item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());

            // A NULL text column leaves the matching property unassigned.
            if (reader["NOMBRE"] != DBNull.Value)
                item.NOMBRE = reader["NOMBRE"].ToString();

            if (reader["APELLIDO"] != DBNull.Value)
                item.APELLIDO = reader["APELLIDO"].ToString();

            if (reader["USUARIO"] != DBNull.Value)
                item.USUARIO = reader["USUARIO"].ToString();

            if (reader["DOMICILIO"] != DBNull.Value)
                item.DOMICILIO = reader["DOMICILIO"].ToString();

            if (reader["TELEFONO"] != DBNull.Value)
                item.TELEFONO = reader["TELEFONO"].ToString();

            if (reader["EMAIL"] != DBNull.Value)
                item.EMAIL = reader["EMAIL"].ToString();

            if (reader["NOMBRE"] != DBNull.Value)
                item.NOMBRE = reader["NOMBRE"].ToString();

            if (reader["OBSERVACIONES"] != DBNull.Value)
                item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();

            if (reader["CONTRASENIA"] != DBNull.Value)
                item.CONTRASENIA = reader["CONTRASENIA"].ToString();

            // Numeric flag columns are parsed as short through their text, e.g. -1 becomes
            // (short)-1; a value outside the short range makes short.Parse throw.
            if (reader["ACTIVO"] != DBNull.Value)
                item.ACTIVO = short.Parse(reader["ACTIVO"].ToString());

            if (reader["VALIDACIONESCAJA"] != DBNull.Value)
                item.VALIDACIONESCAJA = short.Parse(reader["VALIDACIONESCAJA"].ToString());

            if (reader["SOLOMESA"] != DBNull.Value)
                item.SOLOMESA = short.Parse(reader["SOLOMESA"].ToString());

            // IDMESA is parsed as int through its text, with NULL leaving it unset.
            if (reader["IDMESA"] != DBNull.Value)
                item.IDMESA = int.Parse(reader["IDMESA"].ToString());

            if (reader["EPRECIO1"] != DBNull.Value)
                item.EPRECIO1 = short.Parse(reader["EPRECIO1"].ToString());

            if (reader["EPRECIO2"] != DBNull.Value)
                item.EPRECIO2 = short.Parse(reader["EPRECIO2"].ToString());

            if (reader["EPRECIO3"] != DBNull.Value)
                item.EPRECIO3 = short.Parse(reader["EPRECIO3"].ToString());

            if (reader["EPRECIO4"] != DBNull.Value)
                item.EPRECIO4 = short.Parse(reader["EPRECIO4"].ToString());

            if (reader["EPRECIO5"] != DBNull.Value)
                item.EPRECIO5 = short.Parse(reader["EPRECIO5"].ToString());

            // These columns must yield text that bool.Parse accepts, "True" or "False", as a bit
            // column does; any other text throws.
            if (reader["CANCELACIONES"] != DBNull.Value)
                item.CANCELACIONES = bool.Parse(reader["CANCELACIONES"].ToString());

            if (reader["DEVOLUCIONES"] != DBNull.Value)
                item.DEVOLUCIONES = bool.Parse(reader["DEVOLUCIONES"].ToString());

            if (reader["REEMBOLSOS"] != DBNull.Value)
                item.REEMBOLSOS = bool.Parse(reader["REEMBOLSOS"].ToString());

            if (reader["RETIROS"] != DBNull.Value)
                item.RETIROS = bool.Parse(reader["RETIROS"].ToString());

            if (reader["ESSUPERVISORPOS"] != DBNull.Value)
                item.ESSUPERVISORPOS = bool.Parse(reader["ESSUPERVISORPOS"].ToString());

            if (reader["ESTIPOROL"] != DBNull.Value)
                item.ESTIPOROL = bool.Parse(reader["ESTIPOROL"].ToString());

            // IDPUESTO, IDSUCURSAL and EMAIL are checked with Helpers.HasColumn first, so a select
            // list without them (Get by id and application omits IDSUCURSAL) leaves the property
            // unset instead of failing.
            if (Helpers.HasColumn(reader, "IDPUESTO"))
            {
                if (reader["IDPUESTO"] != DBNull.Value)
                    item.IDPUESTO = int.Parse(reader["IDPUESTO"].ToString());
            }

            if (Helpers.HasColumn(reader, "IDSUCURSAL"))
            {
                if (reader["IDSUCURSAL"] != DBNull.Value)
                    item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            }

            if (Helpers.HasColumn(reader, "EMAIL"))
            {
                if (reader["EMAIL"] != DBNull.Value)
                    item.EMAIL = reader["EMAIL"].ToString();
            }

            // The VALIDAR columns have no HasColumn check, so every select list in this class
            // includes all of them.
            if (reader["VALIDARAPERTURACAJON"] != DBNull.Value)
                item.VALIDARAPERTURACAJON = bool.Parse(reader["VALIDARAPERTURACAJON"].ToString());

            if (reader["VALIDARDEPOSITO"] != DBNull.Value)
                item.VALIDARDEPOSITO = bool.Parse(reader["VALIDARDEPOSITO"].ToString());

            if (reader["VALIDARRETIRO"] != DBNull.Value)
                item.VALIDARRETIRO = bool.Parse(reader["VALIDARRETIRO"].ToString());

            if (reader["VALIDARMOVCAJA"] != DBNull.Value)
                item.VALIDARMOVCAJA = bool.Parse(reader["VALIDARMOVCAJA"].ToString());

            if (reader["VALIDARPRECIO"] != DBNull.Value)
                item.VALIDARPRECIO = bool.Parse(reader["VALIDARPRECIO"].ToString());

            if (reader["VALIDARDEVOLUCION"] != DBNull.Value)
                item.VALIDARDEVOLUCION = bool.Parse(reader["VALIDARDEVOLUCION"].ToString());

            if (reader["VALIDARCANCELAR"] != DBNull.Value)
                item.VALIDARCANCELAR = bool.Parse(reader["VALIDARCANCELAR"].ToString());

            if (reader["VALIDARDESHACER"] != DBNull.Value)
                item.VALIDARDESHACER = bool.Parse(reader["VALIDARDESHACER"].ToString());

            if (reader["VALIDARDESCMAXIMO"] != DBNull.Value)
                item.VALIDARDESCMAXIMO = bool.Parse(reader["VALIDARDESCMAXIMO"].ToString());

            if (reader["VALIDARDESCIMPORTE"] != DBNull.Value)
                item.VALIDARDESCIMPORTE = bool.Parse(reader["VALIDARDESCIMPORTE"].ToString());

            if (reader["VALIDARREIMPRIMIR"] != DBNull.Value)
                item.VALIDARREIMPRIMIR = bool.Parse(reader["VALIDARREIMPRIMIR"].ToString());

            if (reader["VALIDARQUITARPROD"] != DBNull.Value)
                item.VALIDARQUITARPROD = bool.Parse(reader["VALIDARQUITARPROD"].ToString());

            if (reader["VALIDARELIMVTAG"] != DBNull.Value)
                item.VALIDARELIMVTAG = bool.Parse(reader["VALIDARELIMVTAG"].ToString());

            // IDAPLICACION is read only when the flag is true, so any caller passing true must
            // select that column.
            if (esRalveTiaHabilitado)
            {
                if (reader["IDAPLICACION"] != DBNull.Value)
                    item.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());
                // Joins the two ids with a slash: user 15 gives "15/" followed by the Guid's text.
                // A NULL IDAPLICACION leaves IDAPLICACION unset, and DBNull's text is empty, so
                // the result is "15/".
                item.IDCOMPUESTO = reader["IDUSUARIO"].ToString() + "/" + reader["IDAPLICACION"].ToString();
            }

            // The entity takes its values from the current row only; the reader itself is not
            // advanced or closed here.
            return item;
        }
    }
}
