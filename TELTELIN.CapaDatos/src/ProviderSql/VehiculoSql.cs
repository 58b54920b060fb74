/*
 * Maps Vehiculo objects to and from TBAVEHICULO through four static operations that each open
 * their own connection from the given string. Get and GetAll run the same thirteen-column SELECT
 * and hand rows to ToEntity; Insert and Update both fill the twelve non-key parameters through
 * ToSql, so both statements must keep using the names it adds. Insert returns the new identity,
 * Update the affected row count, and errors are rethrown to the caller.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds no fields, so calls share nothing but the connection string each caller passes.
    /// </summary>
    public class VehiculoSql
    {
        /// <summary>
        /// Looks up one vehicle by IDVEHICULO; returns null when no row matches.
        /// </summary>
        public static Vehiculo Get(int id, string connString)
        {
            Vehiculo vehiculo = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDVEHICULO, IDCLIENTE, IDMARCA, IDMODELO, IDCOLOR, CODIGO, PLACAS, NOSERIE, NOECONOMICO, ANIO, OBSERVACIONES, NOSERIEMOTOR, TIPO " +
                             "FROM TBAVEHICULO " +
                             "WHERE IDVEHICULO = @IDVEHICULO";
                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDVEHICULO", id);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    // Each Read overwrites vehiculo, so if several rows matched, the last one read
                    // would be returned.
                    while (reader.Read())
                    {
                        vehiculo = ToEntity(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vehiculo;
        }

        /// <summary>
        /// Reads every row with no WHERE or ORDER BY, so list order is whatever the server returns;
        /// an empty table yields an empty list, not null.
        /// </summary>
        public static List<Vehiculo> GetAll(string connString)
        {
            List<Vehiculo> lista = new List<Vehiculo>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDVEHICULO, IDCLIENTE, IDMARCA, IDMODELO, IDCOLOR, CODIGO, PLACAS, NOSERIE, NOECONOMICO, ANIO, OBSERVACIONES, NOSERIEMOTOR, TIPO " + 
                             "FROM TBAVEHICULO ";
                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        lista.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lista;
        }


        /// <summary>
        /// Inserts one vehicle and returns the new IDVEHICULO; item.IDVEHICULO is ignored, since
        /// the key is not in the column list.
        /// </summary>
        public static int Insert(Vehiculo item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAVEHICULO(IDCLIENTE, IDMARCA, IDMODELO, IDCOLOR, CODIGO, PLACAS, NOSERIE, NOECONOMICO, ANIO, OBSERVACIONES, NOSERIEMOTOR, TIPO) " +
                                                    "VALUES(@IDCLIENTE, @IDMARCA, @IDMODELO, @IDCOLOR, @CODIGO, @PLACAS, @NOSERIE, @NOECONOMICO, @ANIO, @OBSERVACIONES, @NOSERIEMOTOR, @TIPO); SELECT SCOPE_IDENTITY()", conn);

                    // ToSql adds exactly the twelve parameters named in VALUES; a column added to
                    // the statement needs its parameter added there too.
                    ToSql(item, ref qry);
                    conn.Open();
                    // SCOPE_IDENTITY() comes back as a decimal, which Convert.ToInt32 turns into
                    // the int id.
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
        /// Overwrites all twelve non-key columns, so a property left null or empty clears its
        /// column to NULL rather than keeping the stored value; returns rows changed, 0 when the id
        /// is not found.
        /// </summary>
        public static int Update(Vehiculo item, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBAVEHICULO SET " +
                                                    "IDCLIENTE=@IDCLIENTE, IDMARCA=@IDMARCA, IDMODELO=@IDMODELO, IDCOLOR=@IDCOLOR, CODIGO=@CODIGO, PLACAS=@PLACAS, NOSERIE=@NOSERIE, NOECONOMICO=@NOECONOMICO, ANIO=@ANIO, " + 
                                                    "OBSERVACIONES=@OBSERVACIONES, NOSERIEMOTOR=@NOSERIEMOTOR, TIPO=@TIPO " +
                                                    "WHERE IDVEHICULO=@IDVEHICULO; ", conn);


                    // ToSql does not add the key, so Update supplies @IDVEHICULO itself for the
                    // WHERE clause.
                    qry.Parameters.AddWithValue("@IDVEHICULO", item.IDVEHICULO);
                    ToSql(item, ref qry);
                    conn.Open();
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return res;
        }


        /// <summary>
        /// Adds one parameter per non-key column, with DBNull for a nullable int without a value or
        /// a null or empty string; e.g. PLACAS set to an empty string is written as NULL.
        /// </summary>
        private static void ToSql(Vehiculo item, ref SqlCommand qry)
        {
            if (item.IDCLIENTE.HasValue)
                qry.Parameters.AddWithValue("@IDCLIENTE", item.IDCLIENTE);
            else
                qry.Parameters.AddWithValue("@IDCLIENTE", System.DBNull.Value);

            if (item.IDMARCA.HasValue)
                qry.Parameters.AddWithValue("@IDMARCA", item.IDMARCA);
            else
                qry.Parameters.AddWithValue("@IDMARCA", System.DBNull.Value);

            if (item.IDMODELO.HasValue)
                qry.Parameters.AddWithValue("@IDMODELO", item.IDMODELO);
            else
                qry.Parameters.AddWithValue("@IDMODELO", System.DBNull.Value);

            if (item.IDCOLOR.HasValue)
                qry.Parameters.AddWithValue("@IDCOLOR", item.IDCOLOR);
            else
                qry.Parameters.AddWithValue("@IDCOLOR", System.DBNull.Value);

            // Strings use IsNullOrEmpty, so an empty CODIGO and a null one both reach the table as
            // NULL.
            if (!string.IsNullOrEmpty(item.CODIGO))
                qry.Parameters.AddWithValue("@CODIGO", item.CODIGO);
            else
                qry.Parameters.AddWithValue("@CODIGO", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.PLACAS))
                qry.Parameters.AddWithValue("@PLACAS", item.PLACAS);
            else
                qry.Parameters.AddWithValue("@PLACAS", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOSERIE))
                qry.Parameters.AddWithValue("@NOSERIE", item.NOSERIE);
            else
                qry.Parameters.AddWithValue("@NOSERIE", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOECONOMICO))
                qry.Parameters.AddWithValue("@NOECONOMICO", item.NOECONOMICO);
            else
                qry.Parameters.AddWithValue("@NOECONOMICO", System.DBNull.Value);

            // ANIO is a string like the other text fields, not a number; it is sent as given, with
            // no range or format check.
            if (!string.IsNullOrEmpty(item.ANIO))
                qry.Parameters.AddWithValue("@ANIO", item.ANIO);
            else
                qry.Parameters.AddWithValue("@ANIO", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.NOSERIEMOTOR))
                qry.Parameters.AddWithValue("@NOSERIEMOTOR", item.NOSERIEMOTOR);
            else
                qry.Parameters.AddWithValue("@NOSERIEMOTOR", System.DBNull.Value);

            if (!string.IsNullOrEmpty(item.TIPO))
                qry.Parameters.AddWithValue("@TIPO", item.TIPO);
            else
                qry.Parameters.AddWithValue("@TIPO", System.DBNull.Value);
        }

        /// <summary>
        /// Builds a Vehiculo from the current row; a column is read only when Helpers.HasColumn
        /// passes for its name and its value is not DBNull, otherwise the property keeps its
        /// default.
        /// </summary>
        private static Vehiculo ToEntity(SqlDataReader reader)
        {
            Vehiculo vehiculo = new Vehiculo();
            // Ids go through their string form, e.g. an int 15 becomes the text 15 and int.Parse
            // returns 15.
            if (Helpers.HasColumn(reader, "IDVEHICULO") && reader["IDVEHICULO"] != System.DBNull.Value)
                vehiculo.IDVEHICULO = int.Parse(reader["IDVEHICULO"].ToString());
            if (Helpers.HasColumn(reader, "IDCLIENTE") && reader["IDCLIENTE"] != System.DBNull.Value)
                vehiculo.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());
            if (Helpers.HasColumn(reader, "IDMARCA") && reader["IDMARCA"] != System.DBNull.Value)
                vehiculo.IDMARCA = int.Parse(reader["IDMARCA"].ToString());
            if (Helpers.HasColumn(reader, "IDMODELO") && reader["IDMODELO"] != System.DBNull.Value)
                vehiculo.IDMODELO = int.Parse(reader["IDMODELO"].ToString());
            if (Helpers.HasColumn(reader, "IDCOLOR") && reader["IDCOLOR"] != System.DBNull.Value)
                vehiculo.IDCOLOR = int.Parse(reader["IDCOLOR"].ToString());
            // Because ToSql writes an empty string as NULL and a NULL is skipped here, a text
            // field saved empty reads back unassigned rather than as an empty string.
            if (Helpers.HasColumn(reader, "CODIGO") && reader["CODIGO"] != System.DBNull.Value)
                vehiculo.CODIGO = reader["CODIGO"].ToString();
            if (Helpers.HasColumn(reader, "PLACAS") && reader["PLACAS"] != System.DBNull.Value)
                vehiculo.PLACAS = reader["PLACAS"].ToString();
            if (Helpers.HasColumn(reader, "NOSERIE") && reader["NOSERIE"] != System.DBNull.Value)
                vehiculo.NOSERIE = reader["NOSERIE"].ToString();
            if (Helpers.HasColumn(reader, "NOECONOMICO") && reader["NOECONOMICO"] != System.DBNull.Value)
                vehiculo.NOECONOMICO = reader["NOECONOMICO"].ToString();
            // ANIO is taken as ToString() of whatever the column holds, so it stays text in the
            // entity.
            if (Helpers.HasColumn(reader, "ANIO") && reader["ANIO"] != System.DBNull.Value)
                vehiculo.ANIO = reader["ANIO"].ToString();
            if (Helpers.HasColumn(reader, "OBSERVACIONES") && reader["OBSERVACIONES"] != System.DBNull.Value)
                vehiculo.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (Helpers.HasColumn(reader, "NOSERIEMOTOR") && reader["NOSERIEMOTOR"] != System.DBNull.Value)
                vehiculo.NOSERIEMOTOR = reader["NOSERIEMOTOR"].ToString();
            if (Helpers.HasColumn(reader, "TIPO") && reader["TIPO"] != System.DBNull.Value)
                vehiculo.TIPO = reader["TIPO"].ToString();
            // Properties whose checks failed keep their defaults, and the returned object itself
            // is never null.
            return vehiculo;
        }
    }
}
