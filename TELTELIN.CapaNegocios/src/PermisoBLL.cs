/*
 * Reads per-user, per-form permission rows from TBAPERMISO over a new SqlConnection each time and
 * turns them into Permiso entities. GetPermisos is the main path. It filters by user and form, and
 * also by USUARIOIDAPP when ralveTiaEsActivo is true. It maps the row through ToEntity and sets
 * Respuesta to a denial message for the requested action, or builds an all-false Permiso when no
 * row matches. GetPermisosDECLINADO wraps the same query in a batch that first inserts an
 * all-false row when none exists, and GetPermisosProvisional11082021 only maps the row and writes
 * no message. ToSql goes the other way, binding an entity's fields as command parameters.
 */
using TELTELIN.CapaDatos;
using TELTELIN.CapaDatos.Entities;
using System;
using System.Data.SqlClient;

namespace TELTELIN.CapaNegocios
{
    /// <summary>
    /// All members are static and the class has no fields, so no state is shared between calls.
    /// Each query method opens and disposes its own connection, so the methods can be called in any
    /// order.
    /// </summary>
    public class PermisoBLL
    {
        /// <summary>
        /// Busca Permisos para el frm solicitado.
        /// Se hace la doble verificacion, ya que si tiene permiso pero el usuario no es del mismo ID APlicacion, significa que no es el mismo usuartio en el CloudServer, 
        /// por tanto se lo sigue tratando como un usuarion independuiente. Con lo cual queda sin permisos.
        /// Cuando en un servidor se configura para que todos sus usuarios uuen el CloudServer, lo primero que realiza el progarme es hacer que todos tengan el mismo USUARIOIDAPP
        /// Entonces el usuario queda con los permisos que tenia anteriormentye del CloudServer
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <param name="idFrm"></param>
        /// <param name="connString"></param>
        /// <param name="ralveTiaEsActivo"></param>
        /// <param name="usuarioIdApp"></param>
        /// <param name="permisoSolicitado"></param>
        /// <returns></returns>
        public static Permiso GetPermisos(int idUsuario, int idFrm, string connString,
                                          bool ralveTiaEsActivo, Guid? usuarioIdApp, PermisoEnum permisoSolicitado)
        {
            // Stays null until a row is read; the null check after the loop relies on this to tell
            // that no row matched.
            Permiso permiso = null;
            string strSQL = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();
                    strSQL = "SELECT IDPERMISO,IDUSUARIO,IDFRM,ABRIR,CORTEZ,EDITAR,CAMBIOS,CANCELAR,ELIMINAR,IDAPLICACION,USUARIOIDAPP " +
                            "FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO AND IDFRM = @IDFRM";
                    // With ralveTiaEsActivo, a row for the same user and form but a different
                    // USUARIOIDAPP is not found, so the lookup ends in the no-row branch and
                    // access is denied.
                    if (ralveTiaEsActivo) strSQL += " AND USUARIOIDAPP = @USUARIOIDAPP";

                    SqlCommand cmdSQL = new SqlCommand(strSQL, sqlConnection);
                    cmdSQL.Parameters.AddWithValue("IDFRM", idFrm);
                    cmdSQL.Parameters.AddWithValue("IDUSUARIO", idUsuario);
                    if (ralveTiaEsActivo)
                    {
                        // A null usuarioIdApp is sent as DBNull. The WHERE compares with =, which
                        // under SQL Server's default ANSI_NULLS setting matches no row, so the
                        // caller gets the all-false fallback.
                        cmdSQL.Parameters.AddWithValue("USUARIOIDAPP", (object)usuarioIdApp ?? DBNull.Value);
                    }

                    SqlDataReader reader = cmdSQL.ExecuteReader();
                    // If several rows match, each one overwrites permiso, so the last row read
                    // wins.
                    while (reader.Read())
                    {
                        // For a plain SELECT, RecordsAffected is -1, so every row read here is
                        // mapped.
                        if (reader.RecordsAffected == -1)
                        {
                            permiso = ToEntity(reader);
                            // Respuesta is set only when the requested flag is false. For example,
                            // EDITAR requested on a row whose EDITAR is false gives the edit
                            // denial text, while EDITAR true leaves Respuesta at the entity's
                            // default. A permisoSolicitado outside these six values also leaves it
                            // untouched.
                            if (PermisoEnum.ABRIR == permisoSolicitado && permiso.ABRIR == false)
                                permiso.Respuesta = "No tiene permiso para abrir esta pantalla.";
                            else if (PermisoEnum.CORTEZ == permisoSolicitado && permiso.CORTEZ == false)
                                permiso.Respuesta = "No tiene permiso para realizar esta acción";
                            else if (PermisoEnum.EDITAR == permisoSolicitado && permiso.EDITAR == false)
                                permiso.Respuesta = "No tiene permiso para editar.";
                            else if (PermisoEnum.CAMBIOS == permisoSolicitado && permiso.CAMBIOS == false)
                                permiso.Respuesta = "No tiene permiso para hacer cambios.";
                            else if (PermisoEnum.CANCELAR == permisoSolicitado && permiso.CANCELAR == false)
                                permiso.Respuesta = "No tiene permiso para cancelar.";
                            else if (PermisoEnum.ELIMINAR == permisoSolicitado && permiso.ELIMINAR == false)
                                permiso.Respuesta = "No tiene permiso para eliminar.";
                        }
                    }

                    // No matching row: a denied Permiso is built here, so this method returns a
                    // non-null entity whenever it does not throw.
                    if (permiso == null)
                    {
                        permiso = new Permiso();
                        // Here the message depends only on the requested action. CORTEZ is the one
                        // action that gets an empty Respuesta instead of a denial text, even
                        // though its flag below is set false.
                        if (PermisoEnum.ABRIR == permisoSolicitado)
                            permiso.Respuesta = "No tiene permiso para abrir esta pantalla.";
                        else if (PermisoEnum.CORTEZ == permisoSolicitado)
                            permiso.Respuesta = ""; //El usuario aca puede comprar productos porque es de natiraleza de venta, no lo vamos restringir
                        else if (PermisoEnum.EDITAR == permisoSolicitado)
                            permiso.Respuesta = "No tiene permiso para editar.";
                        else if (PermisoEnum.CAMBIOS == permisoSolicitado)
                            permiso.Respuesta = "No tiene permiso para hacer cambios.";
                        else if (PermisoEnum.CANCELAR == permisoSolicitado)
                            permiso.Respuesta = "No tiene permiso para cancelar.";
                        else if (PermisoEnum.ELIMINAR == permisoSolicitado)
                            permiso.Respuesta = "No tiene permiso para eliminar.";

                        // All six flags are set false explicitly, so a caller that reads the flags
                        // instead of Respuesta also sees no permission.
                        permiso.ABRIR = false;
                        permiso.CORTEZ = false;
                        permiso.EDITAR = false;
                        permiso.CAMBIOS = false;
                        permiso.CANCELAR = false;
                        permiso.ELIMINAR = false;

                        if (ralveTiaEsActivo)
                        {
                            // No row exists to take the app user id from, so it is copied from the
                            // argument. IDPERMISO, IDUSUARIO, IDFRM and IDAPLICACION are not
                            // filled in.
                            permiso.USUARIOIDAPP = usuarioIdApp;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return permiso;
        }
        /// <summary>
        /// DECLINADO 09 08 2021
        /// Busca los permisos de la operacion solicitada.
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <param name="idFrm"></param>
        /// <param name="connString"></param>
        /// <param name="ralveTiaEsActivo"></param>
        /// <param name="usuarioIdApp"></param>
        /// <param name="idAplicacion"></param>
        /// <param name="permisoSolicitado"></param>
        /// <returns></returns>
        public static Permiso GetPermisosDECLINADO(int idUsuario, int idFrm, string connString,
                                                   bool ralveTiaEsActivo, Guid? usuarioIdApp, Guid? idAplicacion, PermisoEnum permisoSolicitado)
        {
            Permiso permiso = null;
            string strSQL = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();

                    // Builds one batch. If no row exists for the user and form (and for the app
                    // user when ralveTiaEsActivo is true), it inserts one with every flag false
                    // and returns its new identity. Otherwise it returns the existing row's
                    // columns.
                    strSQL = "IF NOT EXISTS(SELECT IDPERMISO FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO AND IDFRM = @IDFRM";
                    if (ralveTiaEsActivo) strSQL += " AND USUARIOIDAPP = @USUARIOIDAPP";
                    strSQL += ") BEGIN " +
                              "INSERT TBAPERMISO (IDUSUARIO,IDFRM,ABRIR,CORTEZ,EDITAR,CAMBIOS,CANCELAR,ELIMINAR,IDAPLICACION,USUARIOIDAPP) " +
                              "VALUES (@IDUSUARIO,@IDFRM,@ABRIR,@CORTEZ,@EDITAR,@CAMBIOS,@CANCELAR,@ELIMINAR,@IDAPLICACION,@USUARIOIDAPP) " +
                              "SELECT SCOPE_IDENTITY(); " +
                              "END ELSE BEGIN " +
                              "SELECT IDPERMISO, IDUSUARIO, IDFRM, ABRIR, CORTEZ, EDITAR, CAMBIOS, CANCELAR, ELIMINAR, IDAPLICACION, USUARIOIDAPP " +
                              "FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO AND IDFRM = @IDFRM";
                    // The closing END must be appended on both paths. The USUARIOIDAPP filter in
                    // the ELSE SELECT appears only when ralveTiaEsActivo is true, matching the IF
                    // NOT EXISTS test.
                    if (ralveTiaEsActivo) strSQL += " AND USUARIOIDAPP = @USUARIOIDAPP END";
                    else strSQL += " END";
                    SqlCommand cmdSQL = new SqlCommand(strSQL, sqlConnection);
                    cmdSQL.Parameters.AddWithValue("IDFRM", idFrm);
                    cmdSQL.Parameters.AddWithValue("IDUSUARIO", idUsuario);
                    cmdSQL.Parameters.AddWithValue("ABRIR", false); //PorDefecto no lo dejamos nada desde CloudServer
                    cmdSQL.Parameters.AddWithValue("CORTEZ", false);
                    cmdSQL.Parameters.AddWithValue("EDITAR", false);
                    cmdSQL.Parameters.AddWithValue("CAMBIOS", false);
                    cmdSQL.Parameters.AddWithValue("CANCELAR", false);
                    cmdSQL.Parameters.AddWithValue("ELIMINAR", false);
                    // Both app ids are always bound because the INSERT names them. Without
                    // ralveTiaEsActivo, a newly inserted row stores NULL in both columns.
                    if (ralveTiaEsActivo)
                    {
                        cmdSQL.Parameters.AddWithValue("IDAPLICACION", idAplicacion);
                        cmdSQL.Parameters.AddWithValue("USUARIOIDAPP", usuarioIdApp);
                    }
                    else
                    {
                        cmdSQL.Parameters.AddWithValue("IDAPLICACION", DBNull.Value);
                        cmdSQL.Parameters.AddWithValue("USUARIOIDAPP", DBNull.Value);
                    }

                    SqlDataReader reader = cmdSQL.ExecuteReader();
                    // The batch yields one result set on either path: the existing row, or the
                    // single SCOPE_IDENTITY() value after an insert.
                    while (reader.Read())
                    {
                        // When the reader reports a count other than -1, as can happen after the
                        // INSERT, the row holds only the new identity. ToEntity would fail on it
                        // because IDPERMISO and the other named columns are absent, so it goes to
                        // the else branch.
                        if (reader.RecordsAffected == -1)
                        {
                            permiso = ToEntity(reader);
                            if (PermisoEnum.ABRIR == permisoSolicitado && permiso.ABRIR == false)
                                permiso.Respuesta = "No tiene permiso para abrir esta pantalla.";
                            else if (PermisoEnum.CORTEZ == permisoSolicitado && permiso.CORTEZ == false)
                                permiso.Respuesta = "No tiene permiso para realizar esta acción";
                            else if (PermisoEnum.EDITAR == permisoSolicitado && permiso.EDITAR == false)
                                permiso.Respuesta = "No tiene permiso para editar.";
                            else if (PermisoEnum.CAMBIOS == permisoSolicitado && permiso.CAMBIOS == false)
                                permiso.Respuesta = "No tiene permiso para hacer cambios.";
                            else if (PermisoEnum.CANCELAR == permisoSolicitado && permiso.CANCELAR == false)
                                permiso.Respuesta = "No tiene permiso para cancelar.";
                            else if (PermisoEnum.ELIMINAR == permisoSolicitado && permiso.ELIMINAR == false)
                                permiso.Respuesta = "No tiene permiso para eliminar.";
                        }
                        else
                        {
                            // A freshly inserted row has every flag false, so the entity is built
                            // in memory with the same all-false values and messages that
                            // GetPermisos uses when no row is found. Its IDPERMISO is not taken
                            // from the returned identity.
                            permiso = new Permiso();
                            if (PermisoEnum.ABRIR == permisoSolicitado)
                                permiso.Respuesta = "No tiene permiso para abrir esta pantalla.";
                            else if (PermisoEnum.CORTEZ == permisoSolicitado)
                                permiso.Respuesta = ""; //El usuario aca puede comprar productos porque es de natiraleza de venta, no lo vamos restringir
                            else if (PermisoEnum.EDITAR == permisoSolicitado)
                                permiso.Respuesta = "No tiene permiso para editar.";
                            else if (PermisoEnum.CAMBIOS == permisoSolicitado)
                                permiso.Respuesta = "No tiene permiso para hacer cambios.";
                            else if (PermisoEnum.CANCELAR == permisoSolicitado)
                                permiso.Respuesta = "No tiene permiso para cancelar.";
                            else if (PermisoEnum.ELIMINAR == permisoSolicitado)
                                permiso.Respuesta = "No tiene permiso para eliminar.";

                            permiso.ABRIR = false;
                            permiso.CORTEZ = false;
                            permiso.EDITAR = false;
                            permiso.CAMBIOS = false;
                            permiso.CANCELAR = false;
                            permiso.ELIMINAR = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return permiso;
        }

        /// <summary>
        /// 11 08 2021 PROVISONAL
        /// Busca los permisos de la operacion solicitada.
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <param name="idFrm"></param>
        /// <param name="connString"></param>
        /// <param name="ralveTiaEsActivo"></param>
        /// <param name="usuarioIdApp"></param>
        /// <returns></returns>
        public static Permiso GetPermisosProvisional11082021(int idUsuario, int idFrm, string connString, bool ralveTiaEsActivo, Guid? usuarioIdApp)
        {
            Permiso permiso = null;
            string strSQL = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();
                    strSQL = "SELECT IDPERMISO,IDUSUARIO,IDFRM,ABRIR,CORTEZ,EDITAR,CAMBIOS,CANCELAR,ELIMINAR,IDAPLICACION,USUARIOIDAPP " +
                            "FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO AND IDFRM = @IDFRM";
                    if (ralveTiaEsActivo) strSQL += " AND USUARIOIDAPP = @USUARIOIDAPP";

                    SqlCommand cmdSQL = new SqlCommand(strSQL, sqlConnection);
                    cmdSQL.Parameters.AddWithValue("IDUSUARIO", idUsuario);
                    cmdSQL.Parameters.AddWithValue("IDFRM", idFrm);
                    // Same null-to-DBNull binding as GetPermisos. The parameters are added in a
                    // different order, but they are matched to the SQL by name.
                    if (ralveTiaEsActivo) cmdSQL.Parameters.AddWithValue("USUARIOIDAPP", (object)usuarioIdApp ?? DBNull.Value);
                    SqlDataReader reader = cmdSQL.ExecuteReader();
                    while (reader.Read())
                    {
                        // No Respuesta is filled in here, so the caller gets only the stored
                        // flags; with several matching rows the last one wins.
                        permiso = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Returns null when no row matches, unlike GetPermisos, so callers must check for null
            // before reading flags.
            return permiso;
        }

        /// <summary>
        /// Maps the reader's current row by column name, so the query must select all eleven
        /// columns that GetPermisos lists; a missing column makes the indexer throw.
        /// </summary>
        private static Permiso ToEntity(SqlDataReader reader)
        {
            Permiso item = new Permiso();

            // The ids are converted through their text form. A NULL id prints as an empty string,
            // and int.Parse then throws FormatException.
            item.IDPERMISO = int.Parse(reader["IDPERMISO"].ToString());
            item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            item.IDFRM = int.Parse(reader["IDFRM"].ToString());
            // Flags that are NULL in the database keep the entity's default. A boolean column
            // value prints as True or False, which is the text bool.Parse accepts.
            if (reader["ABRIR"] != DBNull.Value) item.ABRIR = bool.Parse(reader["ABRIR"].ToString());
            if (reader["EDITAR"] != DBNull.Value) item.EDITAR = bool.Parse(reader["EDITAR"].ToString());
            if (reader["CORTEZ"] != DBNull.Value) item.CORTEZ = bool.Parse(reader["CORTEZ"].ToString());
            if (reader["CAMBIOS"] != DBNull.Value) item.CAMBIOS = bool.Parse(reader["CAMBIOS"].ToString());
            if (reader["CANCELAR"] != DBNull.Value) item.CANCELAR = bool.Parse(reader["CANCELAR"].ToString());
            if (reader["ELIMINAR"] != DBNull.Value) item.ELIMINAR = bool.Parse(reader["ELIMINAR"].ToString());
            // Guid columns round-trip through their string form; NULL leaves the property unset.
            if (reader["IDAPLICACION"] != DBNull.Value) item.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());
            if (reader["USUARIOIDAPP"] != DBNull.Value) item.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());

            return item;
        }

        /// <summary>
        /// Binds the same ten parameter names that the INSERT in GetPermisosDECLINADO uses, taking
        /// each value from the entity and sending DBNull.Value wherever a property is null. The
        /// command is passed by ref, but only its Parameters collection is changed.
        /// </summary>
        private static void ToSql(Permiso item, ref SqlCommand sqlCmd, bool esRalveTiaActivo)
        {
            if (item.IDUSUARIO != null) sqlCmd.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO); else sqlCmd.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);
            if (item.IDFRM != null) sqlCmd.Parameters.AddWithValue("@IDFRM", item.IDFRM); else sqlCmd.Parameters.AddWithValue("@IDFRM", DBNull.Value);
            if (item.ABRIR != null) sqlCmd.Parameters.AddWithValue("@ABRIR", item.ABRIR); else sqlCmd.Parameters.AddWithValue("@ABRIR", DBNull.Value);
            if (item.EDITAR != null) sqlCmd.Parameters.AddWithValue("@EDITAR", item.EDITAR); else sqlCmd.Parameters.AddWithValue("@EDITAR", DBNull.Value);
            if (item.CORTEZ != null) sqlCmd.Parameters.AddWithValue("@CORTEZ", item.CORTEZ); else sqlCmd.Parameters.AddWithValue("@CORTEZ", DBNull.Value);
            if (item.CAMBIOS != null) sqlCmd.Parameters.AddWithValue("@CAMBIOS", item.CAMBIOS); else sqlCmd.Parameters.AddWithValue("@CAMBIOS", DBNull.Value);
            if (item.CANCELAR != null) sqlCmd.Parameters.AddWithValue("@CANCELAR", item.CANCELAR); else sqlCmd.Parameters.AddWithValue("@CANCELAR", DBNull.Value);
            if (item.ELIMINAR != null) sqlCmd.Parameters.AddWithValue("@ELIMINAR", item.ELIMINAR); else sqlCmd.Parameters.AddWithValue("@ELIMINAR", DBNull.Value);
            // The two app ids are sent only when esRalveTiaActivo is true; otherwise they go as
            // NULL even if the entity holds values.
            if (item.IDAPLICACION != null && esRalveTiaActivo) sqlCmd.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION); else sqlCmd.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            if (item.USUARIOIDAPP != null && esRalveTiaActivo) sqlCmd.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP); else sqlCmd.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
        }
    }    // Fin class
}
