/*
 * Reads and writes TBAATRIBUTOVALOR rows as AtributoValor entities with one static method per SQL
 * statement. Each call opens its own connection from the string the caller passes and disposes it
 * before returning. Rows come back through ToEntity, and Insert and Update get their @DESCRIPCION
 * value from ToSql before executing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class AtributoValorValorSql
    {
        public static List<Entities.AtributoValor> GetAll(string connString)
        {
            List<Entities.AtributoValor> list = new List<Entities.AtributoValor>();
            // Errors are rethrown unchanged by the catch below, after the using block has closed
            // the connection.
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDATRIBUTOVALOR, DESCRIPCION FROM TBAATRIBUTOVALOR";
                    SqlCommand cmd = new SqlCommand(qry, cnn);
                    cnn.Open();
                    // The reader walks the rows one at a time and each becomes an entity; no rows
                    // means an empty list.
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

        public static int Insert(Entities.AtributoValor item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // SCOPE_IDENTITY() gives the identity created by this INSERT in the same
                    // batch; ExecuteScalar reads it as a decimal and Convert.ToInt32 turns, say, 8
                    // into the int 8.
                    SqlCommand cmd = new SqlCommand("INSERT TBAATRIBUTOVALOR(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()",cnn);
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

        public static int Update(Entities.AtributoValor item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // Ids of zero or below never reach the database: Update returns 0 without
                    // opening the connection.
                    if (item.IDATRIBUTOVALOR > 0)
                    {
                        SqlCommand cmd = new SqlCommand("UPDATE TBAATRIBUTOVALOR SET DESCRIPCION = @DESCRIPCION  WHERE IDATRIBUTOVALOR=@IDATRIBUTOVALOR; ", cnn);
                        cmd.Parameters.AddWithValue("@IDAtributoValor", item.IDATRIBUTOVALOR);
                        ToSql(item, ref cmd);
                        cnn.Open();
                        // Returns the rows changed: 1 for an existing id, 0 when nothing matched.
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
                // A separate connection per call; a missing id makes Delete return 0 rather than
                // throw.
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAATRIBUTOVALOR WHERE IDATRIBUTOVALOR = @IDATRIBUTOVALOR", cnn);
                    qry.Parameters.AddWithValue("@IDATRIBUTOVALOR", id);
                    cnn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch(SqlException)
            {
                throw;
            }
            return result;
        }
        private static void ToSql(Entities.AtributoValor item, ref SqlCommand qry)
        {
            // Null and empty descriptions are both sent as DBNull.Value, so the column holds NULL
            // instead of an empty string.
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        public static Entities.AtributoValor ToEntity(SqlDataReader reader)
        {
            Entities.AtributoValor item = new Entities.AtributoValor();
            if (reader["IDATRIBUTOVALOR"] != DBNull.Value) item.IDATRIBUTOVALOR = int.Parse(reader["IDATRIBUTOVALOR"].ToString());
            // DBNull.ToString() is empty, so a NULL description leaves the property at its
            // default, just like an empty one.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            return item;
        }
    }
}
