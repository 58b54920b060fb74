/*
 * Reads and writes rows of TBAPRODUCCIONMASA with ADO.NET. Each call opens its own SqlConnection,
 * maps reader rows to ProduccionMasa through ToEntity, and binds an entity's properties as command
 * parameters through ToSql. The esRalveTiaHabilitado flag decides whether IDSUCURSAL and
 * IDAPLICACION take part: it picks the SQL text in Insert, Update and UpdateIdCorte, and must
 * reach ToSql and ToEntity with the same value so the bound parameters and mapped fields match
 * that text. UpdateIdCorte changes only IDCORTE, EXISTENCIAINSUMO and KGVENDIDOS.
 * GetVentasProduccionMasaDiaria sums KGVENDIDOS, KGPRODUCIDOS and SACOS over the TBACORTE rows
 * that started on one calendar day.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ProduccionMasaSql
    {
        /// <summary>
        /// Returns the rows whose FECHA falls on a day from fechaInicio to fechaFin inclusive,
        /// ordered by FECHA, or an empty list when none match.
        /// </summary>
        public static List<ProduccionMasa> GetAll(string connString, DateTime fechaInicio, DateTime fechaFin, bool esRalveTiaHabilitado = false)
        {
            List<ProduccionMasa> lst = new List<ProduccionMasa>();
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;
                    // The round trip through a style-103 string (dd/mm/yyyy) and back to datetime
                    // drops FECHA's time of day, so a row stamped in the afternoon of the end day
                    // still matches a fechaFin at midnight. The parameters keep their own time,
                    // though: with a fechaInicio of 08:00, that day's rows become midnight, which
                    // is less than 08:00, so they are left out.
                    qryString = "SELECT IDPRODUCCIONMASA,IDCORTE,FECHA,BATIDAS,SACOS,KGSDESPERDICIOS,MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,IDSUCURSAL,IDAPLICACION,EXISTENCIAINSUMO,KGVENDIDOS FROM TBAPRODUCCIONMASA WHERE convert(datetime, convert(varchar, TBAPRODUCCIONMASA.FECHA, 103), 103) BETWEEN @FECHAINI AND @FECHAFIN ORDER BY TBAPRODUCCIONMASA.FECHA";

                    SqlCommand qry = new SqlCommand(qryString, cn);
                    qry.Parameters.AddWithValue("@FECHAINI", fechaInicio);
                    qry.Parameters.AddWithValue("@FECHAFIN", fechaFin);

                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // The SELECT always returns IDSUCURSAL and IDAPLICACION, but ToEntity
                        // reads those two columns only when the flag is set.
                        lst.Add(ToEntity(dr, esRalveTiaHabilitado));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return lst;
        }

        /// <summary>
        /// Reads the row or rows for one IDCORTE. Returns null when there is none; when several
        /// rows share the IDCORTE, the loop overwrites produccion each time, so the last row read
        /// is returned.
        /// </summary>
        public static ProduccionMasa Get(int idCorte, string connString, bool esRalveTiaHabilitado = false)
        {
            ProduccionMasa produccion = null;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    string qryString = string.Empty;
                    qryString = "SELECT IDPRODUCCIONMASA,IDCORTE,FECHA,BATIDAS,SACOS,KGSDESPERDICIOS,MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,IDSUCURSAL,IDAPLICACION,EXISTENCIAINSUMO,KGVENDIDOS FROM TBAPRODUCCIONMASA WHERE IDCORTE = @IDCORTE";

                    SqlCommand qry = new SqlCommand(qryString, cn);
                    qry.Parameters.AddWithValue("@IDCORTE", idCorte);

                    cn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        produccion = ToEntity(dr, esRalveTiaHabilitado);                        
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return produccion ;
        }

        /// <summary>
        /// Inserts item and returns its new IDPRODUCCIONMASA, taken from SELECT SCOPE_IDENTITY() in
        /// the same batch so it reports the identity this INSERT created.
        /// </summary>
        public static int Insert(ProduccionMasa item, string connString, bool esRalveTiaHabilitado = false)
        {
            int newID = 0;
            string qryString = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // Without the flag, the INSERT leaves out IDSUCURSAL and IDAPLICACION, so
                    // those columns get whatever the table supplies on its own.
                    if (esRalveTiaHabilitado)
                    {
                        qryString = "INSERT TBAPRODUCCIONMASA (IDCORTE,FECHA,BATIDAS,SACOS,KGSDESPERDICIOS,MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,IDSUCURSAL,IDAPLICACION,EXISTENCIAINSUMO,KGVENDIDOS) VALUES(@IDCORTE,@FECHA,@BATIDAS,@SACOS,@KGSDESPERDICIOS,@MASARESIDUAL,@KGPRODUCIDOS,@RENDIMIENTO,@IDSUCURSAL,@IDAPLICACION,@EXISTENCIAINSUMO,@KGVENDIDOS); SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        qryString = "INSERT TBAPRODUCCIONMASA (IDCORTE,FECHA,BATIDAS,SACOS,KGSDESPERDICIOS,MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,EXISTENCIAINSUMO,KGVENDIDOS) VALUES(@IDCORTE,@FECHA,@BATIDAS,@SACOS,@KGSDESPERDICIOS,@MASARESIDUAL,@KGPRODUCIDOS,@RENDIMIENTO,@EXISTENCIAINSUMO,@KGVENDIDOS); SELECT SCOPE_IDENTITY()";
                    }

                    SqlCommand qry = new SqlCommand(qryString, cn);
                    // ToSql adds @IDSUCURSAL and @IDAPLICACION only when given the same flag used
                    // to choose the text above. If the flags differ, the longer INSERT is missing
                    // parameters and the command fails.
                    ToSql(item, ref qry, esRalveTiaHabilitado);

                    cn.Open();
                    // SCOPE_IDENTITY() comes back as a numeric value, so Convert.ToInt32 turns it
                    // into the int key.
                    newID = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return newID;
        }

        public static int Update(ProduccionMasa item, string connString, bool esRalveTiaHabilitado = false, int? idSucursal = null)
        {
            int result = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();

                    SqlCommand qry = new SqlCommand();

                    if (esRalveTiaHabilitado)
                    {
                        qry = new SqlCommand("UPDATE TBAPRODUCCIONMASA SET IDCORTE = @IDCORTE, FECHA = @FECHA, BATIDAS=@BATIDAS, SACOS=@SACOS,KGSDESPERDICIOS=@KGSDESPERDICIOS,MASARESIDUAL=@MASARESIDUAL,KGPRODUCIDOS=@KGPRODUCIDOS,RENDIMIENTO=@RENDIMIENTO,EXISTENCIAINSUMO = @EXISTENCIAINSUMO,KGVENDIDOS = @KGVENDIDOS WHERE IDPRODUCCIONMASA = @IDPRODUCCIONMASA AND IDSUCURSAL = @IDSUCURSAL;", cn);
                    }
                    else
                    {
                        qry = new SqlCommand("UPDATE TBAPRODUCCIONMASA SET IDCORTE = @IDCORTE, FECHA = @FECHA, BATIDAS=@BATIDAS, SACOS=@SACOS,KGSDESPERDICIOS=@KGSDESPERDICIOS,MASARESIDUAL=@MASARESIDUAL,KGPRODUCIDOS=@KGPRODUCIDOS,RENDIMIENTO=@RENDIMIENTO,EXISTENCIAINSUMO = @EXISTENCIAINSUMO,KGVENDIDOS = @KGVENDIDOS WHERE IDPRODUCCIONMASA = @IDPRODUCCIONMASA;", cn);
                    }

                    // ToSql never adds @IDPRODUCCIONMASA, so the key that the WHERE clause needs
                    // is bound here.
                    qry.Parameters.AddWithValue("@IDPRODUCCIONMASA", item.IDPRODUCCIONMASA);

                    ToSql(item, ref qry, esRalveTiaHabilitado);

                    result = qry.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Sets IDCORTE, EXISTENCIAINSUMO and KGVENDIDOS on one row from the given arguments and
        /// returns the number of rows affected.
        /// </summary>
        public static int UpdateIdCorte(int idProduccionMasa, int idCorte, decimal existenciaInsumo, decimal kgVendidos, string connString, bool esRalveTiaHabilitado = false, int? idSucursal = null)
        {
            int result = 0;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();

                    SqlCommand qry = new SqlCommand();

                    if (esRalveTiaHabilitado)
                    {
                        // Under the default ANSI_NULLS setting, a comparison with NULL is never
                        // true. So a null idSucursal updates nothing and the method returns 0.
                        qry = new SqlCommand("UPDATE TBAPRODUCCIONMASA SET IDCORTE = @IDCORTE, EXISTENCIAINSUMO = @EXISTENCIAINSUMO, KGVENDIDOS = @KGVENDIDOS WHERE IDPRODUCCIONMASA = @IDPRODUCCIONMASA AND IDSUCURSAL = @IDSUCURSAL;", cn);
                        // A null idSucursal is sent as DBNull.Value.
                        qry.Parameters.AddWithValue("@IDSUCURSAL", (object)idSucursal ?? DBNull.Value);
                    }
                    else
                    {
                        qry = new SqlCommand("UPDATE TBAPRODUCCIONMASA SET IDCORTE = @IDCORTE, EXISTENCIAINSUMO = @EXISTENCIAINSUMO, KGVENDIDOS = @KGVENDIDOS WHERE IDPRODUCCIONMASA = @IDPRODUCCIONMASA;", cn);
                    }

                    qry.Parameters.AddWithValue("@IDPRODUCCIONMASA", idProduccionMasa);
                    qry.Parameters.AddWithValue("@IDCORTE", idCorte);
                    qry.Parameters.AddWithValue("@EXISTENCIAINSUMO", existenciaInsumo);
                    qry.Parameters.AddWithValue("@KGVENDIDOS", kgVendidos);
   
                    result = qry.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Sums over the TBAPRODUCCIONMASA rows whose IDCORTE belongs to a TBACORTE row with
        /// IDESTATUS = 2 whose FECHAINICIO falls on the calendar day of fechaInicioCorte.
        /// </summary>
        public static ProduccionMasa GetVentasProduccionMasaDiaria(DateTime fechaInicioCorte, string connString)
        {
            // The three totals start at 0 because SUM over no rows yields one row of NULLs, which
            // the DBNull checks below skip. A day with no matching rows therefore returns zeros
            // rather than nulls.
            ProduccionMasa produccion = new ProduccionMasa{KGVENDIDOS = 0, KGPRODUCIDOS = 0, SACOS = 0};
            string qryString = string.Empty;
            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();

                    // Inside the subquery, FECHAINICIO passes through the same style-103 round
                    // trip that drops its time of day.
                    qryString = "SELECT SUM(KGVENDIDOS) AS SUMATORIAKGVENDIDOS, SUM(KGPRODUCIDOS) AS KGPRODUCIDOS, SUM(SACOS) AS SACOS FROM TBAPRODUCCIONMASA WHERE IDCORTE IN (SELECT IDCORTE FROM TBACORTE WHERE convert(datetime, convert(varchar, TBACORTE.FECHAINICIO, 103), 103) BETWEEN @FECHAINICIO AND @FECHAFIN AND IDESTATUS = 2)";

                    SqlCommand qry = new SqlCommand(qryString, cn);
                    // Both bounds are the same midnight date, so BETWEEN matches exactly one day.
                    // For example, a TBACORTE row starting at 14:30 matches a fechaInicioCorte of
                    // 09:00 on the same day, since both sides become midnight.
                    qry.Parameters.AddWithValue("@FECHAINICIO", fechaInicioCorte.Date);
                    qry.Parameters.AddWithValue("@FECHAFIN", fechaInicioCorte.Date);

                    SqlDataReader dr = qry.ExecuteReader();
                    // An aggregate with no GROUP BY returns exactly one row, so this loop body
                    // runs once.
                    while (dr.Read())
                    {
                        if (dr["SUMATORIAKGVENDIDOS"] != DBNull.Value)
                            produccion.KGVENDIDOS = decimal.Parse(dr["SUMATORIAKGVENDIDOS"].ToString());

                        if (dr["KGPRODUCIDOS"] != DBNull.Value)
                            produccion.KGPRODUCIDOS = decimal.Parse(dr["KGPRODUCIDOS"].ToString());

                        if (dr["SACOS"] != DBNull.Value)
                            produccion.SACOS = decimal.Parse(dr["SACOS"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return produccion;
        }
        #region Métodos de apoyo

        /// <summary>
        /// Binds the ten columns shared by both SQL variants, sending DBNull.Value for any null
        /// property so the column receives SQL NULL.
        /// </summary>
        private static void ToSql(ProduccionMasa item, ref SqlCommand qry, bool esRalveTiaHabilitado = false)
        {
            if (item.IDCORTE != null) qry.Parameters.AddWithValue("@IDCORTE", item.IDCORTE); else qry.Parameters.AddWithValue("@IDCORTE", DBNull.Value);
            if (item.FECHA != null) qry.Parameters.AddWithValue("@FECHA", item.FECHA); else qry.Parameters.AddWithValue("@FECHA", DBNull.Value);
            if (item.BATIDAS != null) qry.Parameters.AddWithValue("@BATIDAS", item.BATIDAS); else qry.Parameters.AddWithValue("@BATIDAS", DBNull.Value);
            if (item.SACOS != null) qry.Parameters.AddWithValue("@SACOS", item.SACOS); else qry.Parameters.AddWithValue("@SACOS", DBNull.Value);
            if (item.KGSDESPERDICIOS != null) qry.Parameters.AddWithValue("@KGSDESPERDICIOS", item.KGSDESPERDICIOS); else qry.Parameters.AddWithValue("@KGSDESPERDICIOS", DBNull.Value);
            if (item.MASARESIDUAL != null) qry.Parameters.AddWithValue("@MASARESIDUAL", item.MASARESIDUAL); else qry.Parameters.AddWithValue("@MASARESIDUAL", DBNull.Value);
            if (item.KGPRODUCIDOS != null) qry.Parameters.AddWithValue("@KGPRODUCIDOS", item.KGPRODUCIDOS); else qry.Parameters.AddWithValue("@KGPRODUCIDOS", DBNull.Value);
            if (item.RENDIMIENTO != null) qry.Parameters.AddWithValue("@RENDIMIENTO", item.RENDIMIENTO); else qry.Parameters.AddWithValue("@RENDIMIENTO", DBNull.Value);
            if (item.EXISTENCIAINSUMO != null) qry.Parameters.AddWithValue("@EXISTENCIAINSUMO", item.EXISTENCIAINSUMO); else qry.Parameters.AddWithValue("@EXISTENCIAINSUMO", DBNull.Value);
            if (item.KGVENDIDOS != null) qry.Parameters.AddWithValue("@KGVENDIDOS", item.KGVENDIDOS); else qry.Parameters.AddWithValue("@KGVENDIDOS", DBNull.Value);

            // These two parameters are needed only by the flagged SQL text, so they are bound only
            // under the same flag.
            if (esRalveTiaHabilitado)
            {
                if (item.IDSUCURSAL != null) qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL); else qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
                if (item.IDAPLICACION != null) qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION); else qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            }
        }

        /// <summary>
        /// Builds a ProduccionMasa from the reader's current row; a property whose column is NULL
        /// keeps its default value. Every value is turned into text with ToString and then parsed
        /// back into the property's type.
        /// </summary>
        public static ProduccionMasa ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado = false)
        {
            ProduccionMasa item = new ProduccionMasa();

            if (reader["IDPRODUCCIONMASA"] != DBNull.Value) item.IDPRODUCCIONMASA = int.Parse(reader["IDPRODUCCIONMASA"].ToString());
            if (reader["IDCORTE"] != DBNull.Value) item.IDCORTE = int.Parse(reader["IDCORTE"].ToString());
            if (reader["FECHA"] != DBNull.Value) item.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            if (reader["BATIDAS"] != DBNull.Value) item.BATIDAS = decimal.Parse(reader["BATIDAS"].ToString());
            if (reader["SACOS"] != DBNull.Value) item.SACOS = decimal.Parse(reader["SACOS"].ToString());
            if (reader["KGSDESPERDICIOS"] != DBNull.Value) item.KGSDESPERDICIOS = decimal.Parse(reader["KGSDESPERDICIOS"].ToString());
            if (reader["MASARESIDUAL"] != DBNull.Value) item.MASARESIDUAL = decimal.Parse(reader["MASARESIDUAL"].ToString());
            if (reader["KGPRODUCIDOS"] != DBNull.Value) item.KGPRODUCIDOS = decimal.Parse(reader["KGPRODUCIDOS"].ToString());
            if (reader["RENDIMIENTO"] != DBNull.Value) item.RENDIMIENTO = decimal.Parse(reader["RENDIMIENTO"].ToString());
            if (reader["EXISTENCIAINSUMO"] != DBNull.Value) item.EXISTENCIAINSUMO = decimal.Parse(reader["EXISTENCIAINSUMO"].ToString());
            if (reader["KGVENDIDOS"] != DBNull.Value) item.KGVENDIDOS = decimal.Parse(reader["KGVENDIDOS"].ToString());

            // With the flag set, the reader must contain IDSUCURSAL and IDAPLICACION columns. Both
            // SELECTs in this class include them, and IDAPLICACION is rebuilt as a Guid from its
            // string form.
            if (esRalveTiaHabilitado)
            {
                if (reader["IDSUCURSAL"] != DBNull.Value) item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
                if (reader["IDAPLICACION"] != DBNull.Value) item.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());
            }

            return item;
        }
        #endregion
    }
}
