using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;


namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Data access for TBAVENTAMESSINCRONIZADO, the months of San sales already imported for a
    /// branch; MES holds the month's name, e.g. V032024.
    /// </summary>
    public class MesSincronizadoSql
    {
        /// <summary>
        /// True when the month is already recorded for the branch.
        /// </summary>
        public static bool Exists(string nombre, int sucursalId, string connString)
        {
            bool exist = false;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT IDVENTAMESSINCRONIZADO FROM TBAVENTAMESSINCRONIZADO " +
                                                    "WHERE MES = @MES AND IDSUCURSAL = @IDSUCURSAL", conn);
                    qry.Parameters.AddWithValue("@MES", nombre);
                    qry.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();

                    while (reader.Read())
                    {
                        exist = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return exist;
        }

        /// <summary>
        /// Returns the new IDVENTAMESSINCRONIZADO read from SCOPE_IDENTITY in the same batch.
        /// </summary>
        public static int Insert(MesSincronizado item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBAVENTAMESSINCRONIZADO(MES, IDSUCURSAL) " +
                                                    "VALUES(@MES, @IDSUCURSAL); SELECT SCOPE_IDENTITY()", conn);
                    qry.Parameters.AddWithValue("@MES", item.Nombre);
                    if (item.SucursalId.HasValue)
                        qry.Parameters.AddWithValue("@IDSUCURSAL", item.SucursalId);
                    else
                        qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
                    conn.Open();
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return id;
        }
    }
}
