/*
 * Static ADO.NET access to the TBAZONA table. It lists all rows, fetches one by IDZONA, inserts a
 * row only when that id is not found and updates a row only when it is. Insert and Update call Get
 * first, and Get opens its own connection, so each write makes two round trips. GetAll, Insert and
 * Update catch errors, write them to the console and return an empty list or 0. Get does not
 * catch, so its exceptions reach the caller; inside Insert and Update they are caught by those
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ZonaSql
    {

        public static List<Zona> GetAll(string connString)
        {
            List<Zona> Items = new List<Zona>();
            try
            {

                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string consulta = string.Empty;

                    consulta = "SELECT IDZONA, DESCRIPCION FROM TBAZONA";

                    SqlCommand qry = new SqlCommand(consulta, conn);

                    conn.Open();

                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        Items.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return Items;

        }
        /// <summary>
        /// Returns null when no row matches. If several rows match, the loop keeps the last one.
        /// Exceptions from opening or querying are not caught here.
        /// </summary>
        public static Zona Get(int id, string connString)
        {
            Zona item = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                string consulta = string.Empty;

                consulta = "SELECT IDZONA, DESCRIPCION FROM TBAZONA WHERE IDZONA = @IDZONA";

                SqlCommand qry = new SqlCommand(consulta, conn);
                qry.Parameters.AddWithValue("@IDZONA", id);

                conn.Open();

                var dr = qry.ExecuteReader();
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }

            }

            return item;

        }



        /// <summary>
        /// Inserts only when Get finds no row with item.IDZONA. The new id comes from the identity
        /// column, so item.IDZONA serves only for the existence check. Example: an item with IDZONA
        /// 0 on a table without id 0 is inserted and the new id is returned, while an existing id
        /// returns 0 and nothing is written.
        /// </summary>
        public static int Insert(Zona item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {

                    // Get uses its own connection; conn has not been opened yet at this point.
                    Zona zonaExistente = Get(item.IDZONA, connString);

                    if (zonaExistente == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBAZONA(DESCRIPCION) " +
                           "VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()", conn);

                        ToSql(item, ref qry);

                        conn.Open();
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
        /// Returns 1 when the row exists and is updated, and 0 when Get finds nothing or an error
        /// occurs.
        /// </summary>
        public static int Update(Zona item, string connString)
        {
            int numRows = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    Zona zonaExistente = Get(item.IDZONA, connString);

                    if (zonaExistente != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAZONA SET DESCRIPCION = @DESCRIPCION " +
                            "WHERE IDZONA=@IDZONA; ", conn);

                        qry.Parameters.AddWithValue("@IDZONA", item.IDZONA);
                        ToSql(item, ref qry);


                        conn.Open();
                        numRows = qry.ExecuteNonQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return numRows;
        }

        /// <summary>
        /// A null or empty description is written as NULL.
        /// </summary>
        static void ToSql(Zona item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }

        /// <summary>
        /// A NULL or empty DESCRIPCION column leaves DESCRIPCION null on the returned item.
        /// </summary>
        public static Zona ToEntity(SqlDataReader reader)
        {

            Zona item = new Zona();

            if (reader["IDZONA"] != DBNull.Value)
                item.IDZONA = int.Parse(reader["IDZONA"].ToString());

            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return item;
        }
    }
}
