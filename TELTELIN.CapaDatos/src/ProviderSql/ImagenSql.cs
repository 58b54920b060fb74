/*
 * Reads and writes rows of the TBAIMAGEN table through ADO.NET, opening a fresh SqlConnection for
 * each call from the connection string the caller passes in. Every query selects the same eleven
 * columns, in varying order, and hands each row to ToEntity, which maps by column name so the
 * order does not matter. Insert and Update share ToSql to bind the ten editable columns, turning
 * empty strings and unset nullables into DBNull. Error handling differs by method: GetAll and Get
 * let exceptions reach the caller, while the others write the message to the console and return an
 * empty list or 0.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ImagenSql
    {
        public static List<Imagen> GetAll(string connString, bool esActivo = true, int? sucursalId = null, int? idTipoImagen = null)
        {
            List<Imagen> lista = new List<Imagen>();
            try
            {
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                  String sql = String.Empty;
                    sql = @"SELECT IDIMAGEN, RUTA, IDSUCURSAL, RUTAREMOTA, ACTIVO, MENSAJE, IDTIPOIMAGEN, IDPRODUCTO, ORDEN, IMAGEKEY, IDSRVECOMMERCE FROM TBAIMAGEN WHERE ACTIVO = @ACTIVO";
                    if(sucursalId.HasValue) {
                        sql += " AND IDSUCURSAL=@IDSUCURSAL";
                    }
                    if(idTipoImagen.HasValue) {
                        sql += " AND IDTIPOIMAGEN=@IDTIPOIMAGEN";
                    }
                    SqlCommand cmd = new SqlCommand(sql, cnx);
                    cmd.Parameters.AddWithValue("@ACTIVO", esActivo);
                    if(sucursalId.HasValue) cmd.Parameters.AddWithValue("@IDSUCURSAL", sucursalId.Value);
                    if (idTipoImagen.HasValue) cmd.Parameters.AddWithValue("@IDTIPOIMAGEN", idTipoImagen.Value);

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
                // Errors are rethrown to the caller here, so a failure never yields a partial
                // list, unlike the other list readers below.
                throw ex;
            }
            return lista;
        }

        /// <summary>
        /// Returns every image of the product whatever its ACTIVO value. On failure the message
        /// goes to the console and the rows read so far are returned, possibly none, so an error
        /// can look like a product with no images.
        /// </summary>
        public static List<Imagen> GetAllByProductoId(int id, string connString)
        {
            List<Imagen> lista = new List<Imagen>();
            try
            {
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                    String sql = String.Empty;
                    sql = @"SELECT IDIMAGEN, RUTA, IDSUCURSAL, ACTIVO, MENSAJE, RUTAREMOTA, IDTIPOIMAGEN, IDPRODUCTO, ORDEN, IMAGEKEY, IDSRVECOMMERCE FROM TBAIMAGEN WHERE IDPRODUCTO=@IDPRODUCTO";
                    SqlCommand cmd = new SqlCommand(sql, cnx);
                    cmd.Parameters.AddWithValue("@IDPRODUCTO", id);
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

        /// <summary>
        /// Same pattern as GetAllByProductoId, filtered only by IDTIPOIMAGEN and including inactive
        /// rows.
        /// </summary>
        public static List<Imagen> GetAllByTipoImagenId(int id, string connString)
        {
            List<Imagen> lista = new List<Imagen>();
            try
            {
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                    String sql = String.Empty;
                    sql = @"SELECT IDIMAGEN, RUTA, IDSUCURSAL, ACTIVO, MENSAJE, RUTAREMOTA, IDTIPOIMAGEN, IDPRODUCTO, ORDEN, IMAGEKEY, IDSRVECOMMERCE FROM TBAIMAGEN WHERE IDTIPOIMAGEN=@IDTIPOIMAGEN";
                    SqlCommand cmd = new SqlCommand(sql, cnx);
                    cmd.Parameters.AddWithValue("@IDTIPOIMAGEN", id);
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

        /// <summary>
        /// Filters on IDTIPOIMAGEN (first argument) and IDIMAGEN (second argument) together; RUTA
        /// plays no part in the match, and a type mismatch yields an empty list.
        /// </summary>
        public static List<Imagen> GetByRuta_TipoImagen(int id, int imagenId, string connString)
        {
            List<Imagen> lista = new List<Imagen>();
            try
            {
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                    String sql = String.Empty;
                    sql = @"SELECT IDIMAGEN, RUTA, IDSUCURSAL, ACTIVO, MENSAJE, RUTAREMOTA, IDTIPOIMAGEN, IDPRODUCTO, ORDEN, IMAGEKEY, IDSRVECOMMERCE FROM TBAIMAGEN WHERE IDTIPOIMAGEN=@IDTIPOIMAGEN AND IDIMAGEN=@IDIMAGEN";
                    SqlCommand cmd = new SqlCommand(sql, cnx);
                    cmd.Parameters.AddWithValue("@IDTIPOIMAGEN", id);
                    cmd.Parameters.AddWithValue("@IDIMAGEN", imagenId);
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

        /// <summary>
        /// Has no try block, so connection and query errors propagate. Returns null when no row has
        /// the id; if several rows came back, the loop would keep the last one.
        /// </summary>
        public static Imagen Get(int id, string connString)
        {
            Imagen item = null;
            using (SqlConnection cnx = new SqlConnection(connString))
            {
              String sql = String.Empty;
                sql = @"SELECT IDIMAGEN, RUTA, IDSUCURSAL, ACTIVO, MENSAJE, IDTIPOIMAGEN, RUTAREMOTA, IDPRODUCTO, ORDEN, IMAGEKEY, IDSRVECOMMERCE FROM TBAIMAGEN WHERE IDIMAGEN = @IDIMAGEN";
                SqlCommand cmd = new SqlCommand(sql, cnx);
                cmd.Parameters.AddWithValue("@IDIMAGEN", id);
                cnx.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns the new IDIMAGEN from SCOPE_IDENTITY(), not a row count. Returns 0 on any error,
        /// so callers must treat 0 as a failed insert.
        /// </summary>
        public static int Insert(Imagen item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand(@"INSERT TBAIMAGEN(RUTA, IDSUCURSAL, ACTIVO, MENSAJE, IDTIPOIMAGEN, IDPRODUCTO, ORDEN, IMAGEKEY, RUTAREMOTA, IDSRVECOMMERCE) VALUES(@RUTA, @IDSUCURSAL, @ACTIVO, @MENSAJE, @IDTIPOIMAGEN, @IDPRODUCTO, @ORDEN, @IMAGEKEY, @RUTAREMOTA, @IDSRVECOMMERCE); SELECT SCOPE_IDENTITY()", cnx);
                    // ToSql binds every column except IDIMAGEN, which is left to the table's
                    // identity; IMAGEKEY is stored as the item carries it and is not generated
                    // here.
                    ToSql(item,ref cmd);
                    cnx.Open();
                    // ExecuteScalar yields the SCOPE_IDENTITY() value of the second statement, a
                    // decimal, which Convert.ToInt32 narrows to the new id.
                    id = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Overwrites all ten editable columns of the row whose IDIMAGEN equals item.IDIMAGEN, so
        /// any field left unset on the item becomes NULL instead of keeping its stored value.
        /// Returns the count of rows changed: 0 when no row has that id or when an exception was
        /// caught.
        /// </summary>
        public static int Update(Imagen item, string connString)
        {
        int rowAfected = 0;
        try
        {
            using (SqlConnection cnx = new SqlConnection(connString))
            {
              SqlCommand cmd = new SqlCommand(@"UPDATE TBAIMAGEN SET RUTA=@RUTA, IDSUCURSAL=@IDSUCURSAL, ACTIVO=@ACTIVO, MENSAJE = @MENSAJE, IDTIPOIMAGEN = @IDTIPOIMAGEN, IDPRODUCTO=@IDPRODUCTO, ORDEN=@ORDEN, IMAGEKEY = @IMAGEKEY, RUTAREMOTA=@RUTAREMOTA, IDSRVECOMMERCE=@IDSRVECOMMERCE WHERE IDIMAGEN=@IDIMAGEN; ", cnx);
            // @IDIMAGEN is bound here because ToSql leaves it out.
            cmd.Parameters.AddWithValue("@IDIMAGEN", item.IDIMAGEN);
                ToSql(item, ref cmd);
            cnx.Open();
            rowAfected = cmd.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            Console.Write(ex.Message);
        }

        return rowAfected;
      }

        /// <summary>
        /// Only SqlException is caught; other exceptions, such as an ArgumentException from a
        /// malformed connection string, reach the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int rowAfected = 0;
            
                try
                {
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("DELETE FROM TBAIMAGEN WHERE IDIMAGEN = @IDIMAGEN", cnx);
                    cmd.Parameters.AddWithValue("@IDIMAGEN", id);
                    cnx.Open();
                    rowAfected = cmd.ExecuteNonQuery();
                }
             }
                catch (SqlException ex)
             {
                Console.Write(ex.Message);
             }

            return rowAfected;
        }

    /// <summary>
    /// Removes every row carrying the given IMAGEKEY and returns how many went; 0 means no match or
    /// a caught SqlException.
    /// </summary>
    public static int DeleteByKey(string imageKey, string connString) {
      int rowAfected = 0;

      try {
        using (SqlConnection cnx = new SqlConnection(connString)) {
          SqlCommand cmd = new SqlCommand("DELETE FROM TBAIMAGEN WHERE IMAGEKEY = @IMAGEKEY", cnx);
          cmd.Parameters.AddWithValue("@IMAGEKEY", imageKey);
          cnx.Open();
          rowAfected = cmd.ExecuteNonQuery();
        }
      } catch (SqlException ex) {
        Console.Write(ex.Message);
      }

      return rowAfected;
    }

      /// <summary>
      /// Binds the ten parameters shared by Insert and Update. Empty strings are stored as NULL
      /// rather than "", so a RUTA of "" comes back unset through ToEntity, and unset nullable
      /// fields are likewise sent as DBNull.
      /// </summary>
      private static void ToSql(Imagen item, ref SqlCommand qry)
      {
      if (!string.IsNullOrEmpty(item.RUTA)) qry.Parameters.AddWithValue("@RUTA", item.RUTA); else qry.Parameters.AddWithValue("@RUTA", DBNull.Value);
      if (item.IDSUCURSAL.HasValue) qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL); else qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
      if (!string.IsNullOrEmpty(item.RUTAREMOTA)) qry.Parameters.AddWithValue("@RUTAREMOTA", item.RUTAREMOTA); else qry.Parameters.AddWithValue("@RUTAREMOTA", DBNull.Value);
      if (!string.IsNullOrEmpty(item.MENSAJE)) qry.Parameters.AddWithValue("@MENSAJE", item.MENSAJE); else qry.Parameters.AddWithValue("@MENSAJE", DBNull.Value);
      if (item.IDTIPOIMAGEN.HasValue) qry.Parameters.AddWithValue("@IDTIPOIMAGEN", item.IDTIPOIMAGEN); else qry.Parameters.AddWithValue("@IDTIPOIMAGEN", DBNull.Value);
      if (item.ACTIVO.HasValue) qry.Parameters.AddWithValue("@ACTIVO", item.ACTIVO); else qry.Parameters.AddWithValue("@ACTIVO", DBNull.Value);
      if (item.IDPRODUCTO.HasValue) qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO); else qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);
      if (item.ORDEN.HasValue) qry.Parameters.AddWithValue("@ORDEN", item.ORDEN); else qry.Parameters.AddWithValue("@ORDEN", DBNull.Value);
      if (item.IMAGEKEY.HasValue) qry.Parameters.AddWithValue("@IMAGEKEY", item.IMAGEKEY); else qry.Parameters.AddWithValue("@IMAGEKEY", DBNull.Value);
      if (item.IDSRVECOMMERCE.HasValue) qry.Parameters.AddWithValue("@IDSRVECOMMERCE", item.IDSRVECOMMERCE); else qry.Parameters.AddWithValue("@IDSRVECOMMERCE", DBNull.Value);
    }

    /// <summary>
    /// Maps the current reader row by column name, so all eleven columns must be in the result set
    /// or the indexer throws. Each value goes through ToString and then Parse: ACTIVO arrives as
    /// "True" or "False" for bool.Parse, ORDEN must fit in a short, and IMAGEKEY must be a Guid
    /// string. NULL or empty columns leave the property at its default.
    /// </summary>
    public static Imagen ToEntity(SqlDataReader reader)
        {
            
            Imagen item = new Imagen();
            if (reader["IDIMAGEN"] != DBNull.Value)  item.IDIMAGEN = int.Parse(reader["IDIMAGEN"].ToString());
            if (!string.IsNullOrEmpty(reader["RUTA"].ToString())) item.RUTA = reader["RUTA"].ToString();
            if (reader["IDSUCURSAL"] != DBNull.Value) item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            if (!string.IsNullOrEmpty(reader["RUTAREMOTA"].ToString())) item.RUTAREMOTA = reader["RUTAREMOTA"].ToString();
            if (!string.IsNullOrEmpty(reader["MENSAJE"].ToString())) item.MENSAJE = reader["MENSAJE"].ToString();
            if (reader["IDTIPOIMAGEN"] != DBNull.Value) item.IDTIPOIMAGEN = int.Parse(reader["IDTIPOIMAGEN"].ToString());
            if (reader["ACTIVO"] != DBNull.Value) item.ACTIVO = bool.Parse(reader["ACTIVO"].ToString());
            if (reader["IDPRODUCTO"] != DBNull.Value) item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (reader["ORDEN"] != DBNull.Value) item.ORDEN = short.Parse(reader["ORDEN"].ToString());
            if (reader["IMAGEKEY"] != DBNull.Value) item.IMAGEKEY = Guid.Parse(reader["IMAGEKEY"].ToString());
            if (reader["IDSRVECOMMERCE"] != DBNull.Value) item.IDSRVECOMMERCE = int.Parse(reader["IDSRVECOMMERCE"].ToString());
            return item;
        }

        public static Imagen ToEntityTimagen(SqlDataReader reader)
        {
          return new Imagen();
        }
      }
}
