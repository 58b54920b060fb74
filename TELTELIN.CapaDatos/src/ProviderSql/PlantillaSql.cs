using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Summary description for PlantillaSql
    /// </summary>
    public class PlantillaSql
    {
        /// <summary>
        /// Obtener todas las plantillas de la tabla TBAPLANTILLA
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<Plantilla> GetAll(string connString)
        {
            var list = new List<Plantilla>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    query = "SELECT IDPLANTILLA, DESCRIPCION FROM TBAPLANTILLA";

                    SqlCommand qry = new SqlCommand(query, conn);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }
        /// <summary>
        /// Retorna un item de tipo Plantilla a partir de un data reader de SQL
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static Plantilla ToEntity(SqlDataReader reader)
        {
            Plantilla item = new Plantilla();

            if (reader["IDPLANTILLA"] != DBNull.Value)
                item.IDPLANTILLA = int.Parse(reader["IDPLANTILLA"].ToString());

            // DBNull.ToString() returns an empty string. So a NULL and an empty DESCRIPCION both
            // leave the property at its default.
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();

            return item;
        }
    }
}
