/*
 * Reads, inserts and deletes rows of TBATAREADET. Rows are turned into TareaDetalle objects by
 * ToEntity, and ToSql fills the insert parameters from a TareaDetalle. Each public method opens
 * its own SqlConnection from connString inside a using block, so calls share no state and need no
 * order. Caught errors are written to the console, and the method then returns its default result
 * of an empty list or 0 instead of throwing.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TareaDetalleSql
    {
        /// <summary>
        /// Returns every detail row whose IDTAREA equals idTarea; no match gives an empty list, and
        /// an error partway through reading returns only the rows already added.
        /// </summary>
        public static List<TareaDetalle> GetAllByIdTarea(int idTarea, string connString)
        {
            List<TareaDetalle> list = new List<TareaDetalle>();


            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string aQry = string.Empty;
                    aQry = "SELECT IDTAREADET, IDTAREA, IDPUESTO, IDUSUARIO, USUARIOIDAPP FROM TBATAREADET WHERE IDTAREA = @IDTAREA";
                    SqlCommand qry = new SqlCommand(aQry, cnn);
                    qry.Parameters.AddWithValue("@IDTAREA", idTarea);
                    cnn.Open();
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
        /// Inserts one row and returns its new IDTAREADET, or 0 after any caught exception. The id
        /// comes from the SELECT SCOPE_IDENTITY() batched after the INSERT: ExecuteScalar returns
        /// the first column of the first row, which is that identity value, converted to int.
        /// </summary>
        public static int Insert(TareaDetalle item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBATAREADET(IDTAREA, IDPUESTO, IDUSUARIO, USUARIOIDAPP) " +
                        "VALUES(@IDTAREA, @IDPUESTO, @IDUSUARIO,@USUARIOIDAPP); SELECT SCOPE_IDENTITY()", cnn);

                    // ToSql must add all four parameters named in the VALUES list before the
                    // command runs, or execution fails for a missing parameter.
                    ToSql(item, ref qry);

                    cnn.Open();
                    id = Convert.ToInt32(qry.ExecuteScalar());

                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Deletes all detail rows of one task and returns how many were removed, 0 when none
        /// match. Only SqlException is caught here, so any other exception reaches the caller.
        /// </summary>
        public static int DeleteByIdTarea(int idTarea, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBATAREADET WHERE IDTAREA = @IDTAREA", cnn);
                    qry.Parameters.AddWithValue("@IDTAREA", idTarea);

                    cnn.Open();
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {

                Console.Write(ex.Message);
            }


            return res;
        }

        /// <summary>
        /// Deletes the row with this IDTAREADET and returns the affected row count: 0 when no row
        /// has that id or a SqlException occurs.
        /// </summary>
        public static int DeleteById(int id, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBATAREADET WHERE IDTAREADET = @IDTAREADET", cnn);
                    qry.Parameters.AddWithValue("@IDTAREADET", id);

                    cnn.Open();
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {

                Console.Write(ex.Message);
            }


            return res;
        }

        /// <summary>
        /// Adds one parameter per insert column. A null property is sent as DBNull.Value so that
        /// the column receives SQL NULL, because a plain null parameter value is not sent to the
        /// server.
        /// </summary>
        private static void ToSql(TareaDetalle item, ref SqlCommand qry)
        {
            if (item.IDTAREA != null)
                qry.Parameters.AddWithValue("@IDTAREA", item.IDTAREA);
            else
                qry.Parameters.AddWithValue("@IDTAREA", DBNull.Value);

            if (item.IDPUESTO != null)
                qry.Parameters.AddWithValue("@IDPUESTO", item.IDPUESTO);
            else
                qry.Parameters.AddWithValue("@IDPUESTO", DBNull.Value);

            if (item.IDUSUARIO != null)
                qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
            else
                qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);

            if (item.USUARIOIDAPP != null)
                qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP);
            else
                qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
        }

        /// <summary>
        /// Builds a TareaDetalle from the reader's current row, so the caller must have called Read
        /// first. A DBNull column leaves its property at its default. Values are parsed from their
        /// text form: for example, an IDTAREA of 42 becomes "42" and is parsed back to 42, and the
        /// text of USUARIOIDAPP is parsed into a Guid.
        /// </summary>
        public static TareaDetalle ToEntity(SqlDataReader reader)
        {
            TareaDetalle item = new TareaDetalle();
            if (reader["IDTAREADET"] != DBNull.Value)
                item.IDTAREADET = int.Parse(reader["IDTAREADET"].ToString());
            if (reader["IDTAREA"] != DBNull.Value)
                item.IDTAREA = int.Parse(reader["IDTAREA"].ToString());
            if (reader["IDPUESTO"] != DBNull.Value)
                item.IDPUESTO = int.Parse(reader["IDPUESTO"].ToString());
            if (reader["IDUSUARIO"] != DBNull.Value)
                item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            if (reader["USUARIOIDAPP"] != DBNull.Value)
                item.USUARIOIDAPP = new Guid(reader["USUARIOIDAPP"].ToString());

            return item;
        }
    }
}
