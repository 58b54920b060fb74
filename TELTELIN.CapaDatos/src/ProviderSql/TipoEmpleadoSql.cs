/*
 * Reads and writes employee types, each a key and a description, in TBATIPOEMPLEADO. Every public
 * static method opens its own connection from the given string, runs one parameterized command,
 * and disposes the connection when its using block ends. ToEntity turns reader rows into
 * TipoEmpleado objects for Get and GetAll, and ToSql binds the description for Insert and Update.
 * Exceptions are caught and thrown again to the caller.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TipoEmpleadoSql
    {
        /// <summary>
        /// Returns the type with the given IDTIPOEMPLEADO, or null when none matches; if several
        /// rows matched, the last one read would win.
        /// </summary>
        public static TipoEmpleado Get(int id, string connString)
        {
            TipoEmpleado p = null;

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // definir el query
                    string strQry = string.Empty;
                    strQry = "SELECT IDTIPOEMPLEADO, DESCRIPCION FROM TBATIPOEMPLEADO WHERE IDTIPOEMPLEADO = @IDTIPOEMPLEADO";

                    SqlCommand qry = new SqlCommand(strQry, con);

                    // agregar los parametros
                    qry.Parameters.AddWithValue("@IDTIPOEMPLEADO", id);

                    // abre la conexion
                    con.Open();
                    SqlDataReader data = qry.ExecuteReader();

                    while (data.Read())
                    {
                        p = ToEntity(data);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return p;
        }

        /// <summary>
        /// Returns all types in the order the server yields them; a table with no rows gives an
        /// empty list.
        /// </summary>
        public static List<TipoEmpleado> GetAll(string connString)
        {
            List<TipoEmpleado> list = new List<TipoEmpleado>();

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // definir el query
                    string strQry = string.Empty;
                    strQry = "SELECT IDTIPOEMPLEADO, DESCRIPCION FROM TBATIPOEMPLEADO";

                    SqlCommand qry = new SqlCommand(strQry, con);

                    // abre la conexion
                    con.Open();
                    SqlDataReader data = qry.ExecuteReader();

                    while (data.Read())
                    {
                        list.Add(ToEntity(data));
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return list;
        }

        /// <summary>
        /// Inserts a description and returns the identity the database assigned. SCOPE_IDENTITY in
        /// the same batch yields that identity, and Convert.ToInt32 converts it from its decimal
        /// form. item.IDTIPOEMPLEADO plays no part.
        /// </summary>
        public static int Insert(TipoEmpleado item, string connString)
        {
            int ident = 0;

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    string strQry = "INSERT TBATIPOEMPLEADO(DESCRIPCION) VALUES(@DESCRIPCION); SELECT SCOPE_IDENTITY()";

                    // definir el query
                    SqlCommand qry = new SqlCommand(strQry, con);

                    // agregar los parametros
                    ToSql(item, ref qry);

                    // abre la conexion
                    con.Open();
                    ident = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return ident;
        }

        /// <summary>
        /// Replaces the description of the row keyed by item.IDTIPOEMPLEADO and returns the
        /// affected row count, 0 when the key does not exist.
        /// </summary>
        public static int Update(TipoEmpleado item, string connString)
        {
            int rows = 0;

            try
            {
                // definir la conexion
                using (SqlConnection con = new SqlConnection(connString))
                {
                    string strQry = "UPDATE TBATIPOEMPLEADO SET DESCRIPCION = @DESCRIPCION WHERE IDTIPOEMPLEADO=@IDTIPOEMPLEADO; ";

                    // definir el query
                    SqlCommand qry = new SqlCommand(strQry, con);
                    // The key is added here because ToSql binds only @DESCRIPCION, which it shares
                    // with Insert.
                    qry.Parameters.AddWithValue("@IDTIPOEMPLEADO", item.IDTIPOEMPLEADO);

                    // agregar los parametros
                    ToSql(item, ref qry);

                    // abre la conexion
                    con.Open();
                    rows = qry.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            return rows;
        }

        /// <summary>
        /// Treats null and empty text alike: a DESCRIPCION of "" is stored as SQL NULL, and when
        /// that row is read back, ToEntity skips the NULL and the property keeps its default rather
        /// than becoming an empty string.
        /// </summary>
        private static void ToSql(TipoEmpleado item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
        }
        /// <summary>
        /// Maps the reader's current row and must follow a successful Read. Each column is copied
        /// only when the reader has it and it is not NULL. The key goes through ToString and
        /// int.Parse, while DESCRIPCION is taken as text unchanged.
        /// </summary>
        private static TipoEmpleado ToEntity(SqlDataReader reader)
        {
            TipoEmpleado item = new TipoEmpleado();

            if (Helpers.HasColumn(reader, "IDTIPOEMPLEADO"))
                if (reader["IDTIPOEMPLEADO"] != DBNull.Value)
                    item.IDTIPOEMPLEADO = int.Parse(reader["IDTIPOEMPLEADO"].ToString());

            if (Helpers.HasColumn(reader, "DESCRIPCION"))
                if (reader["DESCRIPCION"] != DBNull.Value)
                    item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return item;
        }
    }
}
