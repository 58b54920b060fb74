/*
 * Lists the ModuloCliente rows of one client and joins each row with its client name and module
 * description. GetAllByClienteId runs a single parameterised query and ToEntity maps each row,
 * copying the client's NOMBRE into RAZONSOCIAL. Because the joins are inner joins, a link row
 * whose client or module row is missing is not returned.
 */
namespace TELTELIN.CapaDatos.ProviderSql
{
	using System;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using TELTELIN.CapaDatos.Entities;

	/// <summary>
	///   This class is sql provider for ModuloCliente table
	/// </summary>
    public class ModuloClienteSql
    {
        /// <summary>
        ///   This method will return a list of ModuloCliente
        /// </summary>
        /// <returns>List<ModuloCliente></returns>
        public static List<ModuloCliente> GetAllByClienteId(int clienteId, string connString)
        {
            // The list is created outside the try block, so on any error the caller gets the rows
            // read before the failure, or an empty list.
            List<ModuloCliente> items = new List<ModuloCliente>();

            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string queryString = string.Empty;

                    // The qualified columns TBAMODULOCLIENTE.IDCLIENTE and IDMODULO come back
                    // under their plain names, which is what ToEntity reads.
                    queryString = @"SELECT IDMODULOCLIENTE, TBAMODULOCLIENTE.IDCLIENTE, TBAMODULOCLIENTE.IDMODULO, DISPONIBLE, TBAMODULO.DESCRIPCION, TBACLIENTE.NOMBRE 
                                    FROM TBAMODULOCLIENTE 
                                    INNER JOIN TBACLIENTE ON TBACLIENTE.IDCLIENTE = TBAMODULOCLIENTE.IDCLIENTE
                                    INNER JOIN TBAMODULO ON TBAMODULO.IDMODULO = TBAMODULOCLIENTE.IDMODULO 
                                    WHERE TBAMODULOCLIENTE.IDCLIENTE = @IDCLIENTE";

                    SqlCommand qry = new SqlCommand(queryString, connection);
                    qry.Parameters.AddWithValue("@IDCLIENTE", clienteId);

                    connection.Open();

                    SqlDataReader dr = qry.ExecuteReader();

                    while (dr.Read())
                    {
                        items.Add(ToEntity(dr));
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            return items;
        }

        /// <summary>
        /// To Entity
        /// </summary>
        public static ModuloCliente ToEntity(SqlDataReader reader)
        {
            ModuloCliente item = new ModuloCliente();
            if (reader["IDMODULOCLIENTE"] != DBNull.Value)
                item.IDMODULOCLIENTE = int.Parse(reader["IDMODULOCLIENTE"].ToString());
            if (reader["IDCLIENTE"] != DBNull.Value)
                item.IDCLIENTE = int.Parse(reader["IDCLIENTE"].ToString());
            if (reader["IDMODULO"] != DBNull.Value)
                item.IDMODULO = int.Parse(reader["IDMODULO"].ToString());
            // bool.Parse needs "True" or "False", which is how a bit value prints; other text
            // throws, and GetAllByClienteId catches that.
            if (reader["DISPONIBLE"] != DBNull.Value)
                item.DISPONIBLE = bool.Parse(reader["DISPONIBLE"].ToString());
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString()))
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            // The client's NOMBRE column fills RAZONSOCIAL. A NULL name gives "" and leaves the
            // property unset.
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString()))
                item.RAZONSOCIAL = reader["NOMBRE"].ToString();

            return item;
        }
    }

}
