/*
 * Manages TBAPUESTOINFO rows, which belong to a Puesto through IDPUESTO and own rows in
 * TBAPUESTOINFOFORMATO through IDPUESTOINFO. Each method opens a fresh SqlConnection from the
 * given string and closes it by leaving its using block. ToEntity maps reader rows to PuestoInfo,
 * and the private ToSql maps an entity to command parameters. Insert and Update ask Get first
 * whether the row exists. Both delete methods remove the dependent format rows before the info
 * rows. Failures are written to the console and the method returns 0 or the list built so far; Get
 * is the exception and lets errors through.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class PuestoInfoSql
    {
        /// <summary>
        /// Lists the info rows for one Puesto, sorted alphabetically by NOMBRE rather than by
        /// ORDEN. After an exception the rows read so far are returned, so a failure can look like
        /// a shorter list.
        /// </summary>
        public static List<PuestoInfo> GetAllByPuestoId(int idPuesto, string connString)
        {
            List<PuestoInfo> lista = new List<PuestoInfo>();
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    string queryString = string.Empty;
                    queryString = "SELECT IDPUESTOINFO, NOMBRE, DESCRIPCION, IDPUESTO, RUTA, IDPUESTOINFOPADRE, FECHAALTA, ORDEN FROM  TBAPUESTOINFO WHERE IDPUESTO = @IDPUESTO ORDER BY NOMBRE ASC";
                    SqlCommand qry = new SqlCommand(queryString, conn);
                    qry.Parameters.AddWithValue("@IDPUESTO", idPuesto);
                    conn.Open();
                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read()) { lista.Add(ToEntity(dr)); }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return lista;
        }

        /// <summary>
        /// Returns the row with this IDPUESTOINFO, or null when there is none. If several rows
        /// match, the last one read wins. Errors are not caught here.
        /// </summary>
        public static PuestoInfo Get(int id, string connString)
        {
            PuestoInfo item = null;

            using (var conn = new SqlConnection(connString))
            {
                string queryString = string.Empty;
                queryString = "SELECT IDPUESTOINFO, NOMBRE, DESCRIPCION, IDPUESTO, RUTA, IDPUESTOINFOPADRE, FECHAALTA, ORDEN FROM TBAPUESTOINFO WHERE IDPUESTOINFO = @IDPUESTOINFO";
                SqlCommand qry = new SqlCommand(queryString, conn);
                qry.Parameters.AddWithValue("@IDPUESTOINFO", id);
                conn.Open();
                SqlDataReader dr = qry.ExecuteReader();
                while (dr.Read()) { item = ToEntity(dr); }
            }

            return item;
        }

        /// <summary>
        /// Skips the insert and returns 0 when Get already finds a row with item.IDPUESTOINFO. Only
        /// NOMBRE, DESCRIPCION, IDPUESTO and RUTA are taken from item, and FECHAALTA is set by
        /// GETDATE(). Otherwise the method returns the new identity, converted from
        /// SCOPE_IDENTITY(); for example, an identity of 17 makes it return 17.
        /// </summary>
        public static int Insert(PuestoInfo item, string connString)
        {
            int id = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var found = Get(item.IDPUESTOINFO, connString);
                    if (found == null)
                    {
                        SqlCommand qry = new SqlCommand("INSERT INTO TBAPUESTOINFO (NOMBRE , DESCRIPCION, IDPUESTO, RUTA,FECHAALTA) VALUES(@NOMBRE, @DESCRIPCION, @IDPUESTO, @RUTA, GETDATE()) SELECT SCOPE_IDENTITY()", conn);
                        ToSql(item, ref qry);
                        conn.Open();
                        id = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return id;
        }

        /// <summary>
        /// Changes only NOMBRE, DESCRIPCION and RUTA, and only for an existing row. IDPUESTO,
        /// IDPUESTOINFOPADRE and ORDEN keep their stored values. Returns the affected-row count, or
        /// 0 when the row is missing or an error was caught.
        /// </summary>
        public static int Update(PuestoInfo item, string connString)
        {
            int result = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var found = Get(item.IDPUESTOINFO, connString);
                    if (found != null)
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAPUESTOINFO SET NOMBRE = @NOMBRE, DESCRIPCION = @DESCRIPCION, RUTA = @RUTA WHERE IDPUESTOINFO = @IDPUESTOINFO", conn);
                        qry.Parameters.AddWithValue("@IDPUESTOINFO", item.IDPUESTOINFO);
                        ToSql(item, ref qry);
                        conn.Open();
                        result = qry.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return result;
        }

        /// <summary>
        /// Writes each item's ORDEN as its own statement on its own connection, without a
        /// transaction. If the second of three items throws, the first keeps its new ORDEN, the
        /// third is never written, and the loop stops at the catch.
        /// </summary>
        public static int ActualizarPosiciones(List<PuestoInfo> listaPuestosInfo, string connString)
        {
            int result = 0;
            try
            {
                foreach(PuestoInfo pi in listaPuestosInfo)
                {
                    // The result of Get is not used. Each Get call still costs one extra query
                    // per item.
                    Get(pi.IDPUESTOINFO, connString);

                    using (var conn = new SqlConnection(connString))
                    {
                        SqlCommand qry = new SqlCommand("UPDATE TBAPUESTOINFO SET ORDEN = @ORDEN WHERE IDPUESTOINFO = @IDPUESTOINFO", conn);
                        qry.Parameters.AddWithValue("@IDPUESTOINFO", pi.IDPUESTOINFO);
                        qry.Parameters.AddWithValue("@ORDEN", pi.ORDEN);
                        conn.Open();
                        result = Convert.ToInt32(qry.ExecuteScalar());
                    }
                }
            }
            catch (System.Exception e) { System.Console.Write(e.Message); }

            return result;
        }

        /// <summary>
        /// The format rows that point at this IDPUESTOINFO are removed first, so none is left
        /// referring to a deleted info row. The two statements share one open connection but not a
        /// transaction, so if the second fails the formats are already gone. The returned count
        /// covers only the TBAPUESTOINFO delete.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int filasAfectadas = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPUESTOINFOFORMATO WHERE IDPUESTOINFO = @IDPUESTOINFO", conn);
                    qry.Parameters.AddWithValue("@IDPUESTOINFO", id);
                    conn.Open();
                    qry.ExecuteNonQuery();
                    qry = new SqlCommand("DELETE FROM TBAPUESTOINFO WHERE IDPUESTOINFO = @IDPUESTOINFO", conn);
                    qry.Parameters.AddWithValue("@IDPUESTOINFO", id);
                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (System.Data.SqlClient.SqlException e) { System.Console.Write(e.Message); }

            return filasAfectadas;
        }

        /// <summary>
        /// The format delete must run first, because its subquery finds the info ids through
        /// TBAPUESTOINFO. With the order reversed, the subquery would match nothing and the formats
        /// would remain. Returns the number of TBAPUESTOINFO rows removed, or 0 after a caught
        /// SqlException.
        /// </summary>
        public static int DeleteByIdPuesto(int idPuesto, string connString)
        {
            int filasAfectadas = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAPUESTOINFOFORMATO WHERE IDPUESTOINFO IN(SELECT IDPUESTOINFO FROM TBAPUESTOINFO WHERE IDPUESTO = @IDPUESTO)", conn);
                    qry.Parameters.AddWithValue("@IDPUESTO", idPuesto);
                    conn.Open();
                    qry.ExecuteNonQuery();
                    qry = new SqlCommand("DELETE FROM TBAPUESTOINFO WHERE IDPUESTO = @IDPUESTO", conn);
                    qry.Parameters.AddWithValue("@IDPUESTO", idPuesto);
                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (System.Data.SqlClient.SqlException e) { System.Console.Write(e.Message); }

            return filasAfectadas;
        }

        /// <summary>
        /// NULL or empty text columns leave the property unset. The numeric and date columns are
        /// turned into text and parsed back. The date passes through the current culture's default
        /// format, which drops fractions of a second.
        /// </summary>
        public static PuestoInfo ToEntity(SqlDataReader reader)
        {
            PuestoInfo item = new PuestoInfo();

            if (reader["IDPUESTOINFO"] != DBNull.Value) item.IDPUESTOINFO = int.Parse(reader["IDPUESTOINFO"].ToString());
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString())) item.NOMBRE = (reader["NOMBRE"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = (reader["DESCRIPCION"].ToString());
            if (reader["IDPUESTO"] != DBNull.Value) item.IDPUESTO = int.Parse(reader["IDPUESTO"].ToString());
            if (!string.IsNullOrEmpty(reader["RUTA"].ToString())) item.RUTA = reader["RUTA"].ToString();
            if (reader["IDPUESTOINFOPADRE"] != DBNull.Value) item.IDPUESTOINFOPADRE = int.Parse(reader["IDPUESTOINFOPADRE"].ToString());
            if (reader["FECHAALTA"] != DBNull.Value) item.FECHAALTA = DateTime.Parse(reader["FECHAALTA"].ToString());
            if (reader["ORDEN"] != DBNull.Value) item.ORDEN = int.Parse(reader["ORDEN"].ToString());

            return item;
        }

        /// <summary>
        /// An empty string is sent as NULL, the same as a null one. All seven parameters are added
        /// even when the statement uses fewer.
        /// </summary>
        private static void ToSql(PuestoInfo item, ref SqlCommand qry)
        {
            if (!string.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.IDPUESTO.HasValue) qry.Parameters.AddWithValue("@IDPUESTO", item.IDPUESTO); else qry.Parameters.AddWithValue("@IDPUESTO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.RUTA)) qry.Parameters.AddWithValue("@RUTA", item.RUTA); else qry.Parameters.AddWithValue("@RUTA", DBNull.Value);
            if (item.IDPUESTOINFOPADRE.HasValue) qry.Parameters.AddWithValue("@IDPUESTOINFOPADRE", item.IDPUESTOINFOPADRE); else qry.Parameters.AddWithValue("@IDPUESTOINFOPADRE", DBNull.Value);
            if (item.FECHAALTA.HasValue) qry.Parameters.AddWithValue("@FECHAALTA", item.FECHAALTA); else qry.Parameters.AddWithValue("@FECHAALTA", DBNull.Value);
            if (item.ORDEN.HasValue) qry.Parameters.AddWithValue("@ORDEN", item.ORDEN); else qry.Parameters.AddWithValue("@ORDEN", DBNull.Value);
        }
    }
}
