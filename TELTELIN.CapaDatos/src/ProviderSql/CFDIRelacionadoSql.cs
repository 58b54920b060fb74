/*
 * Reads and writes rows of TBACFDIRELACIONADO, each pairing an original sale id with a related
 * sale id, through plain SqlClient commands. Every public method opens its own SqlConnection from
 * the string it is given and disposes it when the using block ends, so calls share no connection
 * or transaction. Get and GetAll turn reader rows into entities through ToEntity. Insert and
 * Update fill their shared parameters through ToSql before the connection is opened.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CFDIRelacionadoSql
    {
        /// <summary>
        /// Returns null when no row has the given id. If more than one row matched, each later row
        /// overwrites p, so the last one read is returned.
        /// </summary>
        public static CFDIRelacionado Get(int id, string connString)
        {
            CFDIRelacionado p = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDCFDIRELACIONADO, IDVENTAORIGINAL, IDVENTARELACIONADO FROM TBACFDIRELACIONADO WHERE IDCFDIRELACIONADO = @IDCFDIRELACIONADO";

                    SqlCommand qry = new SqlCommand(qryString, conn);
                    qry.Parameters.AddWithValue("@IDCFDIRELACIONADO", id);
                    conn.Open();

                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        p = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// Returns an empty list, not null, when the table has no rows. The query has no ORDER BY,
        /// so rows come in whatever order the server returns them.
        /// </summary>
        public static List<CFDIRelacionado> GetAll(string connString)
        {
            List<CFDIRelacionado> p = new List<CFDIRelacionado>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDCFDIRELACIONADO, IDVENTAORIGINAL, IDVENTARELACIONADO FROM TBACFDIRELACIONADO";

                    SqlCommand qry = new SqlCommand(qryString, conn);
                    conn.Open();

                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        p.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// The batch inserts the row and then selects SCOPE_IDENTITY(), the identity generated by
        /// this insert in this scope. ExecuteScalar reads that single value and Convert.ToInt32
        /// turns it into the returned id. IDCFDIRELACIONADO is not in the column list, so the
        /// item's own value is ignored.
        /// </summary>
        public static int Insert(CFDIRelacionado item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBACFDIRELACIONADO(IDVENTAORIGINAL, IDVENTARELACIONADO) VALUES(@IDVENTAORIGINAL, @IDVENTARELACIONADO); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);
                    conn.Open();

                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return id;
        }

        /// <summary>
        /// Returns rows affected, so 0 means no row had item.IDCFDIRELACIONADO. Both id columns are
        /// always overwritten, so a null id in item clears the stored value to NULL.
        /// </summary>
        public static int Update(CFDIRelacionado item, string connString)
        {
            int filasAfectadas = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBACFDIRELACIONADO SET IDVENTAORIGINAL = @IDVENTAORIGINAL, IDVENTARELACIONADO = @IDVENTARELACIONADO WHERE IDCFDIRELACIONADO=@IDCFDIRELACIONADO; ", conn);

                    // SqlClient binds parameters by name, so adding the key before ToSql adds the
                    // other two does not have to follow their order in the SQL text.
                    qry.Parameters.AddWithValue("@IDCFDIRELACIONADO", item.IDCFDIRELACIONADO);
                    ToSql(item, ref qry);
                    conn.Open();

                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return filasAfectadas;
        }

        /// <summary>
        /// Adds the two non-key parameters that Insert and Update both reference. A null id is sent
        /// as DBNull.Value so the column is written as SQL NULL, because a parameter whose value is
        /// plain null is not sent at all.
        /// </summary>
        private static void ToSql(CFDIRelacionado item, ref SqlCommand qry)
        {

            if (item.IDVENTAORIGINAL != null)
                qry.Parameters.AddWithValue("@IDVENTAORIGINAL", item.IDVENTAORIGINAL);
            else
                qry.Parameters.AddWithValue("@IDVENTAORIGINAL", DBNull.Value);

            if (item.IDVENTARELACIONADO != null)
                qry.Parameters.AddWithValue("@IDVENTARELACIONADO", item.IDVENTARELACIONADO);
            else
                qry.Parameters.AddWithValue("@IDVENTARELACIONADO", DBNull.Value);
        }

        /// <summary>
        /// Convert from database to entity
        /// </summary>
        private static CFDIRelacionado ToEntity(SqlDataReader reader)
        {
            CFDIRelacionado p = new CFDIRelacionado();

            // Each property is set only when Helpers.HasColumn passes for the column and the value
            // is not DBNull; otherwise it keeps what new CFDIRelacionado() gave it. Values are
            // formatted with ToString and parsed back with int.Parse, so 42 becomes "42" and then
            // 42.
            if (Helpers.HasColumn(reader, "IDCFDIRELACIONADO") && reader["IDCFDIRELACIONADO"] != DBNull.Value)
                p.IDCFDIRELACIONADO = int.Parse(reader["IDCFDIRELACIONADO"].ToString());

            if (Helpers.HasColumn(reader, "IDVENTAORIGINAL") && reader["IDVENTAORIGINAL"] != DBNull.Value)
                p.IDVENTAORIGINAL = int.Parse(reader["IDVENTAORIGINAL"].ToString());

            if (Helpers.HasColumn(reader, "IDVENTARELACIONADO") && reader["IDVENTARELACIONADO"] != DBNull.Value)
                p.IDVENTARELACIONADO = int.Parse(reader["IDVENTARELACIONADO"].ToString());

            return p;
        }
    }
}
