/*
 * Reads screen records from TBAFRM and turns each row into an FRM through ToEntity, which every
 * query method here shares. Each query method opens its own connection, runs one SELECT, maps the
 * rows in the order the reader returns them, and lets the using block close the connection. The
 * list queries differ only in filter: children or top-level screens of one type in contracted
 * modules, all screens joined with their module data, or all screens with no filter. ToSql goes
 * the other way, loading an FRM's fields into parameters of a command whose SQL the caller writes.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// All methods shown are static and take the connection string on each call, so they share no
    /// state between calls.
    /// </summary>
    public class FRMSql
    {
        /// <summary>
        /// Keeps the connection string on the instance; the static methods below never read it and
        /// use their own connString argument instead.
        /// </summary>
        public FRMSql(string connectionString)
        {
            connString = connectionString;
        }

        String connString { get; set; }
        /// <summary>
        /// With a parent id, returns that parent's children of the given type; with null, returns
        /// the top-level screens of that type. Both cases keep only screens whose module has
        /// CONTRATADO = 1. On any error it writes the message and rethrows it.
        /// </summary>
        public static List<FRM> GetAllByIdFRMPadre(int? id, int tipoId, string connString)
        {
            List<FRM> result = new List<FRM>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = String.Empty;

                    SqlCommand sqlCmd;
                    // A separate query is needed for the null case because in SQL "IDFRMPADRE =
                    // NULL" never matches a row, so top-level screens can only be found with IS
                    // NULL.
                    if (id != null)
                    {
                        qry = "SELECT IDFRM, NOMBRE, DESCRIPCION, IDFRMPADRE, IDTIPO FROM TBAFRM WHERE IDFRMPADRE=@IDFRMPADRE AND IDTIPO = @IDTIPO AND IDMODULO IN (SELECT IDMODULO FROM TBAMODULO WHERE CONTRATADO = 1)      order by DESCRIPCION";
                        sqlCmd = new SqlCommand(qry, cn);
                        sqlCmd.Parameters.AddWithValue("@IDFRMPADRE", id);
                        sqlCmd.Parameters.AddWithValue("@IDTIPO", tipoId);
                    }
                    else
                    {
                        qry = "SELECT IDFRM, NOMBRE, DESCRIPCION, IDFRMPADRE, IDTIPO FROM TBAFRM WHERE IDTIPO = @IDTIPO AND IDFRMPADRE IS NULL AND IDMODULO IN (SELECT IDMODULO FROM TBAMODULO WHERE CONTRATADO = 1) order by DESCRIPCION";

                        sqlCmd = new SqlCommand(qry, cn);
                        sqlCmd.Parameters.AddWithValue("@IDTIPO", tipoId);
                    }
                    cn.Open();
                    // The reader is not disposed on its own; it closes along with the connection
                    // when the using block ends.
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        result.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return result;
        }
        /// <summary>
        /// The INNER JOIN keeps only screens whose IDMODULO matches a row in TBAMODULO, so a screen
        /// with a null or unmatched module is left out. The module is not required to be
        /// contracted. The extra module columns let ToEntity fill MODULO, CONTRATADO and the three
        /// dates.
        /// </summary>
        public static List<FRM> GetAllNotNull(string connString)
        {
            List<FRM> result = new List<FRM>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT TBAFRM.IDFRM, TBAFRM.NOMBRE, TBAFRM.DESCRIPCION, TBAFRM.IDFRMPADRE, TBAFRM.IDTIPO, TBAMODULO.IDMODULO, TBAMODULO.DESCRIPCION AS MODULO, TBAMODULO.CONTRATADO, TBAMODULO.FECHAINICIO, TBAMODULO.FECHAFIN, TBAMODULO.FECHAPAGO FROM TBAFRM INNER JOIN TBAMODULO ON TBAMODULO.IDMODULO = TBAFRM.IDMODULO order by TBAFRM.DESCRIPCION";
                     SqlCommand sqlCmd = new SqlCommand(qry, cn);
                    cn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        result.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is written but not rethrown, so the caller gets the rows read before
                // the failure, or an empty list if it failed before reading any.
                Console.Write(ex.Message);
            }

            return result;

        }
        /// <summary>
        /// Returns every screen ordered by DESCRIPCION with no type, parent or contract filter; on
        /// error it writes the message and rethrows.
        /// </summary>
        public static List<FRM> GetAll(string connString)
        {
            List<FRM> result = new List<FRM>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDFRM, NOMBRE, DESCRIPCION, IDFRMPADRE, IDTIPO FROM TBAFRM order by DESCRIPCION";
                    SqlCommand sqlCmd = new SqlCommand(qry, cn);
                    cn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        result.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }

            return result;

        }
       
        /// <summary>
        /// Matches by substring, so "Cli" also matches a longer name that contains it. When several
        /// rows match, the loop overwrites the result, so the last row read wins. With no match it
        /// returns an empty FRM rather than null; on error it writes the message and rethrows.
        /// </summary>
        public static FRM GetFrmIdByFrmName(string frmName, string connString)
        {
            FRM result = new FRM();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    // The pattern is built in SQL from the parameter, so % or _ inside frmName
                    // still work as wildcards: "A_B" would also match "AXB".
                    qry = "SELECT IDFRM, NOMBRE, DESCRIPCION, IDFRMPADRE, IDTIPO FROM TBAFRM WHERE NOMBRE LIKE '%' + @NOMBRE + '%'";
                    SqlCommand sqlCmd = new SqlCommand(qry, cn);
                    sqlCmd.Parameters.AddWithValue("@NOMBRE", frmName);
                    cn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        result = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return result;

        }

        /// <summary>
        /// Maps only the row the reader is on now; the caller must have called Read and moves the
        /// reader forward itself. IDFRM is parsed with no DBNull check, so a NULL there makes
        /// int.Parse throw, while any other NULL column leaves its property at its default.
        /// </summary>
        public static FRM ToEntity(SqlDataReader reader)
        {
            FRM result = new FRM();
            result.IDFRM = int.Parse(reader["IDFRM"].ToString());
            if (reader["IDFRMPADRE"] != DBNull.Value) result.IDFRMPADRE = int.Parse(reader["IDFRMPADRE"].ToString());
            if (reader["NOMBRE"] != DBNull.Value) result.NOMBRE = reader["NOMBRE"].ToString();
            if (reader["DESCRIPCION"] != DBNull.Value) result.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["IDTIPO"] != DBNull.Value) result.IDTIPO = int.Parse(reader["IDTIPO"].ToString());

            // HasColumn lets one mapper serve both the five-column queries and the joined query:
            // when a module column is absent from the result, its property is left unset instead
            // of the indexer throwing.
            if(Helpers.HasColumn(reader,"IDMODULO")) if (reader["IDMODULO"] != DBNull.Value) result.IDMODULO = int.Parse(reader["IDMODULO"].ToString());
            if (Helpers.HasColumn(reader, "IDMODULO")) if (reader["IDMODULO"] != DBNull.Value) result.IDMODULO = int.Parse(reader["IDMODULO"].ToString());
            if (Helpers.HasColumn(reader, "MODULO")) if (reader["MODULO"] != DBNull.Value) result.MODULO = reader["MODULO"].ToString();
            // The value goes through text, so it must read as "True" or "False" for bool.Parse to
            // accept it.
            if (Helpers.HasColumn(reader, "CONTRATADO")) if (reader["CONTRATADO"] != DBNull.Value) result.CONTRATADO =  bool.Parse(reader["CONTRATADO"].ToString());
            if (Helpers.HasColumn(reader, "FECHAINICIO")) if (reader["FECHAINICIO"] != DBNull.Value) result.FECHAINICIO = DateTime.Parse(reader["FECHAINICIO"].ToString());
            if (Helpers.HasColumn(reader, "FECHAFIN")) if (reader["FECHAFIN"] != DBNull.Value) result.FECHAFIN = DateTime.Parse(reader["FECHAFIN"].ToString());
            if (Helpers.HasColumn(reader, "FECHAPAGO")) if (reader["FECHAPAGO"] != DBNull.Value) result.FECHAPAGO = DateTime.Parse(reader["FECHAPAGO"].ToString());
            

            return result;
        }

        public static void ToSql(FRM item, ref SqlCommand qry)
        {
            if (item.IDFRMPADRE != null) qry.Parameters.AddWithValue("@IDFRMPADRE", item.IDFRMPADRE); else qry.Parameters.AddWithValue("@IDFRMPADRE", DBNull.Value);
            // Empty strings are treated like null, so a NOMBRE of "" is stored as NULL, not as an
            // empty string.
            if (!string.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.IDTIPO != null) qry.Parameters.AddWithValue("@IDTIPO", item.IDTIPO); else qry.Parameters.AddWithValue("@IDTIPO", DBNull.Value);
            if (item.IDMODULO != null) qry.Parameters.AddWithValue("@IDMODULO", item.IDMODULO); else qry.Parameters.AddWithValue("@IDMODULO", DBNull.Value);
        }
    }
}
