/*
 * Reads and writes rows of TBACOMISION, with one query that also joins TBAGRUPO to bring in each
 * group's description. Every public method opens its own SqlConnection from the given string. Rows
 * become Comision objects through ToEntity, and nullable properties become parameters through
 * ToSql. Insert and Update both call Get first: Insert runs only when no row has the item's ID,
 * and Update only when one does. Caught errors are written to the console and become an empty
 * list, null or 0, so callers cannot tell a failure from a missing row.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ComisionSql
    {
        /// <summary>
        /// Returns all commission rows without a group description. On a caught error it returns
        /// the rows read before the failure.
        /// </summary>
        public static List<TELTELIN.CapaDatos.Entities.Comision> GetAll(string connString)
        {
            List<TELTELIN.CapaDatos.Entities.Comision> lst = new List<TELTELIN.CapaDatos.Entities.Comision>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSql = string.Empty;

                    strSql = "SELECT IDCOMISION, IDUSUARIO, IDGRUPO, PORCCOMISION, IDMEDICO FROM TBACOMISION";

                    SqlCommand cmd = new SqlCommand(strSql, conn);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return lst;
        }

        /// <summary>
        /// The INNER JOIN drops commissions whose IDGRUPO has no matching TBAGRUPO row, including
        /// those with a NULL IDGRUPO. IDGRUPO is qualified because both tables have that column,
        /// and it still comes back named IDGRUPO for ToEntity. The extra DESCRIPCION column is what
        /// lets ToEntity fill in the group description.
        /// </summary>
        public static List<TELTELIN.CapaDatos.Entities.Comision> GetAllByMedico(int idMedico, string connString)
        {
            List<TELTELIN.CapaDatos.Entities.Comision> lst = new List<TELTELIN.CapaDatos.Entities.Comision>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSql = string.Empty;

                    strSql = "SELECT IDCOMISION, IDUSUARIO, TBACOMISION.IDGRUPO, TBAGRUPO.DESCRIPCION, PORCCOMISION, IDMEDICO FROM TBACOMISION INNER JOIN TBAGRUPO ON TBACOMISION.IDGRUPO = TBAGRUPO.IDGRUPO WHERE IDMEDICO=@IDMEDICO";

                    SqlCommand cmd = new SqlCommand(strSql, conn);
                    cmd.Parameters.AddWithValue("@IDMEDICO", idMedico);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        lst.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return lst;
        }

        /// <summary>
        /// Unlike the colonia Get, this one catches exceptions, so null means either no row with
        /// that ID or a failed query.
        /// </summary>
        public static Comision Get(int id, string connString)
        {
            Comision item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSql = string.Empty;

                    strSql = "SELECT IDCOMISION, IDUSUARIO, IDGRUPO, PORCCOMISION, IDMEDICO FROM TBACOMISION WHERE IDCOMISION = @IDCOMISION";

                    SqlCommand cmd = new SqlCommand(strSql, conn);
                    cmd.Parameters.AddWithValue("@IDCOMISION", id);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return item;
        }

        public static int Insert(TELTELIN.CapaDatos.Entities.Comision item, string connString)
        {
            int newId = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // If a row with this ID already exists, nothing is inserted and 0 is returned.
                    // IDCOMISION is not in the column list, so the database assigns the new ID,
                    // which comes back through SCOPE_IDENTITY(). An item left at ID 0 passes the
                    // check unless a row with ID 0 exists.
                    Comision existente = Get(item.IDCOMISION, connString);

                    if (existente == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBACOMISION(IDUSUARIO, IDGRUPO, PORCCOMISION, IDMEDICO) VALUES(@IDUSUARIO, @IDGRUPO, @PORCCOMISION, @IDMEDICO); SELECT SCOPE_IDENTITY()", conn);
                        ToSql(item, ref qry);

                        conn.Open();
                        newId = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return newId;
        }

        public static int Update(TELTELIN.CapaDatos.Entities.Comision item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Get opens its own connection, and conn is opened only when the row exists. A
                    // missing row or a failed Get leaves result at 0 and no UPDATE is sent;
                    // otherwise result is the affected row count.
                    Comision itemFound = Get(item.IDCOMISION, connString);

                    if (itemFound != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBACOMISION SET IDUSUARIO=@IDUSUARIO, IDGRUPO=@IDGRUPO, PORCCOMISION=@PORCCOMISION, IDMEDICO=@IDMEDICO WHERE IDCOMISION=@IDCOMISION;", conn);
                        qry.Parameters.AddWithValue("@IDCOMISION", item.IDCOMISION);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Only SqlException is caught here, so other exceptions reach the caller. Returns the
        /// number of rows deleted, or 0 when the ID is absent.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBACOMISION WHERE IDCOMISION = @IDCOMISION", conn);
                    qry.Parameters.AddWithValue("@IDCOMISION", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                System.Console.Write(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Each nullable property without a value is bound as DBNull.Value, so that column is
        /// written as NULL. For example, an item whose IDGRUPO is null stores NULL in
        /// TBACOMISION.IDGRUPO. All four parameters are added in every case, as both the INSERT and
        /// the UPDATE texts need them.
        /// </summary>
        static void ToSql(TELTELIN.CapaDatos.Entities.Comision item, ref SqlCommand qry)
        {

            if (item.IDUSUARIO.HasValue)
                qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
            else
                qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);

            if (item.IDGRUPO.HasValue)
                qry.Parameters.AddWithValue("@IDGRUPO", item.IDGRUPO);
            else
                qry.Parameters.AddWithValue("@IDGRUPO", DBNull.Value);

            if (item.PORCCOMISION.HasValue)
                qry.Parameters.AddWithValue("@PORCCOMISION", item.PORCCOMISION);
            else
                qry.Parameters.AddWithValue("@PORCCOMISION", DBNull.Value);

            if (item.IDMEDICO.HasValue)
                qry.Parameters.AddWithValue("@IDMEDICO", item.IDMEDICO);
            else
                qry.Parameters.AddWithValue("@IDMEDICO", DBNull.Value);
        }

        /// <summary>
        /// Each NULL column leaves the matching property unset. Non-null values go through their
        /// string form into int.Parse or, for PORCCOMISION, float.Parse.
        /// </summary>
        public static TELTELIN.CapaDatos.Entities.Comision ToEntity(SqlDataReader reader)
        {
            TELTELIN.CapaDatos.Entities.Comision item = new TELTELIN.CapaDatos.Entities.Comision();

            if (reader["IDCOMISION"] != DBNull.Value)
                item.IDCOMISION = int.Parse(reader["IDCOMISION"].ToString());

            if (reader["IDUSUARIO"] != DBNull.Value)
                item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());

            if (reader["IDGRUPO"] != DBNull.Value)
                item.IDGRUPO = int.Parse(reader["IDGRUPO"].ToString());

            if(reader["PORCCOMISION"] != DBNull.Value)
                item.PORCCOMISION = float.Parse(reader["PORCCOMISION"].ToString());

            if (reader["IDMEDICO"] != DBNull.Value)
                item.IDMEDICO = int.Parse(reader["IDMEDICO"].ToString());

            // DESCRIPCION is read only when the reader has that column, which among these queries
            // is only the join in GetAllByMedico. Without the check, reader["DESCRIPCION"] would
            // fail for rows from GetAll and Get, which do not select it.
            if (Helpers.HasColumn(reader, "DESCRIPCION"))
            {
                // A NULL description reads as an empty string and leaves DESCRIPCION unset.
                if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                    item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            }

            return item;
        }
    }
}
