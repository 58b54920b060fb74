/*
 * Reads and writes TBAVENTAART rows, each mapped to a VentaArticulo entity, through static methods
 * that each open their own SqlConnection from the given connection string and dispose it before
 * returning. The single-row and per-sale readers build a SELECT, bind parameters, and pass each
 * reader row to ToEntity. Save and SaveAsync look the row up first, then run either an INSERT that
 * returns the new identity or an UPDATE that returns the affected count, with ToSql binding the
 * column values. The esRalveTiaHabilitado flag switches most queries to forms that also select,
 * write or filter on IDAPLICACION, so ToEntity and ToSql must get the same flag as the query they
 * serve. Two report methods group filtered sale lines by product, one into entities and one into
 * DataViews.
 */
using System;
using System.Collections.Generic;
using TELTELIN.CapaDatos.Entities;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Data;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds no fields: every member is static and takes the connection string on each call, so
    /// there is no call order to keep. The links between methods are Save and SaveAsync calling Get
    /// and GetAsync to choose between INSERT and UPDATE, every entity reader routing rows through
    /// ToEntity, and the two save paths binding values through ToSql.
    /// </summary>
    public class VentaArticuloSql
    {
        /// <summary>
        /// obtiene un registro asincronico
        /// </summary>
        /// <param name="id">clave primaria del registro</param>
        /// <returns>entidad VentaArticulo</returns>
        public async static Task<VentaArticulo> GetAsync(int id, string connString,bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            // Stays null when no row matches, and SaveAsync reads that null as "insert". The flag
            // picks one of two query texts, and the same flag is passed on to ToEntity so it knows
            // whether IDAPLICACION was selected.
            VentaArticulo VentaArticulo = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                SqlCommand sqlCmd;
                // With the flag set, the row must also carry the given aplicacionId, and the
                // SELECT adds IDAPLICACION so ToEntity can fill it. The plain form neither filters
                // on that column nor selects it.
                if (esRalveTiaHabilitado)
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION FROM TBAVENTAART WHERE IDVENTAART = @IDVENTAART AND IDAPLICACION = @IDAPLICACION";
                    sqlCmd = new SqlCommand(qry, conn);
                    // The value needs to be present: SqlClient treats a parameter whose Value is a
                    // CLR null as not supplied, not as SQL NULL, so a null aplicacionId makes the
                    // command fail when it runs.
                    sqlCmd.Parameters.AddWithValue("@IDAPLICACION", aplicacionId);
                }
                else
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART FROM TBAVENTAART WHERE IDVENTAART = @IDVENTAART";
                    sqlCmd = new SqlCommand(qry, conn);
                }

                // Bound after the branch because both query forms filter on @IDVENTAART.
                sqlCmd.Parameters.AddWithValue("@IDVENTAART", id);
                // The connection is opened only after the command is fully built, and the using
                // block around it closes it even when the reader or ToEntity throws.
                conn.Open();
                using (SqlDataReader reader = await sqlCmd.ExecuteReaderAsync())
                {
                    // Each row read overwrites the previous result, so the last row wins. With a
                    // unique IDVENTAART at most one row comes back, and no row leaves the result
                    // null.
                    while (reader.Read())
                    {
                        VentaArticulo = ToEntity(reader, esRalveTiaHabilitado);
                    }
                }
            }
            return VentaArticulo;
        }

        /// <summary>
        /// Obtiene un registro
        /// </summary>
        /// <param name="id">clave primaria del registro </param>
        /// <returns>entidad VentaArticulo</returns>
        public static VentaArticulo Get(int id, string connString,bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            // Synchronous twin of GetAsync, with the same two query forms and the same null result
            // for a missing row. Save calls it before opening its own connection to decide between
            // INSERT and UPDATE.
            VentaArticulo item = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                SqlCommand sqlCmd;
                // Flag form: the row must match both the id and aplicacionId, and IDAPLICACION is
                // added to the SELECT so ToEntity can read it under the same flag.
                if (esRalveTiaHabilitado)
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION FROM TBAVENTAART WHERE IDVENTAART = @IDVENTAART AND IDAPLICACION = @IDAPLICACION";
                    sqlCmd = new SqlCommand(qry, conn);
                    // As in GetAsync, a null aplicacionId becomes a parameter with a CLR null
                    // Value, which SqlClient does not send as SQL NULL, so a value is needed here.
                    sqlCmd.Parameters.AddWithValue("@IDAPLICACION", aplicacionId);
                }
                else
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART FROM TBAVENTAART WHERE IDVENTAART = @IDVENTAART";
                    sqlCmd = new SqlCommand(qry, conn);
                }

                // Both query texts use @IDVENTAART, so it is bound once after the branch.
                sqlCmd.Parameters.AddWithValue("@IDVENTAART", id);
                conn.Open();
                using (SqlDataReader dr = sqlCmd.ExecuteReader())
                {
                    // Same last-row-wins loop as GetAsync: no match returns null, and that null
                    // sends Save down the INSERT path.
                    while (dr.Read())
                    {
                        item = ToEntity(dr, esRalveTiaHabilitado);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Answers whether a sale with the given FOLIO holds a line for the product whose CODIGO
        /// matches and whose CANTIDAD equals cantidad. It joins TBAVENTA to reach the folio and
        /// TBAPRODUCTO to reach the code, and applies no IDAPLICACION filter.
        /// </summary>
        public static bool VentaArticuloExists(string folio, string codigo, double cantidad, string connString)
        {
            // Stays false when the join returns no row, including when the folio or the product
            // code does not exist.
            bool exist = false;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                // CANTIDAD is compared for exact equality with the double argument. For example,
                // 2.5 matches a stored 2.5, but it does not match a line of 2.50001.
                SqlCommand sqlCmd = new SqlCommand("SELECT IDVENTAART FROM TBAVENTAART VA INNER JOIN TBAVENTA V ON V.IDVENTA = VA.IDVENTA INNER JOIN TBAPRODUCTO P ON P.IDPRODUCTO = VA.IDPRODUCTO WHERE V.FOLIO = @FOLIO AND P.CODIGO = @CODIGO AND VA.CANTIDAD = @CANTIDAD", conn);
                sqlCmd.Parameters.AddWithValue("@FOLIO", folio);
                sqlCmd.Parameters.AddWithValue("@CODIGO", codigo);
                sqlCmd.Parameters.AddWithValue("@CANTIDAD", cantidad);

                conn.Open();
                using (SqlDataReader dr = sqlCmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // IDVENTAART is read as an int, and each row sets exist from its own id.
                        // With several matching lines the last row decides, and any id above zero
                        // gives true.
                        exist = (dr.GetInt32(0) > 0);
                    }
                }
            }
            return exist;
        }

        /// <summary>
        /// Obtiene todos los registros TBAVENTAART
        /// </summary>
        /// <returns>List de VentaArticulos</returns>
        public static List<VentaArticulo> GetAllByVentaId(int idVenta, string connString,bool esRalveTiaHabilitado = false,Guid? idAplicacion = null)
        {          
            // Returns the lines of one sale with the product's NOMBRE and CODIGO added from
            // TBAPRODUCTO. An unknown idVenta gives an empty list, never null, and the plain JOIN
            // leaves out lines whose IDPRODUCTO has no product row.
            List<VentaArticulo> list = new List<VentaArticulo>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                SqlCommand sqlCmd;
                // Both forms select NOMBRE and CODIGO from the joined product row, which ToEntity
                // finds through Helpers.HasColumn. The flag form also restricts the lines to
                // idAplicacion.
                if (esRalveTiaHabilitado)
                {
                    // Columns written with the TBAVENTAART prefix are read from the sale line
                    // itself, not from the product row it is joined to.
                    qry = "SELECT IDVENTAART, IDVENTA, TBAVENTAART.IDPRODUCTO, CANTIDAD, PRECIOU, TBAVENTAART.OFERTAPORC, OFERTAIMPORTE, IMPORTE, TBAVENTAART.IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, TBAVENTAART.LOTE, FECHACAD, TBAVENTAART.ANTIBIOTICO, UMEDIDA, TBAVENTAART.NOSERIE, TBAVENTAART.COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, TBAVENTAART.KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, TBAVENTAART.DESCMAXIMO, TBAVENTAART.IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION,NOMBRE,CODIGO FROM TBAVENTAART JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE IDVENTA = @IDVENTA AND IDAPLICACION = @IDAPLICACION";
                    sqlCmd = new SqlCommand(qry, conn);
                    // A null idAplicacion gives a parameter with a CLR null Value, which SqlClient
                    // treats as not supplied, so the flag form needs an id.
                    sqlCmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                }
                else
                {
                    // Unlike the other plain forms, this one still selects IDAPLICACION. It does
                    // not filter on it, and ToEntity ignores it unless the flag is set.
                    qry = "SELECT IDVENTAART, IDVENTA, TBAVENTAART.IDPRODUCTO, CANTIDAD, PRECIOU, TBAVENTAART.OFERTAPORC, OFERTAIMPORTE, IMPORTE, TBAVENTAART.IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, TBAVENTAART.LOTE, FECHACAD, TBAVENTAART.ANTIBIOTICO, UMEDIDA, TBAVENTAART.NOSERIE, TBAVENTAART.COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, TBAVENTAART.KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, TBAVENTAART.DESCMAXIMO, TBAVENTAART.IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION,NOMBRE,CODIGO FROM TBAVENTAART JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE IDVENTA = @IDVENTA";
                    sqlCmd = new SqlCommand(qry, conn);
                }
                // Both branches filter on @IDVENTA, so it is bound after the if.
                sqlCmd.Parameters.AddWithValue("@IDVENTA", idVenta);
                conn.Open();
                using (SqlDataReader dr = sqlCmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Because this result includes NOMBRE and CODIGO, each entity built here
                        // carries the product's name and code, unlike the entities from the
                        // unjoined readers.
                        list.Add(ToEntity(dr, esRalveTiaHabilitado));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Obtiene todos los registros TBAVENTAART
        /// </summary>
        /// <returns>List de VentaArticulos</returns>
        public static List<VentaArticulo> GetAllByVentaId07042021(int idVenta, string connString,bool esRalveTiaHabilitado = false, Guid? idAplicacion = null)
        {
            // Same per-sale lookup as GetAllByVentaId but reading TBAVENTAART alone. NOMBRE and
            // CODIGO therefore stay unset, and lines are returned even when their product row does
            // not exist.
            List<VentaArticulo> list = new List<VentaArticulo>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qry = string.Empty;
                SqlCommand sqlCmd;
                // The flag form filters on idAplicacion and adds IDAPLICACION to the SELECT. The
                // plain form leaves that column out, so ToEntity must get the same flag.
                if (esRalveTiaHabilitado)
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION FROM TBAVENTAART WHERE IDVENTA = @IDVENTA AND IDAPLICACION = @IDAPLICACION";
                    sqlCmd = new SqlCommand(qry, conn);
                    sqlCmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                }
                else
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART FROM TBAVENTAART WHERE IDVENTA = @IDVENTA";
                    sqlCmd = new SqlCommand(qry, conn);
                }
                // Bound after the branch because both texts filter on @IDVENTA. An id with no
                // lines returns an empty list.
                sqlCmd.Parameters.AddWithValue("@IDVENTA", idVenta);
                conn.Open();
                using (SqlDataReader dr = sqlCmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr, esRalveTiaHabilitado));
                    }
                }
            }
            return list;
        }


        /// <summary>
        /// Obtiene todos los registros de forma asincrona TBAVENTAART
        /// </summary>
        /// <returns>List de VentaArticulos</returns>
        public async static Task<List<VentaArticulo>> GetAllByVentaIdAsync(int ventaId, string connString,bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            // Asynchronous per-sale reader with the same two query forms as
            // GetAllByVentaId07042021, so no product name or code is filled. ExecuteReaderAsync is
            // awaited, but the rows themselves are then walked with the synchronous Read.
            List<VentaArticulo> list = new List<VentaArticulo>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string  qry = string.Empty;
                SqlCommand sqlCmd;
                // Flag form: lines must also carry aplicacionId, and IDAPLICACION is selected so
                // ToEntity can read it. A null aplicacionId is a CLR null Value, which SqlClient
                // does not send as SQL NULL.
                if (esRalveTiaHabilitado)
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION FROM TBAVENTAART WHERE IDVENTA = @IDVENTA AND IDAPLICACION = @IDAPLICACION";
                    sqlCmd = new SqlCommand(qry, conn);
                    sqlCmd.Parameters.AddWithValue("@IDAPLICACION", aplicacionId);
                }
                else
                {
                    qry = "SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART FROM TBAVENTAART WHERE IDVENTA = @IDVENTA";
                    sqlCmd = new SqlCommand(qry, conn);
                }
                sqlCmd.Parameters.AddWithValue("@IDVENTA", ventaId);
                conn.Open();
                // The awaited reader yields all lines of the sale. None gives an empty list, never
                // null.
                using (SqlDataReader reader = await sqlCmd.ExecuteReaderAsync())
                {
                    while (reader.Read())
                    {
                        list.Add(ToEntity(reader, esRalveTiaHabilitado));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Obtiene todos los registros por producto TBAVENTAART
        /// </summary>
        /// <returns>List de VentaArticulos</returns>
        public static List<VentaArticulo> GetAllByProductoId(int productoId, string connString,bool esRalveTiaHabilitado = false)
        {
            // Lists every line of one product across all sales and all IDAPLICACION values. The
            // query always selects IDAPLICACION, so the flag only decides whether ToEntity fills
            // it on each entity.
            List<VentaArticulo> List = new List<VentaArticulo>();
            // Any exception, from opening the connection to parsing a row in ToEntity, is caught
            // and only its message is written to the console. The caller then receives the lines
            // added before the failure, possibly none, instead of an exception.
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand sqlCmd = new SqlCommand("SELECT IDVENTAART, IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION FROM TBAVENTAART WHERE IDPRODUCTO = @IDPRODUCTO ", conn);
                    sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    conn.Open();
                    using (SqlDataReader dr = sqlCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            List.Add(ToEntity(dr, esRalveTiaHabilitado));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return List;
        }


        /// <summary>
        /// Guardar un registro de forma asincrona
        /// </summary>
        /// <param name="item">entidad que se quiere guardar</param>
        /// <returns>entero que indica el número de registros afectados</returns>
        public async static Task<int> SaveAsync(VentaArticulo item, string connString, bool esRalveTiaHabilitado = false)
        {
            // Works as an upsert for one line. A positive IDVENTAART that GetAsync finds leads to
            // an UPDATE, and anything else leads to an INSERT. The int means different things on
            // each path: the new identity after an INSERT, the number of rows changed after an
            // UPDATE.
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                VentaArticulo current = null;
                // The lookup runs on its own connection inside GetAsync, before this connection
                // opens. Under the flag it must also match item.IDAPLICACION, so a row stored with
                // another IDAPLICACION value is not found and a new row is inserted. IDVENTAART 0
                // skips the lookup entirely.
                if (item.IDVENTAART > 0) current = await GetAsync(item.IDVENTAART, connString, esRalveTiaHabilitado, item.IDAPLICACION);
                string qry = string.Empty;
                SqlCommand sqlCmd;
                if (current == null)
                {
                    // IDVENTAART is not in the column list, so the table generates the id even
                    // when item carried a positive id that was not found. The trailing SELECT
                    // SCOPE_IDENTITY() returns that id in the same batch. The flag form also
                    // writes IDAPLICACION.
                    if (esRalveTiaHabilitado)
                    {
                        qry = "INSERT TBAVENTAART(IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION) VALUES(@IDVENTA, @IDPRODUCTO, @CANTIDAD, @PRECIOU, @OFERTAPORC, @OFERTAIMPORTE, @IMPORTE, @IVA, @TIPODEPRECIO, @IMPORTENETO, @SUBTOTALU, @IVAU, @SUBTOTAL, @TOTALIVA, @IDLOTE, @LOTE, @FECHACAD, @ANTIBIOTICO, @UMEDIDA, @NOSERIE, @COSTO, @IMPORTERETENCION1, @IMPORTERETENCION2, @IMPORTERETENCION3, @KIT, @COSTOUNITARIO, @COSTOCALC, @IMPORTECOMISION, @IMPORTEISH, @OBS1, @OBS2, @OBS3, @OBS4, @OBS5, @OBS6, @OBS7, @OBS8, @OBS9, @OBS10, @OBS11, @OBS12, @OBS13, @OBS14, @OBS15, @DESCMAXIMO, @IESPS, @IESPSUNT, @TOTALIESPS, @AFECTADO, @IMPORTERETENCION4, @AREAIMPRESION, @IMPRESORA, @CLAVEENTIDAD, @AMBITOPROCESO, @INEIDCONTABILIDADASPIRANTES, @INEENTIDAD, @CLAVEPRODSERV, @CLAVEUMEDIDA, @IDESTATUSART, @IDAPLICACION); SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        qry = "INSERT TBAVENTAART(IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART) VALUES(@IDVENTA, @IDPRODUCTO, @CANTIDAD, @PRECIOU, @OFERTAPORC, @OFERTAIMPORTE, @IMPORTE, @IVA, @TIPODEPRECIO, @IMPORTENETO, @SUBTOTALU, @IVAU, @SUBTOTAL, @TOTALIVA, @IDLOTE, @LOTE, @FECHACAD, @ANTIBIOTICO, @UMEDIDA, @NOSERIE, @COSTO, @IMPORTERETENCION1, @IMPORTERETENCION2, @IMPORTERETENCION3, @KIT, @COSTOUNITARIO, @COSTOCALC, @IMPORTECOMISION, @IMPORTEISH, @OBS1, @OBS2, @OBS3, @OBS4, @OBS5, @OBS6, @OBS7, @OBS8, @OBS9, @OBS10, @OBS11, @OBS12, @OBS13, @OBS14, @OBS15, @DESCMAXIMO, @IESPS, @IESPSUNT, @TOTALIESPS, @AFECTADO, @IMPORTERETENCION4, @AREAIMPRESION, @IMPRESORA, @CLAVEENTIDAD, @AMBITOPROCESO, @INEIDCONTABILIDADASPIRANTES, @INEENTIDAD, @CLAVEPRODSERV, @CLAVEUMEDIDA, @IDESTATUSART); SELECT SCOPE_IDENTITY()";
                    }
                    sqlCmd = new SqlCommand(qry, conn);
                    // ToSql binds every column parameter, using DBNull for absent values, and
                    // binds @IDAPLICACION only under the flag. That matches whichever INSERT text
                    // was chosen above.
                    ToSql(item, ref sqlCmd, esRalveTiaHabilitado);
                    conn.Open();
                    // SCOPE_IDENTITY() comes back as a numeric value and is converted to int. The
                    // caller gets the new IDVENTAART here, not a row count.
                    result = Convert.ToInt32(await sqlCmd.ExecuteScalarAsync());
                }
                else
                {
                    // The flag form filters on IDAPLICACION and leaves IDESTATUSART out of SET, so
                    // the stored status stays as it is. The plain form overwrites IDESTATUSART
                    // with item's value, or NULL when it has none.
                    if (esRalveTiaHabilitado)
                    {
                        qry = "UPDATE TBAVENTAART SET IDVENTA = @IDVENTA, IDPRODUCTO = @IDPRODUCTO, CANTIDAD = @CANTIDAD, PRECIOU = @PRECIOU, OFERTAPORC = @OFERTAPORC, OFERTAIMPORTE = @OFERTAIMPORTE, IMPORTE = @IMPORTE, IVA = @IVA, TIPODEPRECIO = @TIPODEPRECIO, IMPORTENETO = @IMPORTENETO, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, SUBTOTAL = @SUBTOTAL, TOTALIVA = @TOTALIVA, IDLOTE = @IDLOTE, LOTE = @LOTE, FECHACAD = @FECHACAD, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, NOSERIE = @NOSERIE, COSTO = @COSTO, IMPORTERETENCION1 = @IMPORTERETENCION1, IMPORTERETENCION2 = @IMPORTERETENCION2, IMPORTERETENCION3 = @IMPORTERETENCION3, KIT = @KIT, COSTOUNITARIO = @COSTOUNITARIO, COSTOCALC = @COSTOCALC, IMPORTECOMISION = @IMPORTECOMISION, IMPORTEISH = @IMPORTEISH, OBS1 = @OBS1, OBS2 = @OBS2, OBS3 = @OBS3, OBS4 = @OBS4, OBS5 = @OBS5, OBS6 = @OBS6, OBS7 = @OBS7, OBS8 = @OBS8, OBS9 = @OBS9, OBS10 = @OBS10, OBS11 = @OBS11, OBS12 = @OBS12, OBS13 = @OBS13, OBS14 = @OBS14, OBS15 = @OBS15, DESCMAXIMO = @DESCMAXIMO, IESPS = @IESPS, IESPSUNT = @IESPSUNT, TOTALIESPS = @TOTALIESPS, AFECTADO = @AFECTADO, IMPORTERETENCION4 = @IMPORTERETENCION4, AREAIMPRESION = @AREAIMPRESION, IMPRESORA = @IMPRESORA, CLAVEENTIDAD = @CLAVEENTIDAD, AMBITOPROCESO = @AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES = @INEIDCONTABILIDADASPIRANTES, INEENTIDAD = @INEENTIDAD, CLAVEPRODSERV = @CLAVEPRODSERV, CLAVEUMEDIDA = @CLAVEUMEDIDA WHERE IDVENTAART = @IDVENTAART AND IDAPLICACION = @IDAPLICACION";
                    }
                    else
                    {
                         qry = "UPDATE TBAVENTAART SET IDVENTA = @IDVENTA, IDPRODUCTO = @IDPRODUCTO, CANTIDAD = @CANTIDAD, PRECIOU = @PRECIOU, OFERTAPORC = @OFERTAPORC, OFERTAIMPORTE = @OFERTAIMPORTE, IMPORTE = @IMPORTE, IVA = @IVA, TIPODEPRECIO = @TIPODEPRECIO, IMPORTENETO = @IMPORTENETO, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, SUBTOTAL = @SUBTOTAL, TOTALIVA = @TOTALIVA, IDLOTE = @IDLOTE, LOTE = @LOTE, FECHACAD = @FECHACAD, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, NOSERIE = @NOSERIE, COSTO = @COSTO, IMPORTERETENCION1 = @IMPORTERETENCION1, IMPORTERETENCION2 = @IMPORTERETENCION2, IMPORTERETENCION3 = @IMPORTERETENCION3, KIT = @KIT, COSTOUNITARIO = @COSTOUNITARIO, COSTOCALC = @COSTOCALC, IMPORTECOMISION = @IMPORTECOMISION, IMPORTEISH = @IMPORTEISH, OBS1 = @OBS1, OBS2 = @OBS2, OBS3 = @OBS3, OBS4 = @OBS4, OBS5 = @OBS5, OBS6 = @OBS6, OBS7 = @OBS7, OBS8 = @OBS8, OBS9 = @OBS9, OBS10 = @OBS10, OBS11 = @OBS11, OBS12 = @OBS12, OBS13 = @OBS13, OBS14 = @OBS14, OBS15 = @OBS15, DESCMAXIMO = @DESCMAXIMO, IESPS = @IESPS, IESPSUNT = @IESPSUNT, TOTALIESPS = @TOTALIESPS, AFECTADO = @AFECTADO, IMPORTERETENCION4 = @IMPORTERETENCION4, AREAIMPRESION = @AREAIMPRESION, IMPRESORA = @IMPRESORA, CLAVEENTIDAD = @CLAVEENTIDAD, AMBITOPROCESO = @AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES = @INEIDCONTABILIDADASPIRANTES, INEENTIDAD = @INEENTIDAD, CLAVEPRODSERV = @CLAVEPRODSERV, CLAVEUMEDIDA = @CLAVEUMEDIDA, IDESTATUSART = @IDESTATUSART WHERE IDVENTAART = @IDVENTAART";
                    }
                    
                    sqlCmd = new SqlCommand(qry, conn);
                    // @IDVENTAART is bound here rather than in ToSql because only the UPDATE
                    // refers to it, and the INSERT lets the table generate the id.
                    sqlCmd.Parameters.AddWithValue("@IDVENTAART", item.IDVENTAART);
                    ToSql(item, ref sqlCmd, esRalveTiaHabilitado);
                    conn.Open();
                    // Returns the number of rows updated: 1 for the row found by the lookup, or 0
                    // if, under the flag, its IDAPLICACION does not match the bound value.
                    result = await sqlCmd.ExecuteNonQueryAsync();
                }
            }
            return result;
        }

        public static int UpdateIdEstatusArt(int idVentaArt, int idEstatus, string connString, bool esRalveTiaHabilitado = false, Guid? idAplicacion = null)
        {
            // Sets only IDESTATUSART of one line and returns the affected row count, 0 when no
            // line matches. Both report queries below take only lines whose IDESTATUSART is NULL,
            // so giving a line a status here removes it from those reports.
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty; 
                    // This empty command only gives sqlCmd a value before the if. Both branches
                    // replace it with one bound to the connection.
                    SqlCommand sqlCmd = new SqlCommand();
                    if (esRalveTiaHabilitado)
                    {
                        qry = "UPDATE TBAVENTAART SET IDESTATUSART = @IDESTATUSART WHERE IDVENTAART = @IDVENTAART AND IDAPLICACION = @IDAPLICACION";
                        sqlCmd = new SqlCommand(qry, conn);
                        // A null idAplicacion becomes a parameter with a CLR null Value, which
                        // SqlClient treats as not supplied, so the flag form needs an id.
                        sqlCmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                    }
                    else
                    {
                        qry = "UPDATE TBAVENTAART SET IDESTATUSART = @IDESTATUSART WHERE IDVENTAART = @IDVENTAART";
                        sqlCmd = new SqlCommand(qry, conn);
                    }

                    sqlCmd.Parameters.AddWithValue("@IDVENTAART", idVentaArt);
                    sqlCmd.Parameters.AddWithValue("@IDESTATUSART", idEstatus);
                    conn.Open();
                    // ExecuteNonQuery returns the rows changed: 1 for an existing IDVENTAART (and
                    // matching IDAPLICACION under the flag), otherwise 0.
                    result = sqlCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {

                // Failures reach the caller as the same exception object, so callers must handle
                // connection and SQL errors themselves.
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Guardar un registro
        /// </summary>
        /// <param name="item">entidad que se quiere guardar</param>
        /// <returns>entero que indica el número de registros afectados</returns>
        public static int Save(VentaArticulo item, string connString, bool esRalveTiaHabilitado = false)
        {
            // Synchronous counterpart of SaveAsync, with the same branching and results: the new
            // identity after an INSERT, the affected count after an UPDATE. Get runs on its own
            // connection before this one opens.
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                VentaArticulo current = null;
                // For example, IDVENTAART 57 with an existing row updates row 57. IDVENTAART 57
                // with no row inserts and returns the newly generated id. Zero or a negative id
                // inserts without any lookup.
                if (item.IDVENTAART > 0) current = Get(item.IDVENTAART, connString, esRalveTiaHabilitado, item.IDAPLICACION) ;
                string qry = string.Empty;
                SqlCommand sqlCmd;
                if (current == null)
                {
                    if (esRalveTiaHabilitado)
                    {
                        // Flag form of the INSERT: it also writes IDAPLICACION, which ToSql binds
                        // only when the same flag is passed. IDVENTAART is again left to the
                        // table.
                        qry = "INSERT TBAVENTAART(IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART, IDAPLICACION) VALUES(@IDVENTA, @IDPRODUCTO, @CANTIDAD, @PRECIOU, @OFERTAPORC, @OFERTAIMPORTE, @IMPORTE, @IVA, @TIPODEPRECIO, @IMPORTENETO, @SUBTOTALU, @IVAU, @SUBTOTAL, @TOTALIVA, @IDLOTE, @LOTE, @FECHACAD, @ANTIBIOTICO, @UMEDIDA, @NOSERIE, @COSTO, @IMPORTERETENCION1, @IMPORTERETENCION2, @IMPORTERETENCION3, @KIT, @COSTOUNITARIO, @COSTOCALC, @IMPORTECOMISION, @IMPORTEISH, @OBS1, @OBS2, @OBS3, @OBS4, @OBS5, @OBS6, @OBS7, @OBS8, @OBS9, @OBS10, @OBS11, @OBS12, @OBS13, @OBS14, @OBS15, @DESCMAXIMO, @IESPS, @IESPSUNT, @TOTALIESPS, @AFECTADO, @IMPORTERETENCION4, @AREAIMPRESION, @IMPRESORA, @CLAVEENTIDAD, @AMBITOPROCESO, @INEIDCONTABILIDADASPIRANTES, @INEENTIDAD, @CLAVEPRODSERV, @CLAVEUMEDIDA, @IDESTATUSART, @IDAPLICACION); SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        qry = "INSERT TBAVENTAART(IDVENTA, IDPRODUCTO, CANTIDAD, PRECIOU, OFERTAPORC, OFERTAIMPORTE, IMPORTE, IVA, TIPODEPRECIO, IMPORTENETO, SUBTOTALU, IVAU, SUBTOTAL, TOTALIVA, IDLOTE, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, NOSERIE, COSTO, IMPORTERETENCION1, IMPORTERETENCION2, IMPORTERETENCION3, KIT, COSTOUNITARIO, COSTOCALC, IMPORTECOMISION, IMPORTEISH, OBS1, OBS2, OBS3, OBS4, OBS5, OBS6, OBS7, OBS8, OBS9, OBS10, OBS11, OBS12, OBS13, OBS14, OBS15, DESCMAXIMO, IESPS, IESPSUNT, TOTALIESPS, AFECTADO, IMPORTERETENCION4, AREAIMPRESION, IMPRESORA, CLAVEENTIDAD, AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES, INEENTIDAD, CLAVEPRODSERV, CLAVEUMEDIDA, IDESTATUSART) VALUES(@IDVENTA, @IDPRODUCTO, @CANTIDAD, @PRECIOU, @OFERTAPORC, @OFERTAIMPORTE, @IMPORTE, @IVA, @TIPODEPRECIO, @IMPORTENETO, @SUBTOTALU, @IVAU, @SUBTOTAL, @TOTALIVA, @IDLOTE, @LOTE, @FECHACAD, @ANTIBIOTICO, @UMEDIDA, @NOSERIE, @COSTO, @IMPORTERETENCION1, @IMPORTERETENCION2, @IMPORTERETENCION3, @KIT, @COSTOUNITARIO, @COSTOCALC, @IMPORTECOMISION, @IMPORTEISH, @OBS1, @OBS2, @OBS3, @OBS4, @OBS5, @OBS6, @OBS7, @OBS8, @OBS9, @OBS10, @OBS11, @OBS12, @OBS13, @OBS14, @OBS15, @DESCMAXIMO, @IESPS, @IESPSUNT, @TOTALIESPS, @AFECTADO, @IMPORTERETENCION4, @AREAIMPRESION, @IMPRESORA, @CLAVEENTIDAD, @AMBITOPROCESO, @INEIDCONTABILIDADASPIRANTES, @INEENTIDAD, @CLAVEPRODSERV, @CLAVEUMEDIDA, @IDESTATUSART); SELECT SCOPE_IDENTITY()";
                    }
                    sqlCmd = new SqlCommand(qry, conn);
                    // The flag passed here must match the INSERT text just chosen, so that
                    // @IDAPLICACION is bound exactly when the statement refers to it.
                    ToSql(item, ref sqlCmd,esRalveTiaHabilitado);
                    conn.Open();
                    // ExecuteScalar returns the SCOPE_IDENTITY() value of the batch, which is
                    // converted to int and returned as the new line id.
                    result = Convert.ToInt32(sqlCmd.ExecuteScalar());
                }
                else
                {
                    if (esRalveTiaHabilitado)
                    {
                        // Under the flag, the WHERE also needs IDAPLICACION to match, and
                        // IDESTATUSART is not in SET. A save in this mode never changes the line's
                        // status.
                        qry = "UPDATE TBAVENTAART SET IDVENTA = @IDVENTA, IDPRODUCTO = @IDPRODUCTO, CANTIDAD = @CANTIDAD, PRECIOU = @PRECIOU, OFERTAPORC = @OFERTAPORC, OFERTAIMPORTE = @OFERTAIMPORTE, IMPORTE = @IMPORTE, IVA = @IVA, TIPODEPRECIO = @TIPODEPRECIO, IMPORTENETO = @IMPORTENETO, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, SUBTOTAL = @SUBTOTAL, TOTALIVA = @TOTALIVA, IDLOTE = @IDLOTE, LOTE = @LOTE, FECHACAD = @FECHACAD, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, NOSERIE = @NOSERIE, COSTO = @COSTO, IMPORTERETENCION1 = @IMPORTERETENCION1, IMPORTERETENCION2 = @IMPORTERETENCION2, IMPORTERETENCION3 = @IMPORTERETENCION3, KIT = @KIT, COSTOUNITARIO = @COSTOUNITARIO, COSTOCALC = @COSTOCALC, IMPORTECOMISION = @IMPORTECOMISION, IMPORTEISH = @IMPORTEISH, OBS1 = @OBS1, OBS2 = @OBS2, OBS3 = @OBS3, OBS4 = @OBS4, OBS5 = @OBS5, OBS6 = @OBS6, OBS7 = @OBS7, OBS8 = @OBS8, OBS9 = @OBS9, OBS10 = @OBS10, OBS11 = @OBS11, OBS12 = @OBS12, OBS13 = @OBS13, OBS14 = @OBS14, OBS15 = @OBS15, DESCMAXIMO = @DESCMAXIMO, IESPS = @IESPS, IESPSUNT = @IESPSUNT, TOTALIESPS = @TOTALIESPS, AFECTADO = @AFECTADO, IMPORTERETENCION4 = @IMPORTERETENCION4, AREAIMPRESION = @AREAIMPRESION, IMPRESORA = @IMPRESORA, CLAVEENTIDAD = @CLAVEENTIDAD, AMBITOPROCESO = @AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES = @INEIDCONTABILIDADASPIRANTES, INEENTIDAD = @INEENTIDAD, CLAVEPRODSERV = @CLAVEPRODSERV, CLAVEUMEDIDA = @CLAVEUMEDIDA WHERE IDVENTAART = @IDVENTAART AND IDAPLICACION = @IDAPLICACION";
                    }
                    else
                    {
                        qry = "UPDATE TBAVENTAART SET IDVENTA = @IDVENTA, IDPRODUCTO = @IDPRODUCTO, CANTIDAD = @CANTIDAD, PRECIOU = @PRECIOU, OFERTAPORC = @OFERTAPORC, OFERTAIMPORTE = @OFERTAIMPORTE, IMPORTE = @IMPORTE, IVA = @IVA, TIPODEPRECIO = @TIPODEPRECIO, IMPORTENETO = @IMPORTENETO, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, SUBTOTAL = @SUBTOTAL, TOTALIVA = @TOTALIVA, IDLOTE = @IDLOTE, LOTE = @LOTE, FECHACAD = @FECHACAD, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, NOSERIE = @NOSERIE, COSTO = @COSTO, IMPORTERETENCION1 = @IMPORTERETENCION1, IMPORTERETENCION2 = @IMPORTERETENCION2, IMPORTERETENCION3 = @IMPORTERETENCION3, KIT = @KIT, COSTOUNITARIO = @COSTOUNITARIO, COSTOCALC = @COSTOCALC, IMPORTECOMISION = @IMPORTECOMISION, IMPORTEISH = @IMPORTEISH, OBS1 = @OBS1, OBS2 = @OBS2, OBS3 = @OBS3, OBS4 = @OBS4, OBS5 = @OBS5, OBS6 = @OBS6, OBS7 = @OBS7, OBS8 = @OBS8, OBS9 = @OBS9, OBS10 = @OBS10, OBS11 = @OBS11, OBS12 = @OBS12, OBS13 = @OBS13, OBS14 = @OBS14, OBS15 = @OBS15, DESCMAXIMO = @DESCMAXIMO, IESPS = @IESPS, IESPSUNT = @IESPSUNT, TOTALIESPS = @TOTALIESPS, AFECTADO = @AFECTADO, IMPORTERETENCION4 = @IMPORTERETENCION4, AREAIMPRESION = @AREAIMPRESION, IMPRESORA = @IMPRESORA, CLAVEENTIDAD = @CLAVEENTIDAD, AMBITOPROCESO = @AMBITOPROCESO, INEIDCONTABILIDADASPIRANTES = @INEIDCONTABILIDADASPIRANTES, INEENTIDAD = @INEENTIDAD, CLAVEPRODSERV = @CLAVEPRODSERV, CLAVEUMEDIDA = @CLAVEUMEDIDA, IDESTATUSART = @IDESTATUSART WHERE IDVENTAART = @IDVENTAART";
                    }
                    
                    sqlCmd = new SqlCommand(qry, conn);
                    // The key parameter is bound first, then ToSql adds the column values,
                    // including @IDAPLICACION when the flag is set.
                    sqlCmd.Parameters.AddWithValue("@IDVENTAART", item.IDVENTAART);
                    ToSql(item, ref sqlCmd, esRalveTiaHabilitado);
                    conn.Open();
                    // Returns the number of rows updated, normally 1 for the row Get just found.
                    result = sqlCmd.ExecuteNonQuery();
                }
            }
            return result;
        }

        /// <summary>
        /// Obtiene los registros TBAVENTAART agrupados por producto
        /// </summary>
        /// <returns>List de VentaArticulos</returns>
        public static List<VentaArticulo> GetVentaArticuloPorProducto05_02_2021(DateTime fechaInicio, DateTime fechaFin, int idTipoDoc, int idEstatus, int idFPago, string connString)
        {
            // Sums sale lines for sales in a date range that have the given document type, status
            // and payment form, with one row per combination of product, lot, expiry date, unit
            // values and offer. Each group is mapped to an entity by hand. Only lines whose
            // IDESTATUSART is NULL are counted.
            var list = new List<VentaArticulo>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // The connection is opened before the command is built, and the single reader
                // below runs on it.
                conn.Open();
                // The day filter turns FECHADEVENTA into text with style 103 and back, which drops
                // the time of day. For example, a sale at 18:30 on the end day becomes midnight of
                // that day and still passes BETWEEN when fechaFin is midnight of the same day.
                string qry = string.Empty;
                // The query renames columns: the line's SUBTOTAL is returned as PRECIOU, the
                // stored PRECIOU as PRECIONETO, and IMPORTE is the sum of IMPORTENETO. For
                // example, two lines of one product with the same lot, expiry, values and offer
                // and CANTIDAD 2 and 3 give one row with CANTIDAD 5, while a different lot gives a
                // separate row.
                qry = "SELECT TBAVENTAART.IDPRODUCTO,CODIGO,NOMBRE,SUM(CANTIDAD) AS CANTIDAD, TBAVENTAART.SUBTOTAL AS PRECIOU, SUM(TBAVENTAART.IMPORTENETO)AS IMPORTE, SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS,TBAVENTAART.LOTE, TBAVENTAART.FECHACAD,CLAVEENTIDAD,AMBITOPROCESO,INEIDCONTABILIDADASPIRANTES,TBAPRODUCTO.CODIGOSAT AS CLAVEPRODSERV, TBAUMEDIDA.CLAVESAT AS CLAVEUMEDIDA,PRECIOU AS PRECIONETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.OFERTAIMPORTE,TBAVENTAART.PRECIONORMAL FROM TBAVENTAART INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAUMEDIDA ON TBAPRODUCTO.IDUMEDIDA = TBAUMEDIDA.IDUMEDIDA WHERE convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @DESDE AND @HASTA AND TBAVENTAART.IDESTATUSART IS NULL AND IDTIPODOC = @IDTIPODOC AND IDESTATUS = @IDESTATUS AND IDFPAGO = @IDFPAGO GROUP BY TBAVENTAART.IDPRODUCTO,CODIGO,TBAPRODUCTO.NOMBRE,TBAVENTAART.SUBTOTAL,TBAVENTAART.LOTE,TBAVENTAART.FECHACAD,CLAVEENTIDAD,AMBITOPROCESO,INEIDCONTABILIDADASPIRANTES,TBAPRODUCTO.CODIGOSAT,TBAUMEDIDA.CLAVESAT,PRECIOU,TBAVENTAART.OFERTAPORC,TBAVENTAART.OFERTAIMPORTE,TBAVENTAART.PRECIONORMAL";

                SqlCommand cmd = new SqlCommand(qry, conn);
                cmd.Parameters.AddWithValue("@DESDE", fechaInicio);
                cmd.Parameters.AddWithValue("@HASTA", fechaFin);
                cmd.Parameters.AddWithValue("@IDTIPODOC", idTipoDoc);
                cmd.Parameters.AddWithValue("@IDESTATUS", idEstatus);
                cmd.Parameters.AddWithValue("@IDFPAGO", idFPago);

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Rows are mapped here instead of through ToEntity because the grouped
                        // result has no IDVENTAART and lacks most of the columns ToEntity reads.
                        var item = new VentaArticulo();
                        if (dr["IDPRODUCTO"] != DBNull.Value) item.IDPRODUCTO = int.Parse(dr["IDPRODUCTO"].ToString());
                        if (dr["CODIGO"] != DBNull.Value) item.CODIGO = dr["CODIGO"].ToString();
                        if (dr["NOMBRE"] != DBNull.Value) item.NOMBRE = dr["NOMBRE"].ToString();
                        if (dr["CANTIDAD"] != DBNull.Value) item.CANTIDAD = decimal.Parse(dr["CANTIDAD"].ToString());
                        if (dr["PRECIOU"] != DBNull.Value) item.PRECIOU = decimal.Parse(dr["PRECIOU"].ToString());
                        // The grouped IMPORTE, a sum of IMPORTENETO, fills both IMPORTE and
                        // SUBTOTAL. In these entities SUBTOTAL is therefore a group total, not the
                        // line's own SUBTOTAL column, which this query returns as PRECIOU.
                        if (dr["IMPORTE"] != DBNull.Value)
                        {
                            item.IMPORTE = decimal.Parse(dr["IMPORTE"].ToString());
                            item.SUBTOTAL = decimal.Parse(dr["IMPORTE"].ToString());
                        }

                        if (dr["TOTALIVA"] != DBNull.Value) item.TOTALIVA = decimal.Parse(dr["TOTALIVA"].ToString());
                        if (dr["TOTALIESPS"] != DBNull.Value) item.TOTALIESPS = decimal.Parse(dr["TOTALIESPS"].ToString());
                        if (dr["LOTE"] != DBNull.Value) item.LOTE = dr["LOTE"].ToString();
                        // FECHACAD is one of the grouping keys here, so lines of one lot with
                        // different expiry dates stay in separate rows.
                        if (dr["FECHACAD"] != DBNull.Value) item.FECHACAD = DateTime.Parse(dr["FECHACAD"].ToString());
                        if (dr["CLAVEENTIDAD"] != DBNull.Value) item.CLAVEENTIDAD = dr["CLAVEENTIDAD"].ToString();
                        if (dr["AMBITOPROCESO"] != DBNull.Value) item.AMBITOPROCESO = dr["AMBITOPROCESO"].ToString();
                        if (dr["INEIDCONTABILIDADASPIRANTES"] != DBNull.Value) item.INEIDCONTABILIDADASPIRANTES = dr["INEIDCONTABILIDADASPIRANTES"].ToString();
                        // CLAVEPRODSERV and CLAVEUMEDIDA come from TBAPRODUCTO.CODIGOSAT and
                        // TBAUMEDIDA.CLAVESAT through the joins, not from the columns of the same
                        // name on the sale line.
                        if (dr["CLAVEPRODSERV"] != DBNull.Value) item.CLAVEPRODSERV = dr["CLAVEPRODSERV"].ToString();
                        if (dr["CLAVEUMEDIDA"] != DBNull.Value) item.CLAVEUMEDIDA = dr["CLAVEUMEDIDA"].ToString();
                        // PRECIONETO holds the line's stored PRECIOU, while PRECIOU above holds
                        // the line's SUBTOTAL, as aliased in the query.
                        if (dr["PRECIONETO"] != DBNull.Value) item.PRECIONETO = decimal.Parse(dr["PRECIONETO"].ToString());
                        if (dr["OFERTAPORC"] != DBNull.Value) item.OFERTAPORC = decimal.Parse(dr["OFERTAPORC"].ToString());
                        if (dr["OFERTAIMPORTE"] != DBNull.Value) item.OFERTAIMPORTE = decimal.Parse(dr["OFERTAIMPORTE"].ToString());
                        if (dr["PRECIONORMAL"] != DBNull.Value) item.PRECIONORMAL = decimal.Parse(dr["PRECIONORMAL"].ToString());
                        list.Add(item);
                    }
                }

            }
            return list;
        }

        
        /// <summary>
        /// Obtiene los registros TBAVENTAART agrupados por producto y los id de las ventas
        /// </summary>
        /// <returns>List de DataView</returns>
        public static List<DataView> GetVentaArticuloPorProducto(DateTime fechaInicio, DateTime fechaFin, int idTipoDoc, int idEstatus, int idFPago, string connString)
        {
            // Returns two views over one DataSet: index 0 holds the per-product groups and index 1
            // the distinct IDVENTA values of the matching sales. Callers depend on that order.
            // Both queries use the same date, status, document type and payment filters.
            DataView dv1 = new DataView();
            DataView dv2 = new DataView();
            List<DataView> list = new List<DataView>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
                string qry = string.Empty;
                // Unlike GetVentaArticuloPorProducto05_02_2021, this query does not group by
                // FECHACAD and returns GETDATE() in its place. Lots that differ only in expiry
                // therefore merge into one row, and every row carries the time of the query.
                // IMPORTE and SUBTOTAL are both SUM(IMPORTE), and PRECIOU is the stored unit
                // price.
                qry = "SELECT TBAVENTAART.IDPRODUCTO,CODIGO,NOMBRE,SUM(CANTIDAD) AS CANTIDAD, TBAVENTAART.PRECIOU, SUM(TBAVENTAART.IMPORTE)AS IMPORTE,SUM(TBAVENTAART.IMPORTE)AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS,TBAVENTAART.LOTE, GETDATE() AS FECHACAD,CLAVEENTIDAD,AMBITOPROCESO,INEIDCONTABILIDADASPIRANTES,TBAPRODUCTO.CODIGOSAT AS CLAVEPRODSERV, TBAUMEDIDA.CLAVESAT AS CLAVEUMEDIDA,PRECIOU AS PRECIONETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.OFERTAIMPORTE,TBAVENTAART.PRECIONORMAL FROM TBAVENTAART INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAUMEDIDA ON TBAPRODUCTO.IDUMEDIDA = TBAUMEDIDA.IDUMEDIDA WHERE convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @DESDE AND @HASTA AND TBAVENTAART.IDESTATUSART IS NULL AND IDTIPODOC = @IDTIPODOC AND IDESTATUS = @IDESTATUS AND IDFPAGO = @IDFPAGO GROUP BY TBAVENTAART.IDPRODUCTO,CODIGO,TBAPRODUCTO.NOMBRE,TBAVENTAART.PRECIOU,TBAVENTAART.LOTE,CLAVEENTIDAD,AMBITOPROCESO,INEIDCONTABILIDADASPIRANTES,TBAPRODUCTO.CODIGOSAT,TBAUMEDIDA.CLAVESAT,PRECIOU,TBAVENTAART.OFERTAPORC,TBAVENTAART.OFERTAIMPORTE,TBAVENTAART.PRECIONORMAL";

                SqlCommand cmd = new SqlCommand(qry, conn);
                cmd.Parameters.AddWithValue("@DESDE", fechaInicio);
                cmd.Parameters.AddWithValue("@HASTA", fechaFin);
                cmd.Parameters.AddWithValue("@IDTIPODOC", idTipoDoc);
                cmd.Parameters.AddWithValue("@IDESTATUS", idEstatus);
                cmd.Parameters.AddWithValue("@IDFPAGO", idFPago);
                
                // Fill adds a table named ARTICULOSPORPRODUCTO as Tables[0], and dv1 is an
                // unsorted, unfiltered view over it.
                SqlDataAdapter da1 = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                da1.Fill(ds, "ARTICULOSPORPRODUCTO");
                dv1.Table = ds.Tables[0];
                list.Add(dv1);
                
                // After Close the second Fill still works, because SqlDataAdapter.Fill opens a
                // closed connection itself and closes it again when done.
                conn.Close();              
                // Repeats the first WHERE clause without the product and unit joins and returns
                // each IDVENTA once, whatever number of lines it contributed.
                qry = "SELECT DISTINCT(TBAVENTAART.IDVENTA) AS IDVENTA FROM TBAVENTAART INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA WHERE convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @DESDE AND @HASTA AND TBAVENTAART.IDESTATUSART IS NULL AND IDTIPODOC = @IDTIPODOC AND IDESTATUS = @IDESTATUS AND IDFPAGO = @IDFPAGO";
                // A new command is built, so the five filter parameters are bound to it again with
                // the same values.
                cmd = new SqlCommand(qry, conn);
                cmd.Parameters.AddWithValue("@DESDE", fechaInicio);
                cmd.Parameters.AddWithValue("@HASTA", fechaFin);
                cmd.Parameters.AddWithValue("@IDTIPODOC", idTipoDoc);
                cmd.Parameters.AddWithValue("@IDESTATUS", idEstatus);
                cmd.Parameters.AddWithValue("@IDFPAGO", idFPago);

                da1 = new SqlDataAdapter(cmd);
                // Filling into the same DataSet adds IDVENTA as Tables[1], which dv2 wraps. The
                // list therefore always has exactly two views.
                da1.Fill(ds, "IDVENTA");
                dv2.Table = ds.Tables[1];

                
                list.Add(dv2);

                

            }
            return list;
        }
        /// <summary>
        /// Lee la entidad de la base de datos
        /// </summary>
        /// <param name="reader">instancia abierta de SqlDataReader</param>
        /// <returns>entidad de VentaArticulo</returns>
        private static VentaArticulo ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado)
        {
            // Builds a new entity from the reader's current row, skipping columns that are DBNull
            // so the entity keeps its defaults for them. Each value goes through ToString and the
            // target type's Parse. The reader must contain every column named here except NOMBRE
            // and CODIGO, which are optional, and IDAPLICACION, which is read only under the flag.
            VentaArticulo item = new VentaArticulo();
            // IDVENTAART has no DBNull check. Every query that feeds ToEntity selects it, and a
            // NULL would reach int.Parse as an empty string and throw FormatException.
            item.IDVENTAART = int.Parse(reader["IDVENTAART"].ToString());
            if (reader["IDVENTA"] != DBNull.Value) item.IDVENTA = int.Parse(reader["IDVENTA"].ToString());
            if (reader["IDPRODUCTO"] != DBNull.Value) item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (reader["CANTIDAD"] != DBNull.Value) item.CANTIDAD = decimal.Parse(reader["CANTIDAD"].ToString());
            if (reader["PRECIOU"] != DBNull.Value) item.PRECIOU = decimal.Parse(reader["PRECIOU"].ToString());
            if (reader["OFERTAPORC"] != DBNull.Value) item.OFERTAPORC = decimal.Parse(reader["OFERTAPORC"].ToString());
            if (reader["OFERTAIMPORTE"] != DBNull.Value) item.OFERTAIMPORTE = decimal.Parse(reader["OFERTAIMPORTE"].ToString());
            if (reader["IMPORTE"] != DBNull.Value) item.IMPORTE = decimal.Parse(reader["IMPORTE"].ToString());
            if (reader["IVA"] != DBNull.Value) item.IVA = decimal.Parse(reader["IVA"].ToString());
            // TIPODEPRECIO is parsed into a byte, so a stored value above 255 throws
            // OverflowException instead of being stored.
            if (reader["TIPODEPRECIO"] != DBNull.Value) item.TIPODEPRECIO = byte.Parse(reader["TIPODEPRECIO"].ToString());
            if (reader["IMPORTENETO"] != DBNull.Value) item.IMPORTENETO = decimal.Parse(reader["IMPORTENETO"].ToString());
            if (reader["SUBTOTALU"] != DBNull.Value) item.SUBTOTALU = decimal.Parse(reader["SUBTOTALU"].ToString());
            if (reader["IVAU"] != DBNull.Value) item.IVAU = decimal.Parse(reader["IVAU"].ToString());
            if (reader["SUBTOTAL"] != DBNull.Value) item.SUBTOTAL = decimal.Parse(reader["SUBTOTAL"].ToString());
            if (reader["TOTALIVA"] != DBNull.Value) item.TOTALIVA = decimal.Parse(reader["TOTALIVA"].ToString());
            if (reader["IDLOTE"] != DBNull.Value) item.IDLOTE = int.Parse(reader["IDLOTE"].ToString());
            if (reader["LOTE"] != DBNull.Value) item.LOTE = reader["LOTE"].ToString();
            if (reader["FECHACAD"] != DBNull.Value) item.FECHACAD = DateTime.Parse(reader["FECHACAD"].ToString());
            // ANTIBIOTICO, and further down KIT and AFECTADO, are parsed as short and DESCMAXIMO
            // as float. The other amounts are decimal.
            if (reader["ANTIBIOTICO"] != DBNull.Value) item.ANTIBIOTICO = short.Parse(reader["ANTIBIOTICO"].ToString());
            if (reader["UMEDIDA"] != DBNull.Value) item.UMEDIDA = reader["UMEDIDA"].ToString();
            if (reader["NOSERIE"] != DBNull.Value) item.NOSERIE = reader["NOSERIE"].ToString();
            if (reader["COSTO"] != DBNull.Value) item.COSTO = decimal.Parse(reader["COSTO"].ToString());
            if (reader["IMPORTERETENCION1"] != DBNull.Value) item.IMPORTERETENCION1 = decimal.Parse(reader["IMPORTERETENCION1"].ToString());
            if (reader["IMPORTERETENCION2"] != DBNull.Value) item.IMPORTERETENCION2 = decimal.Parse(reader["IMPORTERETENCION2"].ToString());
            if (reader["IMPORTERETENCION3"] != DBNull.Value) item.IMPORTERETENCION3 = decimal.Parse(reader["IMPORTERETENCION3"].ToString());
            if (reader["KIT"] != DBNull.Value) item.KIT = short.Parse(reader["KIT"].ToString());
            if (reader["COSTOUNITARIO"] != DBNull.Value) item.COSTOUNITARIO = decimal.Parse(reader["COSTOUNITARIO"].ToString());
            if (reader["COSTOCALC"] != DBNull.Value) item.COSTOCALC = decimal.Parse(reader["COSTOCALC"].ToString());
            if (reader["IMPORTECOMISION"] != DBNull.Value) item.IMPORTECOMISION = decimal.Parse(reader["IMPORTECOMISION"].ToString());
            if (reader["IMPORTEISH"] != DBNull.Value) item.IMPORTEISH = decimal.Parse(reader["IMPORTEISH"].ToString());
            // The fifteen OBS text columns are copied as they are. Because ToSql writes an empty
            // string as NULL, an empty OBS value comes back unset after a save and a read.
            if (reader["OBS1"] != DBNull.Value) item.OBS1 = reader["OBS1"].ToString();
            if (reader["OBS2"] != DBNull.Value) item.OBS2 = reader["OBS2"].ToString();
            if (reader["OBS3"] != DBNull.Value) item.OBS3 = reader["OBS3"].ToString();
            if (reader["OBS4"] != DBNull.Value) item.OBS4 = reader["OBS4"].ToString();
            if (reader["OBS5"] != DBNull.Value) item.OBS5 = reader["OBS5"].ToString();
            if (reader["OBS6"] != DBNull.Value) item.OBS6 = reader["OBS6"].ToString();
            if (reader["OBS7"] != DBNull.Value) item.OBS7 = reader["OBS7"].ToString();
            if (reader["OBS8"] != DBNull.Value) item.OBS8 = reader["OBS8"].ToString();
            if (reader["OBS9"] != DBNull.Value) item.OBS9 = reader["OBS9"].ToString();
            if (reader["OBS10"] != DBNull.Value) item.OBS10 = reader["OBS10"].ToString();
            if (reader["OBS11"] != DBNull.Value) item.OBS11 = reader["OBS11"].ToString();
            if (reader["OBS12"] != DBNull.Value) item.OBS12 = reader["OBS12"].ToString();
            if (reader["OBS13"] != DBNull.Value) item.OBS13 = reader["OBS13"].ToString();
            if (reader["OBS14"] != DBNull.Value) item.OBS14 = reader["OBS14"].ToString();
            if (reader["OBS15"] != DBNull.Value) item.OBS15 = reader["OBS15"].ToString();
            if (reader["DESCMAXIMO"] != DBNull.Value) item.DESCMAXIMO = float.Parse(reader["DESCMAXIMO"].ToString());
            if (reader["IESPS"] != DBNull.Value) item.IESPS = decimal.Parse(reader["IESPS"].ToString());
            if (reader["IESPSUNT"] != DBNull.Value) item.IESPSUNT = decimal.Parse(reader["IESPSUNT"].ToString());
            if (reader["TOTALIESPS"] != DBNull.Value) item.TOTALIESPS = decimal.Parse(reader["TOTALIESPS"].ToString());
            if (reader["AFECTADO"] != DBNull.Value) item.AFECTADO = short.Parse(reader["AFECTADO"].ToString());
            if (reader["IMPORTERETENCION4"] != DBNull.Value) item.IMPORTERETENCION4 = decimal.Parse(reader["IMPORTERETENCION4"].ToString());
            if (reader["AREAIMPRESION"] != DBNull.Value) item.AREAIMPRESION = reader["AREAIMPRESION"].ToString();
            if (reader["IMPRESORA"] != DBNull.Value) item.IMPRESORA = reader["IMPRESORA"].ToString();
            if (reader["CLAVEENTIDAD"] != DBNull.Value) item.CLAVEENTIDAD = reader["CLAVEENTIDAD"].ToString();
            if (reader["AMBITOPROCESO"] != DBNull.Value) item.AMBITOPROCESO = reader["AMBITOPROCESO"].ToString();
            if (reader["INEIDCONTABILIDADASPIRANTES"] != DBNull.Value) item.INEIDCONTABILIDADASPIRANTES = reader["INEIDCONTABILIDADASPIRANTES"].ToString();
            if (reader["INEENTIDAD"] != DBNull.Value) item.INEENTIDAD = reader["INEENTIDAD"].ToString();
            if (reader["CLAVEPRODSERV"] != DBNull.Value) item.CLAVEPRODSERV = reader["CLAVEPRODSERV"].ToString();
            if (reader["CLAVEUMEDIDA"] != DBNull.Value) item.CLAVEUMEDIDA = reader["CLAVEUMEDIDA"].ToString();
            if (reader["IDESTATUSART"] != DBNull.Value) item.IDESTATUSART = int.Parse(reader["IDESTATUSART"].ToString());

            // NOMBRE and CODIGO exist only in results that join TBAPRODUCTO, such as
            // GetAllByVentaId. Helpers.HasColumn is checked first so the other queries do not fail
            // on a missing column.
            if(Helpers.HasColumn(reader, "NOMBRE"))
            {
                if(reader["NOMBRE"] != DBNull.Value) item.NOMBRE = reader["NOMBRE"].ToString();
            }
            if (Helpers.HasColumn(reader, "CODIGO"))
            {
                if (reader["CODIGO"] != DBNull.Value) item.CODIGO = reader["CODIGO"].ToString();
            }

            // The plain forms of most queries do not select IDAPLICACION, so reading it without
            // the flag would fail there. The flag must be the one used to build the query behind
            // this reader.
            if (esRalveTiaHabilitado)
            {
                // The stored value is turned into text and parsed back as a Guid.
                if (reader["IDAPLICACION"] != DBNull.Value) item.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());
            }
            return item;
        }


        /// <summary>
        /// Asigna valores a los parámetros de la sentencia para insertar o actualizar
        /// </summary>
        /// <param name="item">entidad a tomar los valores par guardar</param>
        /// <param name="qry">Sentencia SqlCommand</param>
        private static void ToSql(VentaArticulo item, ref SqlCommand qry,bool esRalveTiaHabilitado = false)
        {
            // Binds one parameter per column named in the INSERT and UPDATE texts. Nullable values
            // bind DBNull when they have no value, and strings bind DBNull when null or empty. For
            // example, LOTE = "" is written as NULL, and ToEntity then leaves LOTE unset.
            // @IDVENTAART is not bound here; the UPDATE paths add it themselves.
            if (item.IDVENTA.HasValue) qry.Parameters.AddWithValue("@IDVENTA", item.IDVENTA); else qry.Parameters.AddWithValue("@IDVENTA", DBNull.Value);
            if (item.IDPRODUCTO.HasValue) qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO); else qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);
            if (item.CANTIDAD.HasValue) qry.Parameters.AddWithValue("@CANTIDAD", item.CANTIDAD); else qry.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);
            if (item.PRECIOU.HasValue) qry.Parameters.AddWithValue("@PRECIOU", item.PRECIOU); else qry.Parameters.AddWithValue("@PRECIOU", DBNull.Value);
            if (item.OFERTAPORC.HasValue) qry.Parameters.AddWithValue("@OFERTAPORC", item.OFERTAPORC); else qry.Parameters.AddWithValue("@OFERTAPORC", DBNull.Value);
            if (item.OFERTAIMPORTE.HasValue) qry.Parameters.AddWithValue("@OFERTAIMPORTE", item.OFERTAIMPORTE); else qry.Parameters.AddWithValue("@OFERTAIMPORTE", DBNull.Value);
            if (item.IMPORTE.HasValue) qry.Parameters.AddWithValue("@IMPORTE", item.IMPORTE); else qry.Parameters.AddWithValue("@IMPORTE", DBNull.Value);
            if (item.IVA.HasValue) qry.Parameters.AddWithValue("@IVA", item.IVA); else qry.Parameters.AddWithValue("@IVA", DBNull.Value);
            if (item.TIPODEPRECIO.HasValue) qry.Parameters.AddWithValue("@TIPODEPRECIO", item.TIPODEPRECIO); else qry.Parameters.AddWithValue("@TIPODEPRECIO", DBNull.Value);
            if (item.IMPORTENETO.HasValue) qry.Parameters.AddWithValue("@IMPORTENETO", item.IMPORTENETO); else qry.Parameters.AddWithValue("@IMPORTENETO", DBNull.Value);
            if (item.SUBTOTALU.HasValue) qry.Parameters.AddWithValue("@SUBTOTALU", item.SUBTOTALU); else qry.Parameters.AddWithValue("@SUBTOTALU", DBNull.Value);
            if (item.IVAU.HasValue) qry.Parameters.AddWithValue("@IVAU", item.IVAU); else qry.Parameters.AddWithValue("@IVAU", DBNull.Value);
            if (item.SUBTOTAL.HasValue) qry.Parameters.AddWithValue("@SUBTOTAL", item.SUBTOTAL); else qry.Parameters.AddWithValue("@SUBTOTAL", DBNull.Value);
            if (item.TOTALIVA.HasValue) qry.Parameters.AddWithValue("@TOTALIVA", item.TOTALIVA); else qry.Parameters.AddWithValue("@TOTALIVA", DBNull.Value);
            if (item.IDLOTE.HasValue) qry.Parameters.AddWithValue("@IDLOTE", item.IDLOTE); else qry.Parameters.AddWithValue("@IDLOTE", DBNull.Value);
            // From here on, string columns are tested with IsNullOrEmpty rather than HasValue, so
            // both null and "" are stored as NULL.
            if (!string.IsNullOrEmpty(item.LOTE)) qry.Parameters.AddWithValue("@LOTE", item.LOTE); else qry.Parameters.AddWithValue("@LOTE", DBNull.Value);
            if (item.FECHACAD.HasValue) qry.Parameters.AddWithValue("@FECHACAD", item.FECHACAD); else qry.Parameters.AddWithValue("@FECHACAD", DBNull.Value);
            if (item.ANTIBIOTICO.HasValue) qry.Parameters.AddWithValue("@ANTIBIOTICO", item.ANTIBIOTICO); else qry.Parameters.AddWithValue("@ANTIBIOTICO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.UMEDIDA)) qry.Parameters.AddWithValue("@UMEDIDA", item.UMEDIDA); else qry.Parameters.AddWithValue("@UMEDIDA", DBNull.Value);
            if (!string.IsNullOrEmpty(item.NOSERIE)) qry.Parameters.AddWithValue("@NOSERIE", item.NOSERIE); else qry.Parameters.AddWithValue("@NOSERIE", DBNull.Value);
            if (item.COSTO.HasValue) qry.Parameters.AddWithValue("@COSTO", item.COSTO); else qry.Parameters.AddWithValue("@COSTO", DBNull.Value);
            if (item.IMPORTERETENCION1.HasValue) qry.Parameters.AddWithValue("@IMPORTERETENCION1", item.IMPORTERETENCION1); else qry.Parameters.AddWithValue("@IMPORTERETENCION1", DBNull.Value);
            if (item.IMPORTERETENCION2.HasValue) qry.Parameters.AddWithValue("@IMPORTERETENCION2", item.IMPORTERETENCION2); else qry.Parameters.AddWithValue("@IMPORTERETENCION2", DBNull.Value);
            if (item.IMPORTERETENCION3.HasValue) qry.Parameters.AddWithValue("@IMPORTERETENCION3", item.IMPORTERETENCION3); else qry.Parameters.AddWithValue("@IMPORTERETENCION3", DBNull.Value);
            if (item.KIT.HasValue) qry.Parameters.AddWithValue("@KIT", item.KIT); else qry.Parameters.AddWithValue("@KIT", DBNull.Value);
            if (item.COSTOUNITARIO.HasValue) qry.Parameters.AddWithValue("@COSTOUNITARIO", item.COSTOUNITARIO); else qry.Parameters.AddWithValue("@COSTOUNITARIO", DBNull.Value);
            if (item.COSTOCALC.HasValue) qry.Parameters.AddWithValue("@COSTOCALC", item.COSTOCALC); else qry.Parameters.AddWithValue("@COSTOCALC", DBNull.Value);
            if (item.IMPORTECOMISION.HasValue) qry.Parameters.AddWithValue("@IMPORTECOMISION", item.IMPORTECOMISION); else qry.Parameters.AddWithValue("@IMPORTECOMISION", DBNull.Value);
            if (item.IMPORTEISH.HasValue) qry.Parameters.AddWithValue("@IMPORTEISH", item.IMPORTEISH); else qry.Parameters.AddWithValue("@IMPORTEISH", DBNull.Value);
            if (!string.IsNullOrEmpty(item.OBS1)) qry.Parameters.AddWithValue("@OBS1", item.OBS1); else qry.Parameters.AddWithValue("@OBS1", DBNull.Value);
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
            // DESCMAXIMO is bound from the entity's float value, unlike the decimal amounts around
            // it.
            if (item.DESCMAXIMO.HasValue) qry.Parameters.AddWithValue("@DESCMAXIMO", item.DESCMAXIMO); else qry.Parameters.AddWithValue("@DESCMAXIMO", DBNull.Value);
            if (item.IESPS.HasValue) qry.Parameters.AddWithValue("@IESPS", item.IESPS); else qry.Parameters.AddWithValue("@IESPS", DBNull.Value);
            if (item.IESPSUNT.HasValue) qry.Parameters.AddWithValue("@IESPSUNT", item.IESPSUNT); else qry.Parameters.AddWithValue("@IESPSUNT", DBNull.Value);
            if (item.TOTALIESPS.HasValue) qry.Parameters.AddWithValue("@TOTALIESPS", item.TOTALIESPS); else qry.Parameters.AddWithValue("@TOTALIESPS", DBNull.Value);
            if (item.AFECTADO.HasValue) qry.Parameters.AddWithValue("@AFECTADO", item.AFECTADO); else qry.Parameters.AddWithValue("@AFECTADO", DBNull.Value);
            if (item.IMPORTERETENCION4.HasValue) qry.Parameters.AddWithValue("@IMPORTERETENCION4", item.IMPORTERETENCION4); else qry.Parameters.AddWithValue("@IMPORTERETENCION4", DBNull.Value);
            if (!string.IsNullOrEmpty(item.AREAIMPRESION)) qry.Parameters.AddWithValue("@AREAIMPRESION", item.AREAIMPRESION); else qry.Parameters.AddWithValue("@AREAIMPRESION", DBNull.Value);
            if (!string.IsNullOrEmpty(item.IMPRESORA)) qry.Parameters.AddWithValue("@IMPRESORA", item.IMPRESORA); else qry.Parameters.AddWithValue("@IMPRESORA", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CLAVEENTIDAD)) qry.Parameters.AddWithValue("@CLAVEENTIDAD", item.CLAVEENTIDAD); else qry.Parameters.AddWithValue("@CLAVEENTIDAD", DBNull.Value);
            if (!string.IsNullOrEmpty(item.AMBITOPROCESO)) qry.Parameters.AddWithValue("@AMBITOPROCESO", item.AMBITOPROCESO); else qry.Parameters.AddWithValue("@AMBITOPROCESO", DBNull.Value);
            if (!string.IsNullOrEmpty(item.INEIDCONTABILIDADASPIRANTES)) qry.Parameters.AddWithValue("@INEIDCONTABILIDADASPIRANTES", item.INEIDCONTABILIDADASPIRANTES); else qry.Parameters.AddWithValue("@INEIDCONTABILIDADASPIRANTES", DBNull.Value);
            if (!string.IsNullOrEmpty(item.INEENTIDAD)) qry.Parameters.AddWithValue("@INEENTIDAD", item.INEENTIDAD); else qry.Parameters.AddWithValue("@INEENTIDAD", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CLAVEPRODSERV)) qry.Parameters.AddWithValue("@CLAVEPRODSERV", item.CLAVEPRODSERV); else qry.Parameters.AddWithValue("@CLAVEPRODSERV", DBNull.Value);
            if (!string.IsNullOrEmpty(item.CLAVEUMEDIDA)) qry.Parameters.AddWithValue("@CLAVEUMEDIDA", item.CLAVEUMEDIDA); else qry.Parameters.AddWithValue("@CLAVEUMEDIDA", DBNull.Value);
            if (item.IDESTATUSART.HasValue) qry.Parameters.AddWithValue("@IDESTATUSART", item.IDESTATUSART); else qry.Parameters.AddWithValue("@IDESTATUSART", DBNull.Value);
            // @IDAPLICACION is bound only under the flag, because only the flag forms of the
            // INSERT and UPDATE refer to it. The default false matches the plain forms, and a
            // missing IDAPLICACION is written as NULL.
            if (esRalveTiaHabilitado)
            {
                if (item.IDAPLICACION.HasValue) qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION); else qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            }
        }
    }
}
