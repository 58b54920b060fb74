/*
 * Maps user form permissions between the SQL Server tables TBAPERMISO and TBAFRM and Permiso
 * objects. Apart from the constructor, every public method is static, and the query methods each
 * open their own SqlConnection from the connString argument and run one parameterized command.
 * Most read methods turn each row into a Permiso through ToEntity, while the two TBAFRM-only
 * queries fill Permiso by hand. The write methods fill their parameters through ToSql, which
 * stores each flag as 0 or -1, and ToEntity reads any nonzero value back as true. The query
 * methods catch exceptions (Delete catches only SqlException), write the message to the console
 * and return an empty or partial list, null or 0 instead of throwing.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Summary description for PermisoSql
    /// </summary>
    public class PermisoSql
    {
        /// <summary>
        /// Set by the constructor; the static methods below take their connection string as a
        /// parameter instead of reading this property.
        /// </summary>
        private string connString { get; set; }

        public PermisoSql(string connectionString)
        {
            this.connString = connectionString;
        }

        /// <summary>
        /// Obtener todos los permisos de la tabla TBAPERMISO
        /// </summary>
        /// <returns></returns>
        public static List<Permiso> GetAll(string connString)
        {
            // Rows are appended as they are read, so if the connection or reader fails part way,
            // the catch below returns whatever rows were already added, possibly none.
            var list = new List<Permiso>();
            try
            {
                // The using block closes the connection at the end, whether the loop finishes or
                // an exception jumps to the catch.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDPERMISO, IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR FROM TBAPERMISO";
                    SqlCommand qry = new SqlCommand(query, conn);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // This SELECT has no IDFRMPADRE, NOMBRE or DESCRIPCION column, so ToEntity
                        // leaves those properties unset for these rows.
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only written to the console, so a caller sees an error and an empty
                // table the same way, as an empty list.
                Console.Write(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Obtener todos permisos por nombre de form papa
        /// </summary>
        /// <param name="formPadre"></param>
        /// <param name="idUsuario"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<Permiso> GetAllByFRMyUsuario(string formPadre, int idUsuario, string connString, Guid usuarioIdAplicacion)
        {
            var list = new List<Permiso>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // The subquery turns the parent form name into its IDFRM, so the result holds
                    // the child forms of that parent for this user and application user, sorted by
                    // form description. If no TBAFRM row has that name, the subquery yields NULL
                    // and no rows match; if several have it, SQL Server raises an error, which the
                    // catch turns into an empty list.
                    query = @"select FRM.NOMBRE, FRM.DESCRIPCION,  IDFRMPADRE, IDPERMISO, IDUSUARIO, PER.IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, ELIMINAR, CANCELAR from TBAPERMISO PER inner join TBAFRM FRM on PER.IDFRM = FRM.IDFRM where IDFRMPADRE = (SELECT IDFRM FROM TBAFRM WHERE TBAFRM.NOMBRE = @FRMPADRE) AND PER.IDUSUARIO=@IDUSUARIO AND PER.USUARIOIDAPP=@USUARIOIDAPP order by FRM.DESCRIPCION ";
                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@FRMPADRE", formPadre);
                    qry.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdAplicacion);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // This query also selects NOMBRE, DESCRIPCION and IDFRMPADRE, so ToEntity
                        // fills those through its HasColumn checks as well as the permission
                        // columns.
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Obtener todos los forms hijos por id de FRM padre
        /// </summary>
        /// <param name="idFrm"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<Permiso> GetAllByFRM(int idFrm, string connString)
        {
            var list = new List<Permiso>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // Reads form definitions from TBAFRM, not permissions: the resulting Permiso
                    // objects carry only the form id, name, description and parent id, and their
                    // permission fields are left unset.
                    query = "SELECT IDFRM, NOMBRE, DESCRIPCION, IDFRMPADRE FROM TBAFRM WHERE IDFRMPADRE = @IDFRMPADRE";
                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@IDFRMPADRE", idFrm);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // Built by hand because ToEntity indexes IDPERMISO, IDUSUARIO and the flag
                        // columns by name, and this reader has none of them, so those lookups
                        // would throw.
                        Permiso item = new Permiso();
                        if (dr["IDFRM"] != DBNull.Value)
                            item.IDFRM = int.Parse(dr["IDFRM"].ToString());
                        if (Helpers.HasColumn(dr, "IDFRMPADRE"))
                        {
                            if (dr["IDFRMPADRE"] != DBNull.Value)
                                item.IDFRMPADRE = int.Parse(dr["IDFRMPADRE"].ToString());
                        }
                        if (Helpers.HasColumn(dr, "NOMBRE"))
                        {
                            if (dr["NOMBRE"] != DBNull.Value)
                                item.NOMBRE = dr["NOMBRE"].ToString();
                        }
                        if (Helpers.HasColumn(dr, "DESCRIPCION"))
                        {
                            if (dr["DESCRIPCION"] != DBNull.Value)
                                item.DESCRIPCION = dr["DESCRIPCION"].ToString();
                        }
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Obtener todos los forms que tienen form padre
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<Permiso> GetAllPermisosYFRM(string connString)
        {
            var list = new List<Permiso>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // Same mapping as GetAllByFRM, but over every form that has a parent, so
                    // top-level forms whose IDFRMPADRE is NULL are left out.
                    query = "SELECT IDFRM, NOMBRE, DESCRIPCION, IDFRMPADRE FROM TBAFRM where IDFRMPADRE is not null";
                    SqlCommand qry = new SqlCommand(query, conn);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        Permiso item = new Permiso();
                        if (dr["IDFRM"] != DBNull.Value)
                            item.IDFRM = int.Parse(dr["IDFRM"].ToString());
                        if (Helpers.HasColumn(dr, "IDFRMPADRE"))
                        {
                            if (dr["IDFRMPADRE"] != DBNull.Value)
                                item.IDFRMPADRE = int.Parse(dr["IDFRMPADRE"].ToString());
                        }
                        if (Helpers.HasColumn(dr, "NOMBRE"))
                        {
                            if (dr["NOMBRE"] != DBNull.Value)
                                item.NOMBRE = dr["NOMBRE"].ToString();
                        }
                        if (Helpers.HasColumn(dr, "DESCRIPCION"))
                        {
                            if (dr["DESCRIPCION"] != DBNull.Value)
                                item.DESCRIPCION = dr["DESCRIPCION"].ToString();
                        }
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Obtener un permiso
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Permiso Get(int? id, string connString)
        {
            Permiso item = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT IDPERMISO, IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR FROM TBAPERMISO WHERE IDPERMISO = @IDPERMISO", conn);
                    qry.Parameters.AddWithValue("@IDPERMISO", id);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    // Each matching row overwrites item, so if there are duplicates the last row
                    // read wins. With no match item stays null, and Update relies on that to skip
                    // missing permissions.
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Obtener un permiso por id de usuario y de form
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="frmId"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static Permiso GetByUsuarioIdyFrm(int userId, int? frmId, string connString)
        {
            Permiso item = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Unlike GetByUsuarioIdFRMId, this lookup has no USUARIOIDAPP filter, so it
                    // can match a row belonging to any application user.
                    SqlCommand qry = new SqlCommand("SELECT IDPERMISO, IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO AND IDFRM = @IDFRM", conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", userId);
                    qry.Parameters.AddWithValue("@IDFRM", frmId);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Obtener permiso por id de usuario
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static Permiso GetByUsuarioId(int userId, string connString)
        {
            Permiso item = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Several rows can share IDUSUARIO (GetAllByUsuarioId returns them as a list),
                    // but only one Permiso comes back here. The loop keeps the last row read, and
                    // because the query has no ORDER BY, it does not fix which row that is.
                    SqlCommand qry = new SqlCommand("SELECT IDPERMISO, IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO", conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", userId);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Obtener el permiso por usuario Id y FRM Id
        /// </summary>
        /// <param name="userId">Id de usuario</param>
        /// <param name="frmId">Id de form</param>
        /// <param name="idUsuarioApp">Id de usuario de la aplicacion</param>
        /// <param name="connString">Cadena de connexion</param>
        /// <returns></returns>
        public static Permiso GetByUsuarioIdFRMId(int userId, int frmId, Guid idUsuarioApp, string connString)
        {
            Permiso item = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // All three must match: user, form and application user.
                    SqlCommand qry = new SqlCommand("SELECT IDPERMISO, IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO AND IDFRM=@IDFRM AND USUARIOIDAPP=@USUARIOIDAPP", conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", userId);
                    qry.Parameters.AddWithValue("@IDFRM", frmId);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", idUsuarioApp);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Obtener el permiso por id de usuario y nombre de frm
        /// </summary>
        /// <param name="usuarioId">Id de usuario</param>
        /// <param name="usuarioIdApp">Id de usuario de la aplicacion</param>
        /// <param name="frmNombre">Nombre de frm</param>
        /// <param name="connString">Cadena de connexion</param>
        /// <returns></returns>
        public static Permiso GetByUsuarioIdFRM(int usuarioId, Guid usuarioIdApp, string frmNombre, string connString)
        {
            Permiso item = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Joins TBAFRM so the form can be given by name instead of id.
                    // TBAPERMISO.IDFRM is qualified because both tables have IDFRM, and the reader
                    // still exposes it as IDFRM, which is the name ToEntity indexes.
                    SqlCommand qry = new SqlCommand("SELECT IDPERMISO, IDUSUARIO, TBAPERMISO.IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR FROM TBAPERMISO INNER JOIN TBAFRM ON TBAPERMISO.IDFRM = TBAFRM.IDFRM WHERE TBAPERMISO.IDUSUARIO = @IDUSUARIO  AND TBAFRM.NOMBRE=@NOMBRE AND USUARIOIDAPP = @USUARIOIDAPP", conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", usuarioId);
                    qry.Parameters.AddWithValue("@NOMBRE", frmNombre);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdApp);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return item;
        }

        /// <summary>
        /// Obtener todos los permisos de un usuario
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static List<Permiso> GetAllByUsuarioId(int id, Guid usuarioIdApp, string connString)
        {
            var list = new List<Permiso>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // Rows written by InsertUsuarioNuevo, or by Insert with esRalveTiaActivo
                    // false, do not set USUARIOIDAPP, so this filter returns them only if their
                    // stored value equals usuarioIdApp.
                    query = "SELECT IDPERMISO, IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO AND USUARIOIDAPP = @USUARIOIDAPP";
                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", id);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdApp);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }

        /// <summary>
        /// Insertar un permiso
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int Insert(Permiso item, string connString, bool esRalveTiaActivo = false)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;

                    // esRalveTiaActivo chooses between two column lists. True also writes
                    // USUARIOIDAPP and IDAPLICACION from the item; false writes only the user, the
                    // form and the six flags.
                    if (esRalveTiaActivo)
                    {
                        // SELECT SCOPE_IDENTITY() in the same batch returns the identity value
                        // generated by this insert, and ExecuteScalar hands it back below.
                        query = "INSERT TBAPERMISO(IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR, USUARIOIDAPP, IDAPLICACION) VALUES(@IDUSUARIO, @IDFRM, @ABRIR, @EDITAR, @CORTEZ, @CAMBIOS, @CANCELAR, @ELIMINAR, @USUARIOIDAPP, @IDAPLICACION); SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        query = "INSERT TBAPERMISO(IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR) VALUES(@IDUSUARIO, @IDFRM, @ABRIR, @EDITAR, @CORTEZ, @CAMBIOS, @CANCELAR, @ELIMINAR); SELECT SCOPE_IDENTITY()";
                    }

                    SqlCommand qry = new SqlCommand(query, conn);
                    // ToSql adds @IDUSUARIO, @IDFRM and the six flag parameters that both query
                    // texts name. The two extra parameters are added below only when the query
                    // text uses them.
                    ToSql(item, ref qry);

                    if (esRalveTiaActivo)
                    {
                        qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
                        qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP);
                    }

                    conn.Open();
                    // SCOPE_IDENTITY returns a numeric value, hence Convert.ToInt32 rather than a
                    // cast. On any failure result stays 0, so 0 means no new id was obtained.
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Insertar un permiso del ultimo usuario creado
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int InsertUsuarioNuevo(Permiso item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Same SQL as Insert with esRalveTiaActivo false, so no USUARIOIDAPP or
                    // IDAPLICACION is written.
                    string query = "INSERT TBAPERMISO(IDUSUARIO, IDFRM, ABRIR, EDITAR, CORTEZ, CAMBIOS, CANCELAR, ELIMINAR) VALUES(@IDUSUARIO, @IDFRM, @ABRIR, @EDITAR, @CORTEZ, @CAMBIOS, @CANCELAR, @ELIMINAR); SELECT SCOPE_IDENTITY()";
                    SqlCommand qry = new SqlCommand(query, conn);
                    ToSql(item, ref qry);
                    conn.Open();
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Eliminar los permisos de un usuario
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Removes every permission row of the user, not a single IDPERMISO, and
                    // returns how many rows were deleted. It returns 0 when the user had none or
                    // when a SqlException was caught.
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPERMISO WHERE IDUSUARIO = @IDUSUARIO", conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught here, so any other exception reaches the caller,
                // unlike in the other query methods of this class.
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Actualiza un permiso
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int Update(Permiso item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Get opens its own connection, so this existence check runs before conn is
                    // opened. If the row is missing or Get failed, itemFind is null and the method
                    // returns 0 without updating.
                    var itemFind = Get(item.IDPERMISO, connString);
                    if (itemFind != null)
                    {
                        // Only these eight columns change, so USUARIOIDAPP and IDAPLICACION keep
                        // their stored values. IDUSUARIO and IDFRM are rewritten from item, so an
                        // update can move a permission to another user or form.
                        SqlCommand qry = new SqlCommand("UPDATE TBAPERMISO SET IDUSUARIO = @IDUSUARIO, IDFRM = @IDFRM, ABRIR = @ABRIR, EDITAR = @EDITAR, CORTEZ = @CORTEZ, CAMBIOS = @CAMBIOS, CANCELAR = @CANCELAR, ELIMINAR = @ELIMINAR WHERE IDPERMISO = @IDPERMISO", conn);
                        // ToSql does not supply @IDPERMISO, so it is added here for the WHERE
                        // clause.
                        qry.Parameters.AddWithValue("@IDPERMISO", item.IDPERMISO);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Retorna un item de tipo Permiso a partir de un data reader de SQL
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static Permiso ToEntity(SqlDataReader reader)
        {
            // The reader must have IDPERMISO, IDUSUARIO, IDFRM and all six flag columns, since
            // indexing a missing column by name throws. A NULL column leaves the matching property
            // unset.
            Permiso item = new Permiso();
            if (reader["IDPERMISO"] != DBNull.Value) item.IDPERMISO = int.Parse(reader["IDPERMISO"].ToString());
            if (reader["IDUSUARIO"] != DBNull.Value) item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            if (reader["IDFRM"] != DBNull.Value) item.IDFRM = int.Parse(reader["IDFRM"].ToString());
            // Each flag is parsed as a short from its text, and any nonzero value becomes true. So
            // the -1 that ToSql writes for true reads back as true: "-1" parses to -1, which is
            // not 0.
            if (reader["ABRIR"] != DBNull.Value)
            {
                if (short.Parse(reader["ABRIR"].ToString()) == 0)
                {
                    item.ABRIR = false;
                }
                else
                {
                    item.ABRIR = true;
                }

            }
            if (reader["EDITAR"] != DBNull.Value)
            {
                if (short.Parse(reader["EDITAR"].ToString()) == 0)
                {
                    item.EDITAR = false;
                }
                else
                {
                    item.EDITAR = true;
                }
            }
            if (reader["CORTEZ"] != DBNull.Value)
            {
                if (short.Parse(reader["CORTEZ"].ToString()) == 0)
                {
                    item.CORTEZ = false;
                }
                else
                {
                    item.CORTEZ = true;
                }
            }
            if (reader["CAMBIOS"] != DBNull.Value)
            {
                if (short.Parse(reader["CAMBIOS"].ToString()) == 0)
                {
                    item.CAMBIOS = false;
                }
                else
                {
                    item.CAMBIOS = true;
                }

            }
            if (reader["CANCELAR"] != DBNull.Value)
            {
                if (short.Parse(reader["CANCELAR"].ToString()) == 0)
                {
                    item.CANCELAR = false;
                }
                else
                {
                    item.CANCELAR = true;
                }
            }
            if (reader["ELIMINAR"] != DBNull.Value)
            {
                if (short.Parse(reader["ELIMINAR"].ToString()) == 0)
                {
                    item.ELIMINAR = false;
                }
                else
                {
                    item.ELIMINAR = true;
                }
            }
            // The form columns are optional. Only queries that read TBAFRM columns, such as
            // GetAllByFRMyUsuario, supply them, and each lookup runs only when Helpers.HasColumn
            // returns true for it.
            if (Helpers.HasColumn(reader, "IDFRMPADRE"))
            {
                if (reader["IDFRMPADRE"] != DBNull.Value) item.IDFRMPADRE = int.Parse(reader["IDFRMPADRE"].ToString());
            }
            if (TELTELIN.CapaDatos.Helpers.HasColumn(reader, "NOMBRE"))
            {
                if (reader["NOMBRE"] != DBNull.Value) item.NOMBRE = reader["NOMBRE"].ToString();
            }
            if (TELTELIN.CapaDatos.Helpers.HasColumn(reader, "DESCRIPCION"))
            {
                if (reader["DESCRIPCION"] != DBNull.Value) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            }
            return item;
        }

        /// <summary>
        /// Retorna un comando de SQL a partir de un objeto de tipo Permiso
        /// </summary>
        /// <param name="item"></param>
        /// <param name="qry"></param>
        /// <returns></returns>
        public static void ToSql(Permiso item, ref SqlCommand qry)
        {
            // Adds the parameters shared by Insert, InsertUsuarioNuevo and Update, whose SQL text
            // names @IDUSUARIO, @IDFRM, @ABRIR, @EDITAR, @CORTEZ, @CAMBIOS, @CANCELAR and
            // @ELIMINAR. A null IDUSUARIO or IDFRM is sent as DBNull.Value, so the column gets SQL
            // NULL.
            if (item.IDUSUARIO.HasValue)
                qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
            else
                qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);

            if (item.IDFRM.HasValue)
                qry.Parameters.AddWithValue("@IDFRM", item.IDFRM);
            else
                qry.Parameters.AddWithValue("@IDFRM", DBNull.Value);

            // True is stored as -1 and false as 0, and ToEntity treats any nonzero value as true,
            // so both values round-trip. For example, ABRIR true sends -1, which reads back as
            // true.
            if (item.ABRIR == false)
                qry.Parameters.AddWithValue("@ABRIR", 0);
            else
                qry.Parameters.AddWithValue("@ABRIR", -1);

            if (item.EDITAR == false)
                qry.Parameters.AddWithValue("@EDITAR", 0);
            else
                qry.Parameters.AddWithValue("@EDITAR", -1);

            if (item.CORTEZ == false)
                qry.Parameters.AddWithValue("@CORTEZ", 0);
            else
                qry.Parameters.AddWithValue("@CORTEZ", -1);

            if (item.CAMBIOS == false)
                qry.Parameters.AddWithValue("@CAMBIOS", 0);
            else
                qry.Parameters.AddWithValue("@CAMBIOS", -1);

            if (item.CANCELAR == false)
                qry.Parameters.AddWithValue("@CANCELAR", 0);
            else
                qry.Parameters.AddWithValue("@CANCELAR", -1);

            if (item.ELIMINAR == false)
                qry.Parameters.AddWithValue("@ELIMINAR", 0);
            else
                qry.Parameters.AddWithValue("@ELIMINAR", -1);
        }
    }
}
