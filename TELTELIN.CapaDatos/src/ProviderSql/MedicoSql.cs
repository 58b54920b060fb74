/*
 * Keeps doctor records in TBAMEDICO: listing by name, lookup by IDMEDICO, insert, update and
 * delete, each on its own SqlConnection. Insert and Update first call Get, on a separate
 * connection, to decide whether the write happens. ToSql binds the four text fields and ToEntity
 * maps a reader row. GetAll, Insert and Update print any error and return 0 or the rows read so
 * far. Delete prints only SqlException, and Get lets errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;


namespace TELTELIN.CapaDatos.ProviderSql
{
    public class MedicoSql
    {
        /// <summary>
        /// Sorted by NOMBRE. After an error the list holds whatever rows were read before it,
        /// possibly none.
        /// </summary>
        public static List<Medico> GetAll(string connString)
        {
            var result = new List<Medico>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDMEDICO, NOMBRE, DOMICILIO, CEDULA, TELEFONO FROM TBAMEDICO ORDER BY NOMBRE";
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    conn.Open();
                    var reader = sqlCmd.ExecuteReader();
                    while (reader.Read())
                    {
                        result.Add(ToEntity(reader));
                    }
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the last row read for the id, or null. With no catch, a connection or query
        /// error reaches the caller.
        /// </summary>
        public static Medico Get(int id, string connString)
        {
            Medico result = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                qry = "SELECT IDMEDICO, NOMBRE, DOMICILIO, CEDULA, TELEFONO  FROM TBAMEDICO WHERE IDMEDICO = @IDMEDICO";
                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                sqlCmd.Parameters.AddWithValue("@IDMEDICO", id);
                conn.Open();
                var reader = sqlCmd.ExecuteReader();
                while (reader.Read())
                {
                    result = ToEntity(reader);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the new IDMEDICO from SCOPE_IDENTITY. It returns 0 when a doctor with
        /// item.IDMEDICO already exists or the insert fails. An id not found in the table leads to
        /// an insert under a fresh identity, not under the given id.
        /// </summary>
        public static int Insert(Medico item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    Medico current = Get(item.IDMEDICO, connString);

                    if (current == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT TBAMEDICO(NOMBRE, DOMICILIO, CEDULA, TELEFONO) VALUES(@NOMBRE, @DOMICILIO, @CEDULA, @TELEFONO); SELECT SCOPE_IDENTITY()", conn);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// All four fields are overwritten, so a null or empty one sets the stored value to NULL
        /// rather than keeping it. Returns the rows affected, or 0 when the doctor is missing or
        /// the statement fails.
        /// </summary>
        public static int Update(Medico item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    Medico current = Get(item.IDMEDICO, connString);
                    if (current != null)
                    {
                        SqlCommand qry = new SqlCommand(@"UPDATE TBAMEDICO SET NOMBRE=@NOMBRE, DOMICILIO=@DOMICILIO, CEDULA=@CEDULA, TELEFONO=@TELEFONO  WHERE IDMEDICO=@IDMEDICO ; ", conn);
                        qry.Parameters.AddWithValue("@IDMEDICO", item.IDMEDICO);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the rows removed, 0 for an absent id. Only SqlException is caught, so other
        /// errors reach the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAMEDICO WHERE IDMEDICO = @IDMEDICO", conn);
                    qry.Parameters.AddWithValue("@IDMEDICO", id);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        #region "Helpers"
        /// <summary>
        /// Each field that is null or empty is sent as DBNull, so empty text is stored as NULL and
        /// the UPDATE clears it.
        /// </summary>
        static void ToSql(Medico item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);

            if (!string.IsNullOrEmpty(item.DOMICILIO))
                qry.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO);
            else
                qry.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.CEDULA))
                qry.Parameters.AddWithValue("@CEDULA", item.CEDULA);
            else
                qry.Parameters.AddWithValue("@CEDULA", DBNull.Value);

            if (!string.IsNullOrEmpty(item.TELEFONO))
                qry.Parameters.AddWithValue("@TELEFONO", item.TELEFONO);
            else
                qry.Parameters.AddWithValue("@TELEFONO", DBNull.Value);
        }

        /// <summary>
        /// A NULL column prints as an empty string, so NULL and empty text both leave the property
        /// at its default; only IDMEDICO is parsed.
        /// </summary>
        public static Medico ToEntity(SqlDataReader reader)
        {
            var item = new Medico();

            if (reader["IDMEDICO"] != DBNull.Value)
                item.IDMEDICO = int.Parse(reader["IDMEDICO"].ToString());

            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString()))
                item.NOMBRE = reader["NOMBRE"].ToString();

            if (!string.IsNullOrEmpty(reader["DOMICILIO"].ToString()))
                item.DOMICILIO = reader["DOMICILIO"].ToString();

            if (!string.IsNullOrEmpty(reader["CEDULA"].ToString()))
                item.CEDULA = reader["CEDULA"].ToString();

            if (!string.IsNullOrEmpty(reader["TELEFONO"].ToString()))
                item.TELEFONO = reader["TELEFONO"].ToString();

            return item;
        }
        #endregion
    }
}
