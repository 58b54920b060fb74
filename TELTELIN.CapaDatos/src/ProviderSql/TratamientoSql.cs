/*
 * Reads and saves Tratamiento rows in TBATRATAMIENTO. Reads map rows through ToEntity, and writes
 * fill parameters through ToSql. Insert returns the new identity, while Update returns the
 * affected row count. Each method opens and disposes its own connection and rethrows any
 * exception.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TratamientoSql
    {
        public static List<Tratamiento> GetAll(string connString, bool esActivo = true)
        {
            List<Tratamiento> ObjEnlace = new List<Tratamiento>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // Only rows whose ACTIVO equals the flag are returned, so with the default
                    // true both inactive and NULL-ACTIVO rows are left out. TIMESTAMP is not
                    // selected here, which works because ToEntity never reads it.
                    query = "SELECT IDTRATAMIENTO,DESCRIPCION,ACTIVO FROM TBATRATAMIENTO WHERE ACTIVO = @ACTIVO";
                    SqlCommand qry = new SqlCommand(query, cn);
                    qry.Parameters.AddWithValue("@ACTIVO", esActivo);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        ObjEnlace.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ObjEnlace;
        }

        public static Tratamiento Get(int id, string connString)
        {
            Tratamiento ObjEnlace = null;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // This query selects TIMESTAMP as well, though the mapping ignores it. Any
                    // column that ToEntity does read must stay in every SELECT that feeds it.
                    query = "SELECT IDTRATAMIENTO,DESCRIPCION,ACTIVO,TIMESTAMP FROM TBATRATAMIENTO WHERE IDTRATAMIENTO = @IDTRATAMIENTO";
                    SqlCommand qry = new SqlCommand(query, cn);
                    qry.Parameters.AddWithValue("@IDTRATAMIENTO", id);
                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // Stays null if the id has no row.
                        ObjEnlace = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ObjEnlace;
        }

        public static int Insert(Tratamiento item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand cmdInsert = new SqlCommand("INSERT TBATRATAMIENTO (DESCRIPCION,ACTIVO) VALUES (@DESCRIPCION,@ACTIVO); SELECT SCOPE_IDENTITY()", cn);
                    ToSql(item, ref cmdInsert);
                    cn.Open();
                    // If the new row gets identity 8, the SELECT in the same batch returns 8 as a
                    // decimal, and Convert.ToInt32 makes it the int 8 that is returned.
                    id = Convert.ToInt32(cmdInsert.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return id;
        }

        public static int Update(Tratamiento item, string connString)
        {
            int filasAfectadas = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    SqlCommand cmdUpdate = new SqlCommand("UPDATE TBATRATAMIENTO SET DESCRIPCION = @DESCRIPCION, ACTIVO = @ACTIVO WHERE IDTRATAMIENTO = @IDTRATAMIENTO;", cn);
                    cmdUpdate.Parameters.AddWithValue("@IDTRATAMIENTO", item.IDTRATAMIENTO);
                    ToSql(item, ref cmdUpdate);
                    cn.Open();
                    // Returns 0 when no row has that IDTRATAMIENTO; the UPDATE never inserts a
                    // row.
                    filasAfectadas = cmdUpdate.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return filasAfectadas;
        }
        private static void ToSql(Tratamiento item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.DESCRIPCION))
                qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION);
            else
                qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.ACTIVO != null)
                qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO);
            else
                qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
        }

        public static Tratamiento ToEntity(SqlDataReader reader)
        {
            var item = new Tratamiento();
            if (reader["IDTRATAMIENTO"] != DBNull.Value)
                item.IDTRATAMIENTO = int.Parse(reader["IDTRATAMIENTO"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["ACTIVO"] != DBNull.Value)
                item.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());
            return item;
        }
    }
}
