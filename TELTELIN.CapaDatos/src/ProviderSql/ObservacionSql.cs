/*
 * Reads and writes rows of the TBAOBSERVACION table, each holding an identity key, two nullable
 * integer ids and sixty text columns OBS1 to OBS60, through ADO.NET against SQL Server. Each
 * public method opens its own SqlConnection from the passed connection string, runs one
 * parameterized statement and closes the connection when its using block ends, so calls share no
 * state and can run in any order. Reads pass every row through ToEntity, which copies non-NULL
 * columns onto a new Observacion. Writes pass the item through ToSql, which binds the same 62
 * value parameters for both INSERT and UPDATE. Exceptions from any step are caught and thrown
 * again to the caller.
 */
using System;
using System.Collections.Generic;
using TELTELIN.CapaDatos.Entities;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Stateless static gateway for Observacion rows: every method takes the connection string as
    /// an argument and holds nothing between calls.
    /// </summary>
    public class ObservacionSql
    {
        /// <summary>
        /// Loads the row whose IDOBSERVACION equals id, or returns null when no row matches.
        /// </summary>
        public static Observacion Get(int id, string connString)
        {
            // Stays null unless the reader yields at least one row, which is how callers detect a
            // missing id.
            Observacion p = null;
            try
            {
                // The using block closes the connection on both normal return and exception, so
                // the command and reader never outlive it.
                using (var conn = new SqlConnection(connString))
                {
                    var qry = string.Empty;
                    // The column list matches the properties ToEntity reads, so every field of the
                    // entity can be filled from this query.
                    qry = "SELECT IDOBSERVACION, IDVENTAART, IDVENTA, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, OBS16, OBS17, OBS18, OBS19, OBS20, OBS21, OBS22, OBS23, OBS24, OBS25, OBS26, OBS27, OBS28, OBS29, OBS30, OBS31, OBS32, OBS33, OBS34, OBS35, OBS36, OBS37, OBS38, OBS39, OBS40, OBS41, OBS42, OBS43, OBS44, OBS45, OBS46, OBS47, OBS48, OBS49, OBS50, OBS51, OBS52, OBS53, OBS54, OBS55, OBS56, OBS57, OBS58, OBS59, OBS60  FROM TBAOBSERVACION WHERE IDOBSERVACION = @IDOBSERVACION";
                    var cmd = new SqlCommand(qry, conn);
                    // The id goes in as a parameter instead of being concatenated into the SQL
                    // text, so its value can never change the statement.
                    cmd.Parameters.AddWithValue("@IDOBSERVACION", id);
                    // The connection is opened only after the command is fully built, just before
                    // execution needs it.
                    conn.Open();

                    var dr = cmd.ExecuteReader();
                    // The loop keeps overwriting p, so if several rows shared the same
                    // IDOBSERVACION, the last one read would be returned; zero rows leave p null.
                    while (dr.Read())
                    {
                        p = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return p;
        }

        /// <summary>
        /// Loads every row of TBAOBSERVACION with no filter or ordering, so the list order is
        /// whatever the server returns.
        /// </summary>
        public static List<Observacion> GetAll(string connString)
        {
            // Created before the query runs, so an empty table yields an empty list rather than
            // null.
            List<Observacion> p = new List<Observacion>();
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qry = string.Empty;
                    // Same column list as Get but without the WHERE clause; both must be kept in
                    // step with ToEntity when columns are added.
                    qry = "SELECT IDOBSERVACION, IDVENTAART, IDVENTA, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, OBS16, OBS17, OBS18, OBS19, OBS20, OBS21, OBS22, OBS23, OBS24, OBS25, OBS26, OBS27, OBS28, OBS29, OBS30, OBS31, OBS32, OBS33, OBS34, OBS35, OBS36, OBS37, OBS38, OBS39, OBS40, OBS41, OBS42, OBS43, OBS44, OBS45, OBS46, OBS47, OBS48, OBS49, OBS50, OBS51, OBS52, OBS53, OBS54, OBS55, OBS56, OBS57, OBS58, OBS59, OBS60  FROM TBAOBSERVACION";
                    var cmd = new SqlCommand(qry, conn);
                    conn.Open();

                    var dr = cmd.ExecuteReader();
                    // Each row becomes its own Observacion instance; the list grows by one per row
                    // read, so 3 rows give Count 3.
                    while (dr.Read())
                    {
                        p.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return p;
        }

        /// <summary>
        /// Inserts item as a new row and returns the key the database generates for it;
        /// item.IDOBSERVACION is not sent and is left unchanged.
        /// </summary>
        public static int Insert(Observacion item, string connString)
        {
            // Stays 0 only if an exception occurs before ExecuteScalar, and then the exception
            // propagates anyway, so callers never receive this 0.
            int p = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    // The batch runs the INSERT and then SELECT SCOPE_IDENTITY() on the same
                    // connection, so the scalar result is the identity produced by this INSERT in
                    // this scope, not one produced elsewhere on the server.
                    var qry = new SqlCommand("INSERT TBAOBSERVACION(IDVENTAART, IDVENTA, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, OBS16, OBS17, OBS18, OBS19, OBS20, OBS21, OBS22, OBS23, OBS24, OBS25, OBS26, OBS27, OBS28, OBS29, OBS30, OBS31, OBS32, OBS33, OBS34, OBS35, OBS36, OBS37, OBS38, OBS39, OBS40, OBS41, OBS42, OBS43, OBS44, OBS45, OBS46, OBS47, OBS48, OBS49, OBS50, OBS51, OBS52, OBS53, OBS54, OBS55, OBS56, OBS57, OBS58, OBS59, OBS60) VALUES(@IDVENTAART, @IDVENTA, @OBS1, @OBS2, @OBS3, @OBS4, @OBS5, @OBS6, @OBS7, @OBS8, @OBS9, @OBS10, @OBS11, @OBS12, @OBS13, @OBS14, @OBS15, @OBS16, @OBS17, @OBS18, @OBS19, @OBS20, @OBS21, @OBS22, @OBS23, @OBS24, @OBS25, @OBS26, @OBS27, @OBS28, @OBS29, @OBS30, @OBS31, @OBS32, @OBS33, @OBS34, @OBS35, @OBS36, @OBS37, @OBS38, @OBS39, @OBS40, @OBS41, @OBS42, @OBS43, @OBS44, @OBS45, @OBS46, @OBS47, @OBS48, @OBS49, @OBS50, @OBS51, @OBS52, @OBS53, @OBS54, @OBS55, @OBS56, @OBS57, @OBS58, @OBS59, @OBS60); SELECT SCOPE_IDENTITY()", conn);
                    // Binds the 62 value parameters named in the VALUES list; every placeholder in
                    // the SQL must have a matching parameter or execution fails with an undeclared
                    // variable error.
                    ToSql(item, ref qry);
                    conn.Open();
                    // SCOPE_IDENTITY() comes back as a decimal, which Convert.ToInt32 narrows; for
                    // example a new row keyed 42 arrives as 42M and is returned as 42.
                    p = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return p;
        }

        /// <summary>
        /// Overwrites every column of the row keyed by item.IDOBSERVACION with the item's values
        /// and returns the number of rows changed.
        /// </summary>
        public static int Update(Observacion item, string connString)
        {
            // Holds the affected-row count: 1 when the key exists, 0 when no row has that
            // IDOBSERVACION, so callers can tell a missing row from a successful update.
            int p = 0;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    // Every data column is in the SET list, so an Update is a full replacement: a
                    // property left null or empty on the item clears that column to NULL instead
                    // of keeping the stored text.
                    var qry = new SqlCommand("UPDATE TBAOBSERVACION SET IDVENTAART=@IDVENTAART, IDVENTA=@IDVENTA, OBS1=@OBS1, OBS2=@OBS2, OBS3=@OBS3, OBS4=@OBS4, OBS5=@OBS5, OBS6=@OBS6, OBS7=@OBS7, OBS8=@OBS8, OBS9=@OBS9, OBS10=@OBS10, OBS11=@OBS11, OBS12=@OBS12, OBS13=@OBS13, OBS14=@OBS14, OBS15=@OBS15, OBS16=@OBS16, OBS17=@OBS17, OBS18=@OBS18, OBS19=@OBS19, OBS20=@OBS20, OBS21=@OBS21, OBS22=@OBS22, OBS23=@OBS23, OBS24=@OBS24, OBS25=@OBS25, OBS26=@OBS26, OBS27=@OBS27, OBS28=@OBS28, OBS29=@OBS29, OBS30=@OBS30, OBS31=@OBS31, OBS32=@OBS32, OBS33=@OBS33, OBS34=@OBS34, OBS35=@OBS35, OBS36=@OBS36, OBS37=@OBS37, OBS38=@OBS38, OBS39=@OBS39, OBS40=@OBS40, OBS41=@OBS41, OBS42=@OBS42, OBS43=@OBS43, OBS44=@OBS44, OBS45=@OBS45, OBS46=@OBS46, OBS47=@OBS47, OBS48=@OBS48, OBS49=@OBS49, OBS50=@OBS50, OBS51=@OBS51, OBS52=@OBS52, OBS53=@OBS53, OBS54=@OBS54, OBS55=@OBS55, OBS56=@OBS56, OBS57=@OBS57, OBS58=@OBS58, OBS59=@OBS59, OBS60=@OBS60 WHERE IDOBSERVACION=@IDOBSERVACION; ", conn);
                    // The key parameter is added separately because ToSql only binds data columns;
                    // named SqlClient parameters match by name, so adding it before ToSql does not
                    // affect binding.
                    qry.Parameters.AddWithValue("@IDOBSERVACION", item.IDOBSERVACION);
                    ToSql(item, ref qry);
                    conn.Open();
                    // ExecuteNonQuery returns the rows touched by the UPDATE; the trailing
                    // semicolon in the SQL adds no further statement.
                    p = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return p;
        }

        private static void ToSql(Observacion item, ref SqlCommand qry)
        {
            // A nullable id with no value is sent as DBNull.Value, which the server stores as
            // NULL; passing null itself to AddWithValue would not bind a value.
            if (item.IDVENTAART.HasValue) qry.Parameters.AddWithValue("@IDVENTAART", item.IDVENTAART); else qry.Parameters.AddWithValue("@IDVENTAART", DBNull.Value);
            // Same null handling as IDVENTAART: for example IDVENTA = 7 binds 7, IDVENTA = null
            // binds NULL.
            if (item.IDVENTA.HasValue) qry.Parameters.AddWithValue("@IDVENTA", item.IDVENTA); else qry.Parameters.AddWithValue("@IDVENTA", DBNull.Value);
            // string.IsNullOrEmpty treats null and the empty string alike, so both are stored as
            // NULL; an OBS1 of "" therefore reads back through ToEntity as null, not as an empty
            // string.
            if (!string.IsNullOrEmpty(item.OBS1)) qry.Parameters.AddWithValue("@OBS1", item.OBS1); else qry.Parameters.AddWithValue("@OBS1", DBNull.Value);
            // Each OBS line repeats the same rule for its own column; adding a column means adding
            // a matching line here, a placeholder in both SQL statements and a read in ToEntity.
            if (!string.IsNullOrEmpty(item.OBS2)) qry.Parameters.AddWithValue("@OBS2", item.OBS2); else qry.Parameters.AddWithValue("@OBS2", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS3)) qry.Parameters.AddWithValue("@OBS3", item.OBS3); else qry.Parameters.AddWithValue("@OBS3", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS4)) qry.Parameters.AddWithValue("@OBS4", item.OBS4); else qry.Parameters.AddWithValue("@OBS4", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS5)) qry.Parameters.AddWithValue("@OBS5", item.OBS5); else qry.Parameters.AddWithValue("@OBS5", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS6)) qry.Parameters.AddWithValue("@OBS6", item.OBS6); else qry.Parameters.AddWithValue("@OBS6", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS7)) qry.Parameters.AddWithValue("@OBS7", item.OBS7); else qry.Parameters.AddWithValue("@OBS7", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS8)) qry.Parameters.AddWithValue("@OBS8", item.OBS8); else qry.Parameters.AddWithValue("@OBS8", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS9)) qry.Parameters.AddWithValue("@OBS9", item.OBS9); else qry.Parameters.AddWithValue("@OBS9", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS10)) qry.Parameters.AddWithValue("@OBS10", item.OBS10); else qry.Parameters.AddWithValue("@OBS10", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS11)) qry.Parameters.AddWithValue("@OBS11", item.OBS11); else qry.Parameters.AddWithValue("@OBS11", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS12)) qry.Parameters.AddWithValue("@OBS12", item.OBS12); else qry.Parameters.AddWithValue("@OBS12", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS13)) qry.Parameters.AddWithValue("@OBS13", item.OBS13); else qry.Parameters.AddWithValue("@OBS13", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS14)) qry.Parameters.AddWithValue("@OBS14", item.OBS14); else qry.Parameters.AddWithValue("@OBS14", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS15)) qry.Parameters.AddWithValue("@OBS15", item.OBS15); else qry.Parameters.AddWithValue("@OBS15", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS16)) qry.Parameters.AddWithValue("@OBS16", item.OBS16); else qry.Parameters.AddWithValue("@OBS16", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS17)) qry.Parameters.AddWithValue("@OBS17", item.OBS17); else qry.Parameters.AddWithValue("@OBS17", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS18)) qry.Parameters.AddWithValue("@OBS18", item.OBS18); else qry.Parameters.AddWithValue("@OBS18", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS19)) qry.Parameters.AddWithValue("@OBS19", item.OBS19); else qry.Parameters.AddWithValue("@OBS19", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS20)) qry.Parameters.AddWithValue("@OBS20", item.OBS20); else qry.Parameters.AddWithValue("@OBS20", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS21)) qry.Parameters.AddWithValue("@OBS21", item.OBS21); else qry.Parameters.AddWithValue("@OBS21", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS22)) qry.Parameters.AddWithValue("@OBS22", item.OBS22); else qry.Parameters.AddWithValue("@OBS22", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS23)) qry.Parameters.AddWithValue("@OBS23", item.OBS23); else qry.Parameters.AddWithValue("@OBS23", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS24)) qry.Parameters.AddWithValue("@OBS24", item.OBS24); else qry.Parameters.AddWithValue("@OBS24", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS25)) qry.Parameters.AddWithValue("@OBS25", item.OBS25); else qry.Parameters.AddWithValue("@OBS25", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS26)) qry.Parameters.AddWithValue("@OBS26", item.OBS26); else qry.Parameters.AddWithValue("@OBS26", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS27)) qry.Parameters.AddWithValue("@OBS27", item.OBS27); else qry.Parameters.AddWithValue("@OBS27", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS28)) qry.Parameters.AddWithValue("@OBS28", item.OBS28); else qry.Parameters.AddWithValue("@OBS28", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS29)) qry.Parameters.AddWithValue("@OBS29", item.OBS29); else qry.Parameters.AddWithValue("@OBS29", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS30)) qry.Parameters.AddWithValue("@OBS30", item.OBS30); else qry.Parameters.AddWithValue("@OBS30", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS31)) qry.Parameters.AddWithValue("@OBS31", item.OBS31); else qry.Parameters.AddWithValue("@OBS31", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS32)) qry.Parameters.AddWithValue("@OBS32", item.OBS32); else qry.Parameters.AddWithValue("@OBS32", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS33)) qry.Parameters.AddWithValue("@OBS33", item.OBS33); else qry.Parameters.AddWithValue("@OBS33", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS34)) qry.Parameters.AddWithValue("@OBS34", item.OBS34); else qry.Parameters.AddWithValue("@OBS34", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS35)) qry.Parameters.AddWithValue("@OBS35", item.OBS35); else qry.Parameters.AddWithValue("@OBS35", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS36)) qry.Parameters.AddWithValue("@OBS36", item.OBS36); else qry.Parameters.AddWithValue("@OBS36", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS37)) qry.Parameters.AddWithValue("@OBS37", item.OBS37); else qry.Parameters.AddWithValue("@OBS37", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS38)) qry.Parameters.AddWithValue("@OBS38", item.OBS38); else qry.Parameters.AddWithValue("@OBS38", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS39)) qry.Parameters.AddWithValue("@OBS39", item.OBS39); else qry.Parameters.AddWithValue("@OBS39", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS40)) qry.Parameters.AddWithValue("@OBS40", item.OBS40); else qry.Parameters.AddWithValue("@OBS40", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS41)) qry.Parameters.AddWithValue("@OBS41", item.OBS41); else qry.Parameters.AddWithValue("@OBS41", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS42)) qry.Parameters.AddWithValue("@OBS42", item.OBS42); else qry.Parameters.AddWithValue("@OBS42", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS43)) qry.Parameters.AddWithValue("@OBS43", item.OBS43); else qry.Parameters.AddWithValue("@OBS43", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS44)) qry.Parameters.AddWithValue("@OBS44", item.OBS44); else qry.Parameters.AddWithValue("@OBS44", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS45)) qry.Parameters.AddWithValue("@OBS45", item.OBS45); else qry.Parameters.AddWithValue("@OBS45", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS46)) qry.Parameters.AddWithValue("@OBS46", item.OBS46); else qry.Parameters.AddWithValue("@OBS46", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS47)) qry.Parameters.AddWithValue("@OBS47", item.OBS47); else qry.Parameters.AddWithValue("@OBS47", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS48)) qry.Parameters.AddWithValue("@OBS48", item.OBS48); else qry.Parameters.AddWithValue("@OBS48", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS49)) qry.Parameters.AddWithValue("@OBS49", item.OBS49); else qry.Parameters.AddWithValue("@OBS49", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS50)) qry.Parameters.AddWithValue("@OBS50", item.OBS50); else qry.Parameters.AddWithValue("@OBS50", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS51)) qry.Parameters.AddWithValue("@OBS51", item.OBS51); else qry.Parameters.AddWithValue("@OBS51", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS52)) qry.Parameters.AddWithValue("@OBS52", item.OBS52); else qry.Parameters.AddWithValue("@OBS52", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS53)) qry.Parameters.AddWithValue("@OBS53", item.OBS53); else qry.Parameters.AddWithValue("@OBS53", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS54)) qry.Parameters.AddWithValue("@OBS54", item.OBS54); else qry.Parameters.AddWithValue("@OBS54", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS55)) qry.Parameters.AddWithValue("@OBS55", item.OBS55); else qry.Parameters.AddWithValue("@OBS55", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS56)) qry.Parameters.AddWithValue("@OBS56", item.OBS56); else qry.Parameters.AddWithValue("@OBS56", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS57)) qry.Parameters.AddWithValue("@OBS57", item.OBS57); else qry.Parameters.AddWithValue("@OBS57", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS58)) qry.Parameters.AddWithValue("@OBS58", item.OBS58); else qry.Parameters.AddWithValue("@OBS58", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS59)) qry.Parameters.AddWithValue("@OBS59", item.OBS59); else qry.Parameters.AddWithValue("@OBS59", DBNull.Value);
            // After this line the command carries all 62 data parameters, plus @IDOBSERVACION when
            // called from Update.
            if (!string.IsNullOrEmpty(item.OBS60)) qry.Parameters.AddWithValue("@OBS60", item.OBS60); else qry.Parameters.AddWithValue("@OBS60", DBNull.Value);
        }


        /// <summary>
        /// Builds an Observacion from the reader's current row; the caller must already have
        /// advanced the reader with Read, or the column access fails.
        /// </summary>
        private static Observacion ToEntity(SqlDataReader reader)
        {
            // Starts from a fresh instance, so any column that is absent or NULL leaves its
            // property at the default Observacion gives it.
            Observacion p = new Observacion();
            // Helpers.HasColumn guards each read, so a reader built from a query with only some of
            // these columns still maps the ones it has instead of failing on the missing names.
            if (Helpers.HasColumn(reader, "IDOBSERVACION") && reader["IDOBSERVACION"] != DBNull.Value) p.IDOBSERVACION = int.Parse(reader["IDOBSERVACION"].ToString());
            // Integer columns are read by converting the value to text and parsing it back with
            // int.Parse, so a stored 15 becomes the string "15" and then the int 15.
            if (Helpers.HasColumn(reader, "IDVENTAART") && reader["IDVENTAART"] != DBNull.Value) p.IDVENTAART = int.Parse(reader["IDVENTAART"].ToString());
            // The DBNull test runs before the parse; without it the NULL value would become an
            // empty string that int.Parse rejects.
            if (Helpers.HasColumn(reader, "IDVENTA") && reader["IDVENTA"] != DBNull.Value) p.IDVENTA = int.Parse(reader["IDVENTA"].ToString());
            // Text columns are copied as their ToString form; a NULL column skips the assignment
            // and leaves OBS1 null, matching how ToSql writes null or empty text.
            if (Helpers.HasColumn(reader, "OBS1") && reader["OBS1"] != DBNull.Value) p.OBS1 = reader["OBS1"].ToString();
            if (Helpers.HasColumn(reader, "OBS2") && reader["OBS2"] != DBNull.Value) p.OBS2 = reader["OBS2"].ToString();
            if (Helpers.HasColumn(reader, "OBS3") && reader["OBS3"] != DBNull.Value) p.OBS3 = reader["OBS3"].ToString();
            if (Helpers.HasColumn(reader, "OBS4") && reader["OBS4"] != DBNull.Value) p.OBS4 = reader["OBS4"].ToString();
            if (Helpers.HasColumn(reader, "OBS5") && reader["OBS5"] != DBNull.Value) p.OBS5 = reader["OBS5"].ToString();
            if (Helpers.HasColumn(reader, "OBS6") && reader["OBS6"] != DBNull.Value) p.OBS6 = reader["OBS6"].ToString();
            if (Helpers.HasColumn(reader, "OBS7") && reader["OBS7"] != DBNull.Value) p.OBS7 = reader["OBS7"].ToString();
            if (Helpers.HasColumn(reader, "OBS8") && reader["OBS8"] != DBNull.Value) p.OBS8 = reader["OBS8"].ToString();
            if (Helpers.HasColumn(reader, "OBS9") && reader["OBS9"] != DBNull.Value) p.OBS9 = reader["OBS9"].ToString();
            if (Helpers.HasColumn(reader, "OBS10") && reader["OBS10"] != DBNull.Value) p.OBS10 = reader["OBS10"].ToString();
            if (Helpers.HasColumn(reader, "OBS11") && reader["OBS11"] != DBNull.Value) p.OBS11 = reader["OBS11"].ToString();
            if (Helpers.HasColumn(reader, "OBS12") && reader["OBS12"] != DBNull.Value) p.OBS12 = reader["OBS12"].ToString();
            if (Helpers.HasColumn(reader, "OBS13") && reader["OBS13"] != DBNull.Value) p.OBS13 = reader["OBS13"].ToString();
            if (Helpers.HasColumn(reader, "OBS14") && reader["OBS14"] != DBNull.Value) p.OBS14 = reader["OBS14"].ToString();
            if (Helpers.HasColumn(reader, "OBS15") && reader["OBS15"] != DBNull.Value) p.OBS15 = reader["OBS15"].ToString();
            if (Helpers.HasColumn(reader, "OBS16") && reader["OBS16"] != DBNull.Value) p.OBS16 = reader["OBS16"].ToString();
            if (Helpers.HasColumn(reader, "OBS17") && reader["OBS17"] != DBNull.Value) p.OBS17 = reader["OBS17"].ToString();
            if (Helpers.HasColumn(reader, "OBS18") && reader["OBS18"] != DBNull.Value) p.OBS18 = reader["OBS18"].ToString();
            if (Helpers.HasColumn(reader, "OBS19") && reader["OBS19"] != DBNull.Value) p.OBS19 = reader["OBS19"].ToString();
            if (Helpers.HasColumn(reader, "OBS20") && reader["OBS20"] != DBNull.Value) p.OBS20 = reader["OBS20"].ToString();
            if (Helpers.HasColumn(reader, "OBS21") && reader["OBS21"] != DBNull.Value) p.OBS21 = reader["OBS21"].ToString();
            if (Helpers.HasColumn(reader, "OBS22") && reader["OBS22"] != DBNull.Value) p.OBS22 = reader["OBS22"].ToString();
            if (Helpers.HasColumn(reader, "OBS23") && reader["OBS23"] != DBNull.Value) p.OBS23 = reader["OBS23"].ToString();
            if (Helpers.HasColumn(reader, "OBS24") && reader["OBS24"] != DBNull.Value) p.OBS24 = reader["OBS24"].ToString();
            if (Helpers.HasColumn(reader, "OBS25") && reader["OBS25"] != DBNull.Value) p.OBS25 = reader["OBS25"].ToString();
            if (Helpers.HasColumn(reader, "OBS26") && reader["OBS26"] != DBNull.Value) p.OBS26 = reader["OBS26"].ToString();
            if (Helpers.HasColumn(reader, "OBS27") && reader["OBS27"] != DBNull.Value) p.OBS27 = reader["OBS27"].ToString();
            if (Helpers.HasColumn(reader, "OBS28") && reader["OBS28"] != DBNull.Value) p.OBS28 = reader["OBS28"].ToString();
            if (Helpers.HasColumn(reader, "OBS29") && reader["OBS29"] != DBNull.Value) p.OBS29 = reader["OBS29"].ToString();
            if (Helpers.HasColumn(reader, "OBS30") && reader["OBS30"] != DBNull.Value) p.OBS30 = reader["OBS30"].ToString();
            if (Helpers.HasColumn(reader, "OBS31") && reader["OBS31"] != DBNull.Value) p.OBS31 = reader["OBS31"].ToString();
            if (Helpers.HasColumn(reader, "OBS32") && reader["OBS32"] != DBNull.Value) p.OBS32 = reader["OBS32"].ToString();
            if (Helpers.HasColumn(reader, "OBS33") && reader["OBS33"] != DBNull.Value) p.OBS33 = reader["OBS33"].ToString();
            if (Helpers.HasColumn(reader, "OBS34") && reader["OBS34"] != DBNull.Value) p.OBS34 = reader["OBS34"].ToString();
            if (Helpers.HasColumn(reader, "OBS35") && reader["OBS35"] != DBNull.Value) p.OBS35 = reader["OBS35"].ToString();
            if (Helpers.HasColumn(reader, "OBS36") && reader["OBS36"] != DBNull.Value) p.OBS36 = reader["OBS36"].ToString();
            if (Helpers.HasColumn(reader, "OBS37") && reader["OBS37"] != DBNull.Value) p.OBS37 = reader["OBS37"].ToString();
            if (Helpers.HasColumn(reader, "OBS38") && reader["OBS38"] != DBNull.Value) p.OBS38 = reader["OBS38"].ToString();
            if (Helpers.HasColumn(reader, "OBS39") && reader["OBS39"] != DBNull.Value) p.OBS39 = reader["OBS39"].ToString();
            if (Helpers.HasColumn(reader, "OBS40") && reader["OBS40"] != DBNull.Value) p.OBS40 = reader["OBS40"].ToString();
            if (Helpers.HasColumn(reader, "OBS41") && reader["OBS41"] != DBNull.Value) p.OBS41 = reader["OBS41"].ToString();
            if (Helpers.HasColumn(reader, "OBS42") && reader["OBS42"] != DBNull.Value) p.OBS42 = reader["OBS42"].ToString();
            if (Helpers.HasColumn(reader, "OBS43") && reader["OBS43"] != DBNull.Value) p.OBS43 = reader["OBS43"].ToString();
            if (Helpers.HasColumn(reader, "OBS44") && reader["OBS44"] != DBNull.Value) p.OBS44 = reader["OBS44"].ToString();
            if (Helpers.HasColumn(reader, "OBS45") && reader["OBS45"] != DBNull.Value) p.OBS45 = reader["OBS45"].ToString();
            if (Helpers.HasColumn(reader, "OBS46") && reader["OBS46"] != DBNull.Value) p.OBS46 = reader["OBS46"].ToString();
            if (Helpers.HasColumn(reader, "OBS47") && reader["OBS47"] != DBNull.Value) p.OBS47 = reader["OBS47"].ToString();
            if (Helpers.HasColumn(reader, "OBS48") && reader["OBS48"] != DBNull.Value) p.OBS48 = reader["OBS48"].ToString();
            if (Helpers.HasColumn(reader, "OBS49") && reader["OBS49"] != DBNull.Value) p.OBS49 = reader["OBS49"].ToString();
            if (Helpers.HasColumn(reader, "OBS50") && reader["OBS50"] != DBNull.Value) p.OBS50 = reader["OBS50"].ToString();
            if (Helpers.HasColumn(reader, "OBS51") && reader["OBS51"] != DBNull.Value) p.OBS51 = reader["OBS51"].ToString();
            if (Helpers.HasColumn(reader, "OBS52") && reader["OBS52"] != DBNull.Value) p.OBS52 = reader["OBS52"].ToString();
            if (Helpers.HasColumn(reader, "OBS53") && reader["OBS53"] != DBNull.Value) p.OBS53 = reader["OBS53"].ToString();
            if (Helpers.HasColumn(reader, "OBS54") && reader["OBS54"] != DBNull.Value) p.OBS54 = reader["OBS54"].ToString();
            if (Helpers.HasColumn(reader, "OBS55") && reader["OBS55"] != DBNull.Value) p.OBS55 = reader["OBS55"].ToString();
            if (Helpers.HasColumn(reader, "OBS56") && reader["OBS56"] != DBNull.Value) p.OBS56 = reader["OBS56"].ToString();
            if (Helpers.HasColumn(reader, "OBS57") && reader["OBS57"] != DBNull.Value) p.OBS57 = reader["OBS57"].ToString();
            if (Helpers.HasColumn(reader, "OBS58") && reader["OBS58"] != DBNull.Value) p.OBS58 = reader["OBS58"].ToString();
            if (Helpers.HasColumn(reader, "OBS59") && reader["OBS59"] != DBNull.Value) p.OBS59 = reader["OBS59"].ToString();
            // OBS60 is the last mapped column; its position and name must agree with the SELECT
            // lists in Get and GetAll and the parameters in ToSql.
            if (Helpers.HasColumn(reader, "OBS60") && reader["OBS60"] != DBNull.Value) p.OBS60 = reader["OBS60"].ToString();
            // The returned entity is a new object for each row, so entities in GetAll's list share
            // no references with one another.
            return p;
        }
    }
}
