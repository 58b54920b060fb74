/*
 * Handles TBAPUESTO rows, which carry only IDPUESTO and DESCRIPCION, each method opening and
 * closing its own SqlConnection. Unlike the other providers, Insert and Update write without
 * checking first whether the row exists. Delete goes beyond the table itself: it clears the Puesto
 * from TBAUSUARIO rows and calls PuestoInfoSql.DeleteByIdPuesto to remove the dependent info and
 * format rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class PuestoSql
    {
        /// <summary>
        /// Reads the whole table in no guaranteed order. After an exception it returns whatever was
        /// read so far.
        /// </summary>
        public static List<Puesto> GetAll(string connString)
        {
            List<Puesto> lista = new List<Puesto>();
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string queryString = string.Empty;
                    queryString = "SELECT IDPUESTO, DESCRIPCION FROM TBAPUESTO";
                    SqlCommand qry = new SqlCommand(queryString, conn);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read()) { lista.Add(ToEntity(dr)); }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return lista;
        }
        /// <summary>
        /// Returns the matching Puesto, or null when none matches. Errors are not caught and reach
        /// the caller.
        /// </summary>
        public static Puesto Get(int id, string connString)
        {
            Puesto item = null;

            using (var conn = new SqlConnection(connString))
            {
                string queryString = string.Empty;
                queryString = "SELECT IDPUESTO, DESCRIPCION FROM TBAPUESTO WHERE IDPUESTO = @IDPUESTO";
                SqlCommand qry = new SqlCommand(queryString, conn);
                qry.Parameters.AddWithValue("@IDPUESTO", id);
                conn.Open();
                SqlDataReader dr = qry.ExecuteReader();
                while (dr.Read()) { item = ToEntity(dr); }
            }

            return item;
        }

        /// <summary>
        /// Always inserts, even when the same DESCRIPCION already exists. Returns the new identity
        /// from SCOPE_IDENTITY(), or 0 after an error.
        /// </summary>
        public static int Insert(Puesto item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAPUESTO(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", conn);
                    ToSql(item, ref qry);
                    conn.Open();
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return result;
        }

        /// <summary>
        /// No existence check is made, so an unknown IDPUESTO simply affects no rows and the method
        /// returns 0.
        /// </summary>
        public static int Update(Puesto item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAPUESTO SET DESCRIPCION = @DESCRIPCION  WHERE IDPUESTO=@IDPUESTO;", conn);
                    qry.Parameters.AddWithValue("@IDPUESTO", item.IDPUESTO);
                    ToSql(item, ref qry);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return result;
        }

        /// <summary>
        /// Runs three steps in order: delete the Puesto, set IDPUESTO to NULL on its users, then
        /// delete its info and format rows. The last step runs on its own connection. It catches
        /// its own SqlExceptions, so a failure there returns 0 without reaching this catch. Each
        /// assignment overwrites filasAfectadas, so the caller receives DeleteByIdPuesto's count.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int filasAfectadas = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPUESTO WHERE IDPUESTO = @IDPUESTO", conn);
                    qry.Parameters.AddWithValue("@IDPUESTO", id);
                    conn.Open();
                    filasAfectadas = qry.ExecuteNonQuery();
                    qry = new SqlCommand("UPDATE TBAUSUARIO SET IDPUESTO = NULL WHERE IDPUESTO = @IDPUESTO", conn);
                    qry.Parameters.AddWithValue("@IDPUESTO", id);
                    filasAfectadas = qry.ExecuteNonQuery();
                    filasAfectadas = PuestoInfoSql.DeleteByIdPuesto(id, connString);
                }
            }
            catch (System.Data.SqlClient.SqlException e) { System.Console.Write(e.Message); }

            return filasAfectadas;
        }

        private static void ToSql(Puesto item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// A NULL or empty DESCRIPCION leaves the property unset, because DBNull.ToString() yields
        /// an empty string.
        /// </summary>
        public static Puesto ToEntity(SqlDataReader reader)
        {
            Puesto item = new Puesto();

            if (reader["IDPUESTO"] != DBNull.Value) item.IDPUESTO = int.Parse(reader["IDPUESTO"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = (reader["DESCRIPCION"].ToString());

            return item;
        }
    }
}
