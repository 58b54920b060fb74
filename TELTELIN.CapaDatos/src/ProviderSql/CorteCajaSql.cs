/*
 * Reads cash-register closings ("cortes") from SQL Server with plain ADO.NET and maps each row to
 * a CorteCaja. GetAll and GetFecha build the same joined SELECT, one unfiltered and one limited by
 * start date, and both pass every row to ToEntity. ToEntity depends on the column aliases the
 * queries produce (FECHAI, FECHAF, CAJERO, IMPORTE, SUCURSAL, ESTATUS), so changing an alias means
 * changing both queries and the mapper together. Each call opens and disposes its own connection.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CorteCajaSql
    {
        /// <summary>
        /// Returns every closing, newest start first, or an empty list when no rows qualify.
        /// </summary>
        public static List<CorteCaja> GetAll(string connString)
        {
            List<CorteCaja> list = new List<CorteCaja>();

            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    // The inner joins drop closings that have no matching status, user or branch.
                    // The user join matches on both IDUSUARIO and the application id, and the
                    // branch join matches on both IDSUCURSAL and IDAPLICACION.
                    string sql = "SELECT IDCORTE,FOLIO, FECHAINICIO AS FECHAI, FECHAFIN AS FECHAF, TBAUSUARIO.NOMBRE AS CAJERO, VENTASREPORTE AS IMPORTE,TBASUCURSAL.NOMBRE AS SUCURSAL, TBAESTATUS.DESCRIPCION AS ESTATUS,TBACORTE.IDUSUARIO,TBACORTE.IDSUCURSAL,USUARIOIDAPP,TBACORTE.IDESTATUS FROM TBACORTE INNER JOIN TBAESTATUS ON TBACORTE.IDESTATUS =  TBAESTATUS.IDESTATUS INNER JOIN TBAUSUARIO ON TBACORTE.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBACORTE.USUARIOIDAPP = TBAUSUARIO.IdAplicacion INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBACORTE.IDSUCURSAL AND TBASUCURSAL.IDAPLICACION = TBACORTE.IDAPLICACION ORDER BY FECHAINICIO DESC";

                    SqlCommand cmd = new SqlCommand(sql, cn);

                    cn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }


                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// FechaI and FechaF go to SQL Server as string parameters, and the server converts them to
        /// datetime for the BETWEEN.
        /// </summary>
        public static List<CorteCaja> GetFecha(string connString, string FechaI, string FechaF)
        {
            List<CorteCaja> list = new List<CorteCaja>();



            try
            {
                using (SqlConnection cn = new SqlConnection(connString))
                {
                    cn.Open();
                    // Converting FECHAINICIO to varchar style 103 and back to datetime drops its
                    // time of day. A closing that starts late in the evening therefore still
                    // matches when @hasta is that same day at midnight, and both bounds are
                    // inclusive.
                    string sql = "SELECT IDCORTE,FOLIO,FECHAINICIO AS FECHAI, FECHAFIN AS FECHAF,TBAUSUARIO.NOMBRE AS CAJERO,VENTASREPORTE AS IMPORTE,TBASUCURSAL.NOMBRE AS SUCURSAL,TBAESTATUS.DESCRIPCION AS ESTATUS,TBACORTE.IDUSUARIO,TBACORTE.IDSUCURSAL,USUARIOIDAPP,TBACORTE.IDESTATUS FROM TBACORTE INNER JOIN TBAESTATUS ON TBACORTE.IDESTATUS =  TBAESTATUS.IDESTATUS INNER JOIN TBAUSUARIO ON TBACORTE.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBACORTE.USUARIOIDAPP = TBAUSUARIO.IdAplicacion INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBACORTE.IDSUCURSAL AND TBASUCURSAL.IDAPLICACION = TBACORTE.IDAPLICACION WHERE convert(datetime, convert(varchar, FECHAINICIO, 103), 103) BETWEEN @desde AND @hasta ORDER BY FECHAINICIO DESC";

                    SqlCommand cmd = new SqlCommand(sql, cn);
                    cmd.Parameters.AddWithValue("@desde", FechaI);
                    cmd.Parameters.AddWithValue("@hasta", FechaF);
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return list;
        }


        /// <summary>
        /// Expects the reader to be on a row that has every column alias from the queries above.
        /// </summary>
        private static CorteCaja ToEntity(SqlDataReader reader)
        {
            var entity = new CorteCaja();

            // IDCORTE and the three ids below are parsed with no DBNull check, so these columns
            // must be non-null.
            entity.IDCORTE = int.Parse(reader["IDCORTE"].ToString());

            if (reader["FOLIO"] != DBNull.Value)
                entity.FOLIO = reader["FOLIO"].ToString();
            // The dates are kept as the text that ToString gives for the datetime value, so their
            // format follows the current culture.
            if (reader["FECHAI"] != DBNull.Value)
                entity.FECHAI = reader["FECHAI"].ToString();
            if (reader["FECHAF"] != DBNull.Value)
                entity.FECHAF = reader["FECHAF"].ToString();
            if (reader["CAJERO"] != DBNull.Value)
                entity.CAJERO = reader["CAJERO"].ToString();
            if (reader["IMPORTE"] != DBNull.Value)
                entity.IMPORTE = double.Parse(reader["IMPORTE"].ToString());
            if (reader["SUCURSAL"] != DBNull.Value)
                entity.SUCURSAL = reader["SUCURSAL"].ToString();
            if (reader["ESTATUS"] != DBNull.Value)
                entity.ESTATUS = reader["ESTATUS"].ToString();

            entity.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            entity.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            entity.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            // A NULL here becomes an empty string, because DBNull.ToString returns "".
            entity.USUARIOIDAPP = reader["USUARIOIDAPP"].ToString();

            return entity;
        }

        /// <summary>
        /// Does a case-insensitive linear scan of the reader's column names. It returns false when
        /// the reader has no columns.
        /// </summary>
        private static bool CheckIfColumnExists(string columnName, SqlDataReader dr)
        {
            for (int i = 0; i < dr.FieldCount; i++)
            {
                if (dr.GetName(i).Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            return false;
        }
    }
}
