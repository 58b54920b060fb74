/*
 * Reads, inserts, updates and deletes rows of TBATAREAEVIDENCIA, where each row holds a URL tied
 * to an IDTAREAUSUARIO. Rows are converted to TareaEvidencia objects by ToEntity, and ToSql fills
 * command parameters from a TareaEvidencia. Queries can filter by evidence id, by task-user id, or
 * by task through a join with TBATAREAUSUARIO. Insert and Update first call Get on a separate
 * connection to decide whether to write, so each takes two round trips. Every method opens its own
 * connection from connString; most write caught errors to the console and return an empty list or
 * 0, while Get catches nothing.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TareaEvidenciaSql
    {
        /// <summary>
        /// Returns the evidence rows of one task-user link. An empty list means no match or an
        /// error before the first row; an error partway through reading keeps the rows already
        /// read.
        /// </summary>
        public static List<TareaEvidencia> GetAll(int idTareaUsuario, string connString)
        {
            List<TareaEvidencia> list = new List<TareaEvidencia>();


            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string aQry = string.Empty;
                    aQry = "SELECT IDTAREAEVIDENCIA, IDTAREAUSUARIO, URL FROM TBATAREAEVIDENCIA WHERE IDTAREAUSUARIO = @IDTAREAUSUARIO";
                    SqlCommand qry = new SqlCommand(aQry, cnn);
                    qry.Parameters.AddWithValue("@IDTAREAUSUARIO", idTareaUsuario);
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
        /// Collects evidence for every task-user row of the task: the inner join keeps only
        /// evidence whose IDTAREAUSUARIO has a TBATAREAUSUARIO row with this IDTAREA.
        /// IDTAREAUSUARIO is qualified with the table name because both joined tables have that
        /// column, and the selected columns match those ToEntity reads.
        /// </summary>
        public static List<TareaEvidencia> GetAllByIdTarea(int idTarea, string connString)
        {
            List<TareaEvidencia> list = new List<TareaEvidencia>();


            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string aQry = string.Empty;
                    aQry = @"select IDTAREAEVIDENCIA, TBATAREAEVIDENCIA.IDTAREAUSUARIO, URL
from TBATAREAEVIDENCIA
inner join TBATAREAUSUARIO on TBATAREAUSUARIO.IDTAREAUSUARIO = TBATAREAEVIDENCIA.IDTAREAUSUARIO
where IDTAREA = @IDTAREA";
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
        /// Returns the evidence with this id, or null when none matches; if several rows matched,
        /// the last one read would win. No exception is caught here, so connection or query errors
        /// reach the caller, which for Insert and Update is their own catch block.
        /// </summary>
        public static TareaEvidencia Get(int id, string connString)
        {
            TareaEvidencia item = null;
            using (SqlConnection cnn = new SqlConnection(connString))
            {
                string aQry = string.Empty;
                aQry = "SELECT IDTAREAEVIDENCIA, IDTAREAUSUARIO, URL FROM TBATAREAEVIDENCIA WHERE IDTAREAEVIDENCIA = @IDTAREAEVIDENCIA";
                SqlCommand qry = new SqlCommand(aQry, cnn);
                qry.Parameters.AddWithValue("@IDTAREAEVIDENCIA", id);
                cnn.Open();
                SqlDataReader dr = qry.ExecuteReader();
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }

            return item;
        }

        /// <summary>
        /// Writes only when Get finds no row with item.IDTAREAEVIDENCIA. A new item whose id
        /// matches no row is inserted and its new identity is returned; an item whose id already
        /// exists returns 0 and nothing is written.
        /// </summary>
        public static int Insert(TareaEvidencia item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    // Get opens its own connection, so cnn is still closed at this point and is
                    // opened only when an insert will actually run.
                    TareaEvidencia dbRes = Get(item.IDTAREAEVIDENCIA, connString);
                    if (dbRes == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBATAREAEVIDENCIA(IDTAREAUSUARIO, URL) " +
                                "VALUES(@IDTAREAUSUARIO, @URL); SELECT SCOPE_IDENTITY()", cnn);

                        ToSql(item, ref qry);

                        cnn.Open();
                        // The SCOPE_IDENTITY() batched after the INSERT yields the identity just
                        // created; ExecuteScalar returns it and it is converted to int.
                        id = Convert.ToInt32(qry.ExecuteScalar());
                    }

                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Actualiza el item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static int Update(TareaEvidencia item, string connString)
        {
            // Returns the number of rows updated, which is 0 when no row has
            // item.IDTAREAEVIDENCIA, when the update matches nothing, or after any caught
            // exception.
            int res = 0;

            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    //verificar si el id esta disponible
                    TareaEvidencia dbRes = Get(item.IDTAREAEVIDENCIA, connString);

                    // Only URL is changed; IDTAREAUSUARIO is not in the SET list, so the item's
                    // link to its task-user row stays as stored.
                    if (dbRes != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBATAREAEVIDENCIA " +
                        "SET URL = @URL " +
                        "WHERE IDTAREAEVIDENCIA=@IDTAREAEVIDENCIA; ", cnn);

                        qry.Parameters.AddWithValue("@IDTAREAEVIDENCIA", item.IDTAREAEVIDENCIA);
                        // ToSql supplies @URL, and a null or empty URL is written as SQL NULL.
                        ToSql(item, ref qry);

                        cnn.Open();
                        res = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return res;
        }


        /// <summary>
        /// Deletes the evidence with this id and returns the affected row count. Only SqlException
        /// is caught, so any other exception reaches the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBATAREAEVIDENCIA WHERE IDTAREAEVIDENCIA = @IDTAREAEVIDENCIA", cnn);
                    qry.Parameters.AddWithValue("@IDTAREAEVIDENCIA", id);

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
        /// Deletes all evidence of one task-user link and returns how many rows were removed, 0
        /// when none match.
        /// </summary>
        public static int DeleteByIdTareaUsuario(int idTareaUsuario, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBATAREAEVIDENCIA WHERE IDTAREAUSUARIO = @IDTAREAUSUARIO", cnn);
                    qry.Parameters.AddWithValue("@IDTAREAUSUARIO", idTareaUsuario);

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
        /// An empty URL is treated like null and stored as SQL NULL, so reading that row back with
        /// ToEntity leaves URL unset.
        /// </summary>
        private static void ToSql(TareaEvidencia item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.URL))
                qry.Parameters.AddWithValue("@URL", item.URL);
            else
                qry.Parameters.AddWithValue("@URL", DBNull.Value);

            if (item.IDTAREAUSUARIO != null)
                qry.Parameters.AddWithValue("@IDTAREAUSUARIO", item.IDTAREAUSUARIO);
            else
                qry.Parameters.AddWithValue("@IDTAREAUSUARIO", DBNull.Value);
        }

        /// <summary>
        /// Maps the reader's current row. URL is assigned only when its text is non-empty, and the
        /// text of DBNull is empty, so a NULL URL and an empty URL both leave the property unset.
        /// The id columns are parsed from text; for example, IDTAREAEVIDENCIA 7 goes through "7"
        /// back to 7.
        /// </summary>
        public static TareaEvidencia ToEntity(SqlDataReader reader)
        {
            TareaEvidencia item = new TareaEvidencia();
            if (reader["IDTAREAEVIDENCIA"] != DBNull.Value)
                item.IDTAREAEVIDENCIA = int.Parse(reader["IDTAREAEVIDENCIA"].ToString());
            if (!string.IsNullOrEmpty(reader["URL"].ToString()))
                item.URL = reader["URL"].ToString();
            if (reader["IDTAREAUSUARIO"] != DBNull.Value)
                item.IDTAREAUSUARIO = int.Parse(reader["IDTAREAUSUARIO"].ToString());

            return item;
        }
    }
}
