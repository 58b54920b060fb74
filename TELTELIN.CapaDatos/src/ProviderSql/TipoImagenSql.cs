/*
 * Reads and writes image-type rows in TBATIPOIMAGEN. Each method opens its own connection, builds
 * one parameterised command, and either maps result rows to TipoImagen through ToEntity or fills
 * parameters from a TipoImagen through ToSql. Insert and Update share ToSql, so both send NULL for
 * empty text and missing ids in the same way. Every exception is rethrown to the caller rather
 * than logged.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TipoImagenSql
    {
        /// <summary>
        /// idTipoImagen and esRalveTiaHabilitado do not affect the query, so every row in the
        /// table is returned.
        /// </summary>
        public static List<TipoImagen> GetAll(int idTipoImagen, string connString, bool esRalveTiaHabilitado = false)
        {
            List<TipoImagen> listItems = new List<TipoImagen>();
            string query = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();
                    query = @"SELECT IDTIPOIMAGEN,NOMBRE,IDPRODUCTO,IDSUCURSAL,CODIGOIMAGEN FROM TBATIPOIMAGEN";
                    SqlCommand sqlCmd = new SqlCommand(query, sqlConnection);
                    SqlDataReader sqlReader = sqlCmd.ExecuteReader();
                    while (sqlReader.Read())
                    {
                        listItems.Add(ToEntity(sqlReader));
                    }
                }
                return listItems;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static TipoImagen Get(int idTipoImagen, string connString, bool esRalveTiaHabilitado = false)
        {
            // Stays null when no row has the given id. If several rows matched, the loop would
            // keep the last one.
            TipoImagen item = null;
            string query = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();
                    query = @"SELECT IDTIPOIMAGEN,NOMBRE,IDPRODUCTO,IDSUCURSAL,CODIGOIMAGEN FROM TBATIPOIMAGEN WHERE IDTIPOIMAGEN = @IDTIPOIMAGEN";
                    SqlCommand sqlCmd = new SqlCommand(query, sqlConnection);
                    // The id is bound as a parameter, not spliced into the SQL text.
                    sqlCmd.Parameters.AddWithValue("@IDTIPOIMAGEN", idTipoImagen);
                    SqlDataReader sqlReader = sqlCmd.ExecuteReader();
                    while (sqlReader.Read())
                    {
                        item = ToEntity(sqlReader);
                    }
                }
                return item;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static int Insert(TipoImagen item, string connString, bool esRalveTiaHabilitado = false)
        {
            int insertID = 0;
            string query = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();
                    // The INSERT and SELECT SCOPE_IDENTITY() run as one batch, so the scalar is
                    // the identity generated by this insert. It arrives as a decimal, and
                    // Convert.ToInt32 turns it into the new IDTIPOIMAGEN, e.g. 42 stored as 42.0
                    // becomes 42.
                    query = @"INSERT INTO TBATIPOIMAGEN (NOMBRE,IDPRODUCTO,IDSUCURSAL,CODIGOIMAGEN) VALUES (@NOMBRE,@IDPRODUCTO,@IDSUCURSAL,@CODIGOIMAGEN); SELECT SCOPE_IDENTITY()";
                    SqlCommand sqlCmd = new SqlCommand(query, sqlConnection);
                    ToSql(item, ref sqlCmd);
                    insertID = Convert.ToInt32(sqlCmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return insertID;
        }

        public static int Update(TipoImagen item, string connString, bool esRalveTiaHabilitado = false)
        {
            int rows = 0;
            string qry = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {                
                    cn.Open();
                    qry = @"UPDATE TBATIPOIMAGEN SET NOMBRE=@NOMBRE , IDPRODUCTO=@IDPRODUCTO , IDSUCURSAL=@IDSUCURSAL , CODIGOIMAGEN=@CODIGOIMAGEN WHERE IDTIPOIMAGEN = @IDTIPOIMAGEN";
                    SqlCommand sqlCmd = new SqlCommand(qry, cn);
                    // The key is added separately because ToSql binds only the four data columns.
                    // SqlClient matches parameters by name, so the order in which they are added
                    // does not matter to the SQL.
                    sqlCmd.Parameters.AddWithValue("@IDTIPOIMAGEN", item.IDTIPOIMAGEN);
                    ToSql(item, ref sqlCmd);
                    // ExecuteNonQuery gives the count of changed rows, so 0 means no row had the
                    // given IDTIPOIMAGEN.
                    rows = sqlCmd.ExecuteNonQuery();
                }                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rows;
        }

        /// <summary>
        /// Fills the four data parameters named in both the INSERT and the UPDATE text. Each one is
        /// added even when there is no value, since a named parameter missing from the collection
        /// makes the command fail. Empty strings and null ids become DBNull, so saving NOMBRE as ""
        /// and reading it back through ToEntity gives an unset NOMBRE.
        /// </summary>
        private static void ToSql(TipoImagen item, ref SqlCommand sqlCmd)
        {
            if (!string.IsNullOrEmpty(item.NOMBRE))
                sqlCmd.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                sqlCmd.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (item.IDPRODUCTO != null)
                sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);
            if (item.IDSUCURSAL != null)
                sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CODIGOIMAGEN))
                sqlCmd.Parameters.AddWithValue("@CODIGOIMAGEN", item.CODIGOIMAGEN);
            else
                sqlCmd.Parameters.AddWithValue("@CODIGOIMAGEN", DBNull.Value);
        }

        /// <summary>
        /// Expects a row with all five selected columns. A NULL IDPRODUCTO or IDSUCURSAL leaves
        /// that property at its default, and the two text columns are set only when non-empty.
        /// </summary>
        private static TipoImagen ToEntity(SqlDataReader reader)
        {
            var item = new TipoImagen();
            if (reader["IDTIPOIMAGEN"] != DBNull.Value)
                item.IDTIPOIMAGEN = int.Parse(reader["IDTIPOIMAGEN"].ToString());
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString()))
                item.NOMBRE = reader["NOMBRE"].ToString();
            if (reader["IDPRODUCTO"] != DBNull.Value)
                item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (reader["IDSUCURSAL"] != DBNull.Value)
                item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            if (!string.IsNullOrEmpty(reader["CODIGOIMAGEN"].ToString()))
                item.CODIGOIMAGEN = reader["CODIGOIMAGEN"].ToString();
            return item;
        }

    }
}
