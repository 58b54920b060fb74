/*
 * Maps TBAATRIBUTO rows to Atributo entities and back. Each static method takes the caller's
 * connection string, opens and disposes its own connection, and runs one statement. Reads turn
 * each row into an entity through ToEntity, while Insert and Update let ToSql bind @DESCRIPCION
 * before the command runs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class AtributoSql
    {
        public static List<Entities.Atributo> GetAll(string connString)
        {
            List<Entities.Atributo> list = new List<Entities.Atributo>();
            // The catch rethrows with a bare throw, so the caller gets the original exception and
            // stack trace once the using block has disposed the connection.
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDATRIBUTO, DESCRIPCION FROM TBAATRIBUTO";
                    SqlCommand cmd = new SqlCommand(qry, cnn);
                    cnn.Open();
                    // Each Read moves to the next row and ToEntity builds one entity from it, so
                    // an empty table gives an empty list rather than null.
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return list;
        }

        public static int Insert(Entities.Atributo item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // The batch ends with SELECT SCOPE_IDENTITY(), the identity created by this
                    // INSERT, which ExecuteScalar returns; a new row with id 15 makes Insert
                    // return 15.
                    SqlCommand cmd = new SqlCommand("INSERT TBAATRIBUTO(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()",cnn);
                    ToSql(item, ref cmd);
                    cnn.Open();
                    result = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        public static int Update(Entities.Atributo item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // An id of zero or less skips the statement, so the connection is never opened
                    // and Update returns 0, the same result as an id that matches no row.
                    if (item.IDATRIBUTO > 0)
                    {
                        SqlCommand cmd = new SqlCommand("UPDATE TBAATRIBUTO SET DESCRIPCION = @DESCRIPCION  WHERE IDATRIBUTO=@IDATRIBUTO; ", cnn);
                        cmd.Parameters.AddWithValue("@IDAtributo", item.IDATRIBUTO);
                        ToSql(item, ref cmd);
                        cnn.Open();
                        result = cmd.ExecuteNonQuery();
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAATRIBUTO WHERE IDATRIBUTO = @IDATRIBUTO", cnn);
                    qry.Parameters.AddWithValue("@IDATRIBUTO", id);
                    cnn.Open();
                    // ExecuteNonQuery gives the number of rows removed, 1 when the id existed and
                    // 0 when it did not.
                    result = qry.ExecuteNonQuery();
                }
            }
            catch(SqlException)
            {
                throw;
            }
            return result;
        }
        private static void ToSql(Entities.Atributo item, ref SqlCommand qry)
        {
            // Both branches add the parameter, so @DESCRIPCION is always bound, and a null or
            // empty description is stored as SQL NULL.
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        public static Entities.Atributo ToEntity(SqlDataReader reader)
        {
            Entities.Atributo item = new Entities.Atributo();
            if (reader["IDATRIBUTO"] != DBNull.Value) item.IDATRIBUTO = int.Parse(reader["IDATRIBUTO"].ToString());
            // A NULL column reads as DBNull, whose ToString is empty, so NULL and an empty
            // description both leave DESCRIPCION unset on the entity.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            return item;
        }
    }
}
