/*
 * Lists modules and counts, for each one, the permission rows of a given user that match fixed
 * filters. GetAllByClienteId runs one query and ToEntity maps each row into a Modulo with that
 * count in CANTIDADVER. The user id and the app Guid are used only inside the count subquery, not
 * to filter which modules appear.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
	using System;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using TELTELIN.CapaDatos.Entities;

	/// <summary>
	///   This class is sql provider for Modulo table
	/// </summary>
    public class ModuloSql
    {
        /// <summary>
        ///   This method will return a list of Modulo
        /// </summary>
        /// <returns>List<Modulo></returns>
        public static List<Modulo> GetAllByClienteId(int usuarioID, Guid usuarioIdApp, string connString)
        {
            List<Modulo> items = new List<Modulo>();

            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string queryString = string.Empty;

                    // The inner joins keep only modules that have at least one form with at least
                    // one permission row of any user. DISTINCT collapses the repeated join rows
                    // into one row per module.
                    queryString = @" SELECT DISTINCT TBAMODULO.IDMODULO, TBAMODULO.DESCRIPCION, CONTRATADO, 
                                     (SELECT COUNT(*) FROM TBAPERMISO WHERE ABRIR = -1 AND IDUSUARIO = @IDUSUARIO  AND USUARIOIDAPP = @USUARIOIDAPP AND IDTIPO = 2 and TBAPERMISO.IDFRM IN (SELECT IDFRM FROM TBAFRM WHERE TBAFRM.IDMODULO = TBAMODULO.IDMODULO))  AS CANTIDADVER
                                     FROM TBAMODULO 
                                     INNER JOIN TBAFRM ON TBAMODULO.IDMODULO = TBAFRM.IDMODULO
                                     INNER JOIN TBAPERMISO ON TBAFRM.IDFRM = TBAPERMISO.IDFRM";

                    SqlCommand qry = new SqlCommand(queryString, connection);
                    qry.Parameters.AddWithValue("@IDUSUARIO", usuarioID);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdApp);

                    connection.Open();

                    SqlDataReader dr = qry.ExecuteReader();

                    while (dr.Read())
                    {
                        items.Add(ToEntity(dr));
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return items;
        }

        /// <summary>
        /// To Entity
        /// </summary>
        public static Modulo ToEntity(SqlDataReader reader)
        {
            Modulo item = new Modulo();
            // IDMODULO is parsed without a NULL check; it comes from the join key, and a failure
            // would be caught by the caller's catch.
            item.IDMODULO = int.Parse(reader["IDMODULO"].ToString());
            if (reader["DESCRIPCION"] != DBNull.Value)
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["CONTRATADO"] != DBNull.Value)
                item.CONTRATADO = Convert.ToBoolean(reader["CONTRATADO"].ToString());
            if (reader["CANTIDADVER"] != DBNull.Value)
                item.CANTIDADVER = int.Parse(reader["CANTIDADVER"].ToString());

            return item;
        }
    }

}
