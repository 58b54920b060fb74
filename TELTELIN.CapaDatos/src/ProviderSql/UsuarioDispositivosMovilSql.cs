/*
 * Stores and queries the mobile devices registered for users of an application in
 * TBAUSUARIODISPOSITIVOMOVIL. Save registers a device once for each combination of user,
 * application and player id, binding values through ToSql and letting the server set the dates and
 * the status. ObtenerActivos joins permissions, forms and users to find the active devices whose
 * users hold a permission on a form tied to a given notification type, mapping each row with
 * ToEntity. Each call opens and closes its own connection.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class UsuarioDispositivosMovilSql
    {
        public static int Save(UsuarioDispositivosMoviles item, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // Only new items, with no id or an id of 0, are written. An item that already
                    // has an id returns 0 without running any query.
                    if (item.IdUsuarioDispositivosMoviles == null || item.IdUsuarioDispositivosMoviles == 0)
                    {
                        // The IF NOT EXISTS guard turns a repeat registration of the same user,
                        // application and player id into a no-op instead of a second row. New rows
                        // get FECHAREGISTRO and FECHAULTIMACONEXION from the server clock through
                        // GETDATE(), and ESTATUS is set to 'Activo'.
                        SqlCommand qry = new SqlCommand("BEGIN IF NOT EXISTS(SELECT * FROM TBAUSUARIODISPOSITIVOMOVIL WHERE IDUSUARIO = @IdUsuario AND IDAPLICACION = @IdAplicacion AND PLAYERID = @PlayerId) BEGIN INSERT INTO TBAUSUARIODISPOSITIVOMOVIL(IDUSUARIO, IDAPLICACION, PLAYERID, SISTEMAOPERATIVO, MODELO, MARCA, PLATAFORMA, TIPO, FECHAREGISTRO,FECHAULTIMACONEXION,ESTATUS) VALUES(@IdUsuario, @IdAplicacion, @PlayerId, @SistemaOperativo, @Modelo, @Marca, @Plataforma, @Tipo,GETDATE(),GETDATE(),'Activo') END END", cn);
                        ToSql(item, ref qry);
                        cn.Open();
                        // The batch itself returns no result set, so ExecuteScalar yields null and
                        // Convert.ToInt32 turns that into 0. The return value therefore does not
                        // tell an insert apart from a skipped duplicate.
                        res = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return res;
        }

        /// <summary>
        /// Obtener los dispositivos moviles de usuarios activos, que podran recibir un tipo de notificacion
        /// </summary>
        public static List<UsuarioDispositivosMoviles> ObtenerActivos(int IdTipoNotificacion, Guid IdAplicacion, string connString)
        {
            // Returns an empty list, never null, when no device qualifies.
            List<UsuarioDispositivosMoviles> items = new List<UsuarioDispositivosMoviles>();

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // A device is returned when its user holds a TBAPERMISO row for the given
                    // application on a TBAFRM form whose IDTIPONOTIFICACION matches, and the
                    // device's ESTATUS is 'activo'. The select has no DISTINCT, so a device
                    // appears once for every matching permission row. Results are sorted by
                    // IDUSUARIO, which keeps each user's devices together.
                    SqlCommand qry = new SqlCommand("SELECT TBAUSUARIODISPOSITIVOMOVIL.* FROM TBAPERMISO INNER JOIN TBAFRM ON TBAPERMISO.IDFRM = TBAFRM.IDFRM INNER JOIN TBAUSUARIO ON TBAPERMISO.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBAPERMISO.USUARIOIDAPP = TBAUSUARIO.IdAplicacion INNER JOIN TBAUSUARIODISPOSITIVOMOVIL ON TBAUSUARIO.IDUSUARIO = TBAUSUARIODISPOSITIVOMOVIL.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBAUSUARIODISPOSITIVOMOVIL.IDAPLICACION WHERE TBAFRM.IDTIPONOTIFICACION = @IDTIPONOTIFICACION AND TBAUSUARIODISPOSITIVOMOVIL.ESTATUS = 'activo' AND TBAPERMISO.IDAPLICACION = @IDAPLICACION ORDER BY TBAUSUARIO.IDUSUARIO",cn);
                    qry.Parameters.AddWithValue("@IDTIPONOTIFICACION", IdTipoNotificacion);
                    qry.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                    cn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        items.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return items;
        }

        /// <summary>
        /// Binds the parameters that the Save batch uses. Null ids become DBNull, while PlayerId
        /// becomes DBNull only when it equals the empty string.
        /// </summary>
        private static void ToSql(UsuarioDispositivosMoviles item, ref SqlCommand qry)
        {
            if (item.IdUsuarioDispositivosMoviles != null)
                qry.Parameters.AddWithValue("@IdUsuarioDispositivosMoviles", item.IdUsuarioDispositivosMoviles);
            else
                qry.Parameters.AddWithValue("@IdUsuarioDispositivosMoviles", DBNull.Value);

            if (item.IdUsuario != null)
                qry.Parameters.AddWithValue("@IdUsuario", item.IdUsuario);
            else
                qry.Parameters.AddWithValue("@IdUsuario", DBNull.Value);

            if (item.IdAplicacion != null)
                qry.Parameters.AddWithValue("@IdAplicacion", item.IdAplicacion);
            else
                qry.Parameters.AddWithValue("@IdAplicacion", DBNull.Value);

            if (item.PlayerId != "")
                qry.Parameters.AddWithValue("@PlayerId", item.PlayerId);
            else
                qry.Parameters.AddWithValue("@PlayerId", DBNull.Value);

            // These five values are bound as they are, with no NULL substitution.
            qry.Parameters.AddWithValue("@SistemaOperativo", item.SistemaOperativo);
            qry.Parameters.AddWithValue("@Modelo", item.Modelo);
            qry.Parameters.AddWithValue("@Marca", item.Marca);
            qry.Parameters.AddWithValue("@Plataforma", item.Plataforma);
            qry.Parameters.AddWithValue("@Tipo", item.Tipo);
        }

        /// <summary>
        /// Public mapper for the reader's current row. ObtenerActivos selects
        /// TBAUSUARIODISPOSITIVOMOVIL.*, and Helpers.HasColumn lets this method take whichever of
        /// the listed columns that select returns. FECHAREGISTRO is not read into the entity.
        /// </summary>
        public static UsuarioDispositivosMoviles ToEntity(SqlDataReader reader)
        {
            UsuarioDispositivosMoviles item = new UsuarioDispositivosMoviles();

            if (Helpers.HasColumn(reader, "IDUSUARIODISPOSITIVOSMOVILES") && reader["IDUSUARIODISPOSITIVOSMOVILES"] != DBNull.Value)
                item.IdUsuarioDispositivosMoviles = int.Parse(reader["IDUSUARIODISPOSITIVOSMOVILES"].ToString());

            if (Helpers.HasColumn(reader, "IDUSUARIO") && reader["IDUSUARIO"] != DBNull.Value)
                item.IdUsuario = int.Parse(reader["IDUSUARIO"].ToString());

            // IDAPLICACION is read as text and parsed back into a Guid.
            if (Helpers.HasColumn(reader, "IDAPLICACION") && reader["IDAPLICACION"] != DBNull.Value)
                item.IdAplicacion = Guid.Parse(reader["IDAPLICACION"].ToString());

            if (Helpers.HasColumn(reader, "PLAYERID") && reader["PLAYERID"] != DBNull.Value)
                item.PlayerId = reader["PLAYERID"].ToString();

            if (Helpers.HasColumn(reader, "SISTEMAOPERATIVO") && reader["SISTEMAOPERATIVO"] != DBNull.Value)
                item.SistemaOperativo = reader["SISTEMAOPERATIVO"].ToString();

            if (Helpers.HasColumn(reader, "MODELO") && reader["MODELO"] != DBNull.Value)
                item.Modelo = reader["MODELO"].ToString();

            if (Helpers.HasColumn(reader, "MARCA") && reader["MARCA"] != DBNull.Value)
                item.Marca = reader["MARCA"].ToString();

            if (Helpers.HasColumn(reader, "PLATAFORMA") && reader["PLATAFORMA"] != DBNull.Value)
                item.Plataforma = reader["PLATAFORMA"].ToString();

            if (Helpers.HasColumn(reader, "TIPO") && reader["TIPO"] != DBNull.Value)
                item.Tipo = reader["TIPO"].ToString();

            if (Helpers.HasColumn(reader, "ESTATUS") && reader["ESTATUS"] != DBNull.Value)
                item.ESTATUS = reader["ESTATUS"].ToString();

            // The last-connection date is converted to text and parsed back under the current
            // culture.
            if (Helpers.HasColumn(reader, "FECHAULTIMACONEXION") && reader["FECHAULTIMACONEXION"] != DBNull.Value)
                item.FECHAULTIMACONEXION = DateTime.Parse(reader["FECHAULTIMACONEXION"].ToString());

            return item;
        }
    }
}
