/*
 * Loads every row of TBAPRIORIDAD into Prioridad entities, with ToEntity mapping one reader row at
 * a time. Any exception while connecting or reading is written to the console and not rethrown.
 * Callers then get the rows read before the failure, or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class PrioridadSql
    {
        public static List<Prioridad> GetAll(string connString)
        {
            List<Prioridad> list = new List<Prioridad>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    sql = "SELECT IDPRIORIDAD, DESCRIPCION, COLOR FROM TBAPRIORIDAD";

                    var qry = new SqlCommand(sql, conn);
                    conn.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(PrioridadSql.ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return list;
        }

        private static Prioridad ToEntity(SqlDataReader reader)
        {
            Prioridad item = new Prioridad();

            // IDPRIORIDAD stays at its default when the column holds DBNull.
            if (reader[@"IDPRIORIDAD"] != DBNull.Value)
            {
                item.IDPRIORIDAD = int.Parse(reader["IDPRIORIDAD"].ToString());
            }
            // DBNull.ToString() yields an empty string, so this single check leaves DESCRIPCION
            // unset for both DBNull and empty text. COLOR below works the same way.
            if (!String.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (!String.IsNullOrEmpty(reader["COLOR"].ToString()))
                item.COLOR = reader["COLOR"].ToString();

            return item;
        }



    }
}
