/*
 * Reads and writes rows of TBAPUESTOINFOFORMATO, which are attached to a PuestoInfo through
 * IDPUESTOINFO. Each public method opens its own SqlConnection from the connection string it is
 * given and closes it by leaving a using block. ToEntity turns the current reader row into an
 * entity, and ToSql turns an entity into command parameters. Insert and Update first call Get to
 * decide whether the row exists, and Get opens a second, separate connection to do so. Every
 * method except Get catches errors, writes the message to the console and returns its starting
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class PuestoInfoFormatoSql
    {
        /// <summary>
        /// Returns every format row whose IDPUESTOINFO matches, in no guaranteed order because the
        /// query has no ORDER BY. On any exception it writes the message to the console and returns
        /// the list as it stood. Rows read before the failure stay in the list, so the caller
        /// cannot tell an error from a short or empty result.
        /// </summary>
        public static List<PuestoInfoFormato> GetAllByPuestoInfoId(int idPuestoInfo, string connString)
        {
            List<PuestoInfoFormato> lista = new List<PuestoInfoFormato>();
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string queryString = string.Empty;
                    queryString = "SELECT IDPUESTOINFOFORMATO, NOMBRE, RUTA, FECHADEALTA, IDPUESTOINFO FROM TBAPUESTOINFOFORMATO WHERE IDPUESTOINFO = @IDPUESTOINFO";
                    SqlCommand qry = new SqlCommand(queryString, conn);
                    qry.Parameters.AddWithValue("@IDPUESTOINFO", idPuestoInfo);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read()) { lista.Add(ToEntity(dr)); }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return lista;
        }

        /// <summary>
        /// Loads one row by its own id, or returns null when no row matches. If several rows match,
        /// each one overwrites item, so the last row read is returned. There is no try/catch here,
        /// so connection and query errors reach the caller.
        /// </summary>
        public static PuestoInfoFormato Get(int id, string connString)
        {
            PuestoInfoFormato item = null;

            using (var conn = new SqlConnection(connString))
            {
                string queryString = string.Empty;
                queryString = "SELECT IDPUESTOINFOFORMATO, NOMBRE, RUTA, FECHADEALTA, IDPUESTOINFO FROM TBAPUESTOINFOFORMATO WHERE IDPUESTOINFOFORMATO = @IDPUESTOINFOFORMATO";
                SqlCommand qry = new SqlCommand(queryString, conn);
                qry.Parameters.AddWithValue("@IDPUESTOINFOFORMATO", id);
                conn.Open();
                SqlDataReader dr = qry.ExecuteReader();
                while (dr.Read()) { item = ToEntity(dr); }
            }

            return item;
        }

        /// <summary>
        /// Inserts only when Get finds no row with item's IDPUESTOINFOFORMATO, and otherwise
        /// returns 0 without writing anything. A new entity whose id is 0 normally passes this
        /// check. FECHADEALTA comes from GETDATE() on the server, so any date set on item is not
        /// stored. An exception thrown by Get is caught here as well and also yields 0.
        /// </summary>
        public static int Insert(PuestoInfoFormato item, string connString)
        {
            int id = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var found = Get(item.IDPUESTOINFOFORMATO, connString);
                    if (found == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT INTO TBAPUESTOINFOFORMATO (NOMBRE, RUTA, IDPUESTOINFO, FECHADEALTA) VALUES (@NOMBRE, @RUTA, @IDPUESTOINFO, GETDATE()) SELECT SCOPE_IDENTITY()", conn);
                        ToSql(item, ref qry);
                        conn.Open();
                        // SCOPE_IDENTITY() returns a numeric value, which Convert.ToInt32 turns
                        // into the new id: an identity of 42 makes Insert return 42.
                        id = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return id;
        }

        /// <summary>
        /// Writes only NOMBRE and RUTA, and only when Get finds the row. Returns the affected-row
        /// count, which is 0 when the row is missing or an exception was caught.
        /// </summary>
        public static int Update(PuestoInfoFormato item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var found = Get(item.IDPUESTOINFOFORMATO, connString);
                    if (found != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAPUESTOINFOFORMATO SET NOMBRE = @NOMBRE, RUTA = @RUTA WHERE IDPUESTOINFOFORMATO = @IDPUESTOINFOFORMATO", conn);
                        qry.Parameters.AddWithValue("@IDPUESTOINFOFORMATO", item.IDPUESTOINFOFORMATO);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return result;
        }

        /// <summary>
        /// Only SqlException is caught here, so other exceptions, such as those raised for a
        /// malformed connection string, reach the caller. Returns the number of deleted rows, or 0
        /// when nothing matched.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int filasAfectadas = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPUESTOINFOFORMATO WHERE IDPUESTOINFOFORMATO = @IDPUESTOINFOFORMATO", conn);
                    qry.Parameters.AddWithValue("@IDPUESTOINFOFORMATO", id);
                    conn.Open();
                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (System.Data.SqlClient.SqlException e) { System.Console.Write(e.Message); }

            return filasAfectadas;
        }

        /// <summary>
        /// A NULL or empty text column leaves the property unset, because DBNull.ToString() yields
        /// an empty string. Numbers and dates are converted to text and parsed back. The date is
        /// formatted with the current culture's default pattern, which stops at seconds, so a
        /// stored 10:15:30.750 comes back as 10:15:30.
        /// </summary>
        public static PuestoInfoFormato ToEntity(SqlDataReader reader)
        {
            PuestoInfoFormato item = new PuestoInfoFormato();

            if (reader["IDPUESTOINFOFORMATO"] != DBNull.Value) item.IDPUESTOINFOFORMATO = int.Parse(reader["IDPUESTOINFOFORMATO"].ToString());
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString())) item.NOMBRE = (reader["NOMBRE"].ToString());
            if (!string.IsNullOrEmpty(reader["RUTA"].ToString())) item.RUTA = (reader["RUTA"].ToString());
            if (reader["FECHADEALTA"] != DBNull.Value) item.FECHADEALTA = DateTime.Parse(reader["FECHADEALTA"].ToString());
            if (reader["IDPUESTOINFO"] != DBNull.Value) item.IDPUESTOINFO = int.Parse(reader["IDPUESTOINFO"].ToString());
            return item;
        }

        /// <summary>
        /// A null or empty string and a nullable without a value are both sent as DBNull, so a
        /// NOMBRE of "" is stored as NULL. All four parameters are always added, whether or not the
        /// statement uses them.
        /// </summary>
        public static void ToSql(PuestoInfoFormato item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.RUTA)) qry.Parameters.AddWithValue("@RUTA", item.RUTA); else qry.Parameters.AddWithValue("@RUTA", DBNull.Value);
            if (item.FECHADEALTA.HasValue) qry.Parameters.AddWithValue("@FECHADEALTA", item.FECHADEALTA); else qry.Parameters.AddWithValue("@FECHADEALTA", DBNull.Value);
            if (item.IDPUESTOINFO.HasValue) qry.Parameters.AddWithValue("@IDPUESTOINFO", item.IDPUESTOINFO); else qry.Parameters.AddWithValue("@IDPUESTOINFO", DBNull.Value);
        }
    }
}
