/*
 * Reads and writes print areas in table TBAAREAIMPRESION, each holding a description and a
 * printer. GetAll and Get load rows with SELECT * and map them through ToEntity. Insert and Update
 * first call Get on the item's id, inserting only when no row has that id and updating only when
 * one does, and fill the SQL parameters through ToSql. Each method opens its own SqlConnection
 * from connString; Insert and Update catch errors, write the message to the console and return 0.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class AreaImpresionSql
    {
        /// <summary>
        /// Retorna una lista de las areas de impresión configuradas en la sucursal
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<AreaImpresion> GetAll(string connString)
        {
            var list = new List<AreaImpresion>();
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qryStr = string.Empty;
                    qryStr = "SELECT * FROM TBAAREAIMPRESION";
                    SqlCommand qry = new SqlCommand(qryStr, conn);

                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        list.Add(ToEntity(reader));                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike Insert and Update, GetAll writes the message and rethrows, so a failed
                // read reaches the caller instead of yielding an empty list.
                Console.Write(ex.Message);
                throw;
            }
            return list;
        }

        /// <summary>
        /// Obtener un registro a partir de un id
        /// </summary>
        public static AreaImpresion Get(int id, string connString)
        {
            // Get has no try/catch; with no matching row it returns null, and with several the
            // last row read wins.
            AreaImpresion item = null;
            using (var conn = new SqlConnection(connString))
            {
                var qryStr = string.Empty;
                qryStr = "SELECT * FROM TBAAREAIMPRESION WHERE IDAREAIMPRESION = @IDAREAIMPRESION";
                SqlCommand qry = new SqlCommand(qryStr, conn);
                qry.Parameters.AddWithValue("@IDAREAIMPRESION", id);

                conn.Open();
                SqlDataReader reader = qry.ExecuteReader();
                while (reader.Read())
                {
                    item = ToEntity(reader);
                }
            }
            return item;
        }

        /// <summary>
        /// Inserta un nuevo registro con los datos de la entidad recibida
        /// </summary>
        public static Int32 Insert(AreaImpresion item, string connString)
        {
            Int32 result = 0;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    // Get opens its own connection, so this check runs before conn is opened; an
                    // item whose IDAREAIMPRESION already exists is not inserted and 0 is returned.
                    // The id itself is not part of the INSERT; the value returned is
                    // SCOPE_IDENTITY() from this batch.
                    var existente = Get(item.IDAREAIMPRESION, connString); //verificar que no este repetido
                    if (existente == null)
                    {
                        var qryStr = "INSERT TBAAREAIMPRESION(DESCRIPCION, IMPRESORA) VALUES(@DESCRIPCION, @IMPRESORA); SELECT SCOPE_IDENTITY()";
                        var qry = new SqlCommand(qryStr, conn);

                        ToSql(item, ref qry);

                        conn.Open();

                        result = Convert.ToInt32(qry.ExecuteScalar());                            
                    }
                }
                
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Actualiza un registro existente con los datos de la entidad recibida
        /// </summary>
        public static Int32 Update(AreaImpresion item, string connString)
        {
            Int32 result = 0;
            
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                        //verificar que exista el registro
                        var existente = Get(item.IDAREAIMPRESION, connString);
                        // When Get finds no row nothing is sent and 0 is returned, the same value
                        // a caught error gives.
                        if (existente != null)
                        {
                            //actualiza el registro
                            var qryStr = "UPDATE TBAAREAIMPRESION SET DESCRIPCION = @DESCRIPCION, IMPRESORA = @IMPRESORA WHERE IDAREAIMPRESION=@IDAREAIMPRESION; ";
                            var qry = new SqlCommand(qryStr, conn);
                            // Added separately because ToSql only adds @DESCRIPCION and
                            // @IMPRESORA.
                            qry.Parameters.AddWithValue("@IDAREAIMPRESION", item.IDAREAIMPRESION);
                            ToSql(item, ref qry);

                            conn.Open();

                            result = qry.ExecuteNonQuery(); //returns rows affected
                        }
                    
                }
                
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        #region helpers
        /// <summary>
        /// Empty strings are sent as NULL just like null ones.
        /// </summary>
        private static void ToSql(AreaImpresion item, ref SqlCommand qry)
        {
            if (!String.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (!String.IsNullOrEmpty(item.IMPRESORA)) qry.Parameters.AddWithValue("@IMPRESORA", item.IMPRESORA); else qry.Parameters.AddWithValue("@IMPRESORA", DBNull.Value);
        }

        /// <summary>
        /// Public, so other code can map rows of this table too. A DBNull column prints as an empty
        /// string, so the IsNullOrEmpty checks skip both NULL and empty text; for example, a
        /// DESCRIPCION stored as '' leaves the property at its default. The row must contain all
        /// three column names, or the indexer throws.
        /// </summary>
        public static AreaImpresion ToEntity(SqlDataReader reader)
        {
            var item = new AreaImpresion();
            if (reader["IDAREAIMPRESION"] != DBNull.Value) item.IDAREAIMPRESION = int.Parse(reader["IDAREAIMPRESION"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (!string.IsNullOrEmpty(reader["IMPRESORA"].ToString())) item.IMPRESORA = reader["IMPRESORA"].ToString();
            return item;
        }
        #endregion
    }
}
