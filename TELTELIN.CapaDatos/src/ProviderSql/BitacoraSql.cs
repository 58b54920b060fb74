/*
 * Reads and writes rows of TBABITACORA, opening a new SqlConnection from the caller's connection
 * string on each call and closing it when the using block ends. Get and GetAll run a SELECT and
 * turn each reader row into a Bitacora through ToEntity. Insert and Update build a command and let
 * ToSql bind the four data columns before executing it. Both mapping helpers are private, so a
 * column change has to be made in the SQL text and in both helpers together.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class BitacoraSql
    {
        /// <summary>
        /// Looks up one log row by key. The reader loop assigns every row it reads, so with no
        /// match the method returns null, and with several matches the last row read wins.
        /// </summary>
        public static Bitacora Get(int id, string connString)
        {
            Bitacora item = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDBITACORA, FECHA, IDUSUARIO, IDACCION, USUARIOIDAPP FROM TBABITACORA WHERE IDBITACORA = @IDBITACORA";

                    SqlCommand qry = new SqlCommand(query, conn);
                    qry.Parameters.AddWithValue("@IDBITACORA", id);

                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        item = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {

                // Any database or parsing error goes back to the caller; the connection has
                // already been disposed by the using block by the time this catch runs.
                throw ex;
            }

            return item;
        }

        /// <summary>
        /// Returns every row in the order the reader yields them, since there is no ORDER BY; an
        /// empty table gives an empty list, not null.
        /// </summary>
        public static List<Bitacora> GetAll(string connString)
        {
            List<Bitacora> lst = new List<Bitacora>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDBITACORA, FECHA, IDUSUARIO, IDACCION, USUARIOIDAPP FROM TBABITACORA";

                    SqlCommand qry = new SqlCommand(query, conn);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        lst.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lst;
        }

        /// <summary>
        /// Adds a row and returns its new identity. The batch runs the INSERT and then SELECT
        /// SCOPE_IDENTITY() on the same command, so ExecuteScalar reads the key made by this
        /// insert; Convert.ToInt32 turns the numeric value SQL Server returns, e.g. the decimal 42,
        /// into the int 42.
        /// </summary>
        public static int Insert(Bitacora item, string connString)
        {
            int id = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBABITACORA(FECHA, IDUSUARIO, IDACCION, USUARIOIDAPP) VALUES(@FECHA, @IDUSUARIO, @IDACCION, @USUARIOIDAPP); SELECT SCOPE_IDENTITY()", conn);
                    // ToSql has to run before execution because it adds the @FECHA, @IDUSUARIO,
                    // @IDACCION and @USUARIOIDAPP parameters that the statement text refers to.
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
        /// Overwrites the four data columns of the row whose IDBITACORA matches item.IDBITACORA and
        /// returns the affected row count, which is 0 when no row has that key; the key itself is
        /// not changed.
        /// </summary>
        public static int Update(Bitacora item, string connString)
        {
            int filasAfectadas = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBABITACORA SET FECHA = @FECHA, IDUSUARIO = @IDUSUARIO, IDACCION = @IDACCION, USUARIOIDAPP = @USUARIOIDAPP WHERE IDBITACORA=@IDBITACORA; ", conn);
                    // The key is bound here because ToSql binds only the data columns, which lets
                    // Insert use ToSql without an @IDBITACORA parameter.
                    qry.Parameters.AddWithValue("@IDBITACORA", item.IDBITACORA);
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
        /// Builds a Bitacora from the reader's current row. A property is set only when
        /// Helpers.HasColumn accepts the column and the value is not DBNull; otherwise it keeps its
        /// default from new Bitacora(). Values go through ToString and are parsed back, so FECHA is
        /// read by DateTime.Parse under the current culture and USUARIOIDAPP must be text that
        /// Guid.Parse accepts.
        /// </summary>
        static Bitacora ToEntity(SqlDataReader reader)
        {
            Bitacora item = new Bitacora();

            if (Helpers.HasColumn(reader, "IDBITACORA") && reader["IDBITACORA"] != DBNull.Value)
                item.IDBITACORA = int.Parse(reader["IDBITACORA"].ToString());

            if (Helpers.HasColumn(reader, "FECHA") && reader["FECHA"] != DBNull.Value)
                item.FECHA = DateTime.Parse(reader["FECHA"].ToString());

            if (Helpers.HasColumn(reader, "IDUSUARIO") && reader["IDUSUARIO"] != DBNull.Value)
                item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());

            if (Helpers.HasColumn(reader, "IDACCION") && reader["IDACCION"] != DBNull.Value)
                item.IDACCION = int.Parse(reader["IDACCION"].ToString());

            if (Helpers.HasColumn(reader, "USUARIOIDAPP") && reader["USUARIOIDAPP"] != DBNull.Value)
                item.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());

            return item;
        }

        /// <summary>
        /// Binds the four data parameters shared by Insert and Update, sending DBNull.Value for a
        /// null property so that the column is stored as NULL. The command is passed by ref, but
        /// only its Parameters collection is changed.
        /// </summary>
        static void ToSql(Bitacora item, ref SqlCommand qry)
        {
        if (item.FECHA != null)
          qry.Parameters.AddWithValue("@FECHA", item.FECHA);
        else
          qry.Parameters.AddWithValue("@FECHA", System.DBNull.Value);
          
        if (item.IDUSUARIO != null)
          qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO);
        else
          qry.Parameters.AddWithValue("@IDUSUARIO", System.DBNull.Value);
          
        if (item.IDACCION != null)
          qry.Parameters.AddWithValue("@IDACCION", item.IDACCION);
        else
          qry.Parameters.AddWithValue("@IDACCION", System.DBNull.Value);
          
        if (item.USUARIOIDAPP != null)
          qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP);
        else
          qry.Parameters.AddWithValue("@USUARIOIDAPP", System.DBNull.Value);
          
        }
    }
}
