/*
 * Reads and writes TBAMECANICO rows as Mecanico entities through Get, GetAll, Insert and Update,
 * each using its own connection. All five non-key columns are text. ToSql therefore maps each null
 * or empty string to NULL, and ToEntity copies each non-null column back as a string, parsing only
 * the key. Insert and Update share ToSql, so both write exactly the same five parameters.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
    using System;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using TELTELIN.CapaDatos.Entities;
    
    public class MecanicoSql
    {
        /// <summary>
        /// Returns null when no TBAMECANICO row has IDMECANICO = id.
        /// </summary>
        public static Mecanico Get(int id, string connString)
        {
            Mecanico o = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDMECANICO, NOMBRE, APELLIDO, DOMICILIO, TELEFONO, OBSERVACIONES FROM TBAMECANICO WHERE IDMECANICO = @IDMECANICO";

                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDMECANICO", id);

                    conn.Open();

                    // Reading has to finish inside the using block, because leaving it closes the
                    // connection the reader depends on.
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        o = ToEntity(dr);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return o;
        }

        /// <summary>
        /// Each row becomes a new Mecanico, added in the order the reader returns the rows.
        /// </summary>
        public static List<Mecanico> GetAll(string connString)
        {
            List<Mecanico> olist = new List<Mecanico>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qryStr = string.Empty;
                    qryStr = "SELECT IDMECANICO, NOMBRE, APELLIDO, DOMICILIO, TELEFONO, OBSERVACIONES FROM TBAMECANICO";

                    SqlCommand qry = new SqlCommand(qryStr, conn);

                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        olist.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return olist;
        }

        public static int Insert(Mecanico item, string connString)
        {
            int result = 0;
            
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // ToSql must supply all five parameters named here, since SQL Server rejects a
                    // batch that refers to an undeclared parameter.
                    SqlCommand qry = new SqlCommand("INSERT TBAMECANICO(NOMBRE, APELLIDO, DOMICILIO, TELEFONO, OBSERVACIONES) VALUES(@NOMBRE, @APELLIDO, @DOMICILIO, @TELEFONO, @OBSERVACIONES ); SELECT SCOPE_IDENTITY()", conn);

                    ToSql(item, ref qry);

                    conn.Open();

                    // The result is the new IDMECANICO, taken from SCOPE_IDENTITY in the same
                    // batch and converted from decimal.
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        public static int Update(Mecanico item, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // All five text columns are rewritten. A Mecanico whose TELEFONO is null or ""
                    // ends up with TELEFONO NULL in the row.
                    SqlCommand qry = new SqlCommand("UPDATE TBAMECANICO SET NOMBRE=@NOMBRE, APELLIDO=@APELLIDO, DOMICILIO=@DOMICILIO, TELEFONO=@TELEFONO, OBSERVACIONES=@OBSERVACIONES " +
                                                            " WHERE IDMECANICO=@IDMECANICO; ", conn);

                    qry.Parameters.AddWithValue("@IDMECANICO", item.IDMECANICO);
                    ToSql(item, ref qry);

                    conn.Open();

                    // Returns the number of rows affected; 0 tells the caller no row had
                    // item.IDMECANICO.
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }

        
        /// <summary>
        /// Null and empty strings are treated alike: NOMBRE "" and NOMBRE null both send DBNull. A
        /// single space is not empty, so " " is sent as is.
        /// </summary>
        private static void ToSql(Mecanico item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.APELLIDO))
                qry.Parameters.AddWithValue("@APELLIDO", item.APELLIDO);
            else
                qry.Parameters.AddWithValue("@APELLIDO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DOMICILIO))
                qry.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO);
            else
                qry.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.TELEFONO))
                qry.Parameters.AddWithValue("@TELEFONO", item.TELEFONO);
            else
                qry.Parameters.AddWithValue("@TELEFONO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
        }

        /// <summary>
        /// Only IDMECANICO is parsed. The text columns are taken with ToString, so a NULL stored by
        /// ToSql comes back as a null property rather than as "".
        /// </summary>
        private static Mecanico ToEntity(SqlDataReader reader)
        {
            Mecanico o = new Mecanico();

            if (Helpers.HasColumn(reader, "IDMECANICO") && (reader["IDMECANICO"] != DBNull.Value))
                o.IDMECANICO = int.Parse(reader["IDMECANICO"].ToString());
            if (Helpers.HasColumn(reader, "NOMBRE") && (reader["NOMBRE"] != DBNull.Value))
                o.NOMBRE = reader["NOMBRE"].ToString();
            if (Helpers.HasColumn(reader, "APELLIDO") && (reader["APELLIDO"] != DBNull.Value))
                o.APELLIDO = reader["APELLIDO"].ToString();
            if (Helpers.HasColumn(reader, "DOMICILIO") && (reader["DOMICILIO"] != DBNull.Value))
                o.DOMICILIO = reader["DOMICILIO"].ToString();
            if (Helpers.HasColumn(reader, "TELEFONO") && (reader["TELEFONO"] != DBNull.Value))
                o.TELEFONO = reader["TELEFONO"].ToString();
            if (Helpers.HasColumn(reader, "OBSERVACIONES") && (reader["OBSERVACIONES"] != DBNull.Value))
                o.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            

            return o;
        }
    }
}
