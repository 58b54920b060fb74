/*
 * Loads the whole TBAIMPUESTO table into Impuesto entities over one SqlConnection per call,
 * mapping each row by column name in ToEntity.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ImpuestoSql
    {
        /// <summary>
        /// SELECT * ties this to the table's columns, since ToEntity reads TBAIMPUESTO,
        /// DESCRIPCION, TASA and TIPO by name. Any error, including a missing column, is written to
        /// the console and the rows read so far are returned.
        /// </summary>
        public static List<Impuesto> GetAll(string connString)
        {
            List<Impuesto> lista = new List<Impuesto>();
            try
            {
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                    String sql = String.Empty;
                    sql = @"SELECT * FROM TBAIMPUESTO";

                    SqlCommand cmd = new SqlCommand(sql, cnx);

                    cnx.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        lista.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
              Console.Write(ex.Message);
            }
            return lista;
        }

        private static void ToSql(Impuesto item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.TIPO)) qry.Parameters.AddWithValue("@TIPO", item.TIPO); else qry.Parameters.AddWithValue("@TIPO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.TASA.HasValue) qry.Parameters.AddWithValue("@TASA", item.TASA); else qry.Parameters.AddWithValue("@TASA", DBNull.Value);
    }

        public static Impuesto ToEntity(SqlDataReader reader)
        {

          Impuesto item = new Impuesto();
          // The key column shares the table's name, TBAIMPUESTO, and fills the property of the
          // same name.
          if (reader["TBAIMPUESTO"] != DBNull.Value) item.TBAIMPUESTO = int.Parse(reader["TBAIMPUESTO"].ToString());
          if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
          if (reader["TASA"] != DBNull.Value) item.TASA = double.Parse(reader["TASA"].ToString());
          if (!string.IsNullOrEmpty(reader["TIPO"].ToString())) item.TIPO = reader["TIPO"].ToString();
          return item;
        }
    }
}
