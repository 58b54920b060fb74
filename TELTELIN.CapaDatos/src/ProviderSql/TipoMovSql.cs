/*
 * Loads movement types from TBATIPOMOV for two lists: GetAllInUsuario returns the rows flagged
 * USUARIO = 1, and GetAllInReportes returns those flagged REPORTES = 1. Both select the same five
 * columns, map each row through ToEntity, and rethrow any error.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class TipoMovSql
    {
        public static List<TipoMov> GetAllInUsuario(string connString)
        {
            List<TipoMov> listItems = new List<TipoMov>();
            string query = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();
                    query = @"SELECT IDTIPOMOV,DESCRIPCION,CODIGOTIPOMOV,USUARIO,KARDEX FROM TBATIPOMOV WHERE USUARIO = 1";
                    SqlCommand sqlCmd = new SqlCommand(query, sqlConnection);
                    SqlDataReader sqlReader = sqlCmd.ExecuteReader();
                    while (sqlReader.Read())
                    {
                        listItems.Add(ToEntity(sqlReader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return listItems;
        }

        public static List<TipoMov> GetAllInReportes(string connString)
        {
            List<TipoMov> listItems = new List<TipoMov>();
            string query = string.Empty;
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(connString))
                {
                    sqlConnection.Open();
                    // REPORTES is used only in the filter and is not selected, so the entities
                    // carry no value for it.
                    query = @"SELECT IDTIPOMOV,DESCRIPCION,CODIGOTIPOMOV,USUARIO,KARDEX FROM TBATIPOMOV WHERE REPORTES = 1";
                    SqlCommand sqlCmd = new SqlCommand(query, sqlConnection);
                    SqlDataReader sqlReader = sqlCmd.ExecuteReader();
                    while (sqlReader.Read())
                    {
                        listItems.Add(ToEntity(sqlReader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return listItems;
        }

        /// <summary>
        /// Every column is checked against DBNull before it is read. Unlike the other mappers in
        /// these providers, an empty DESCRIPCION stays "" instead of being left unset.
        /// </summary>
        private static TipoMov ToEntity(SqlDataReader reader)
        {
            var item = new TipoMov();
            if (reader["IDTIPOMOV"] != DBNull.Value)
                item.IDTIPOMOV = int.Parse(reader["IDTIPOMOV"].ToString());
            if (reader["DESCRIPCION"] != DBNull.Value)
                item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            if (reader["CODIGOTIPOMOV"] != DBNull.Value)
                item.CODIGOTIPOMOV = int.Parse(reader["CODIGOTIPOMOV"].ToString());
            // USUARIO and KARDEX are parsed from "True" or "False", the string form of a bit
            // value; CODIGOTIPOMOV is parsed as an int the same way.
            if (reader["USUARIO"] != DBNull.Value)
                item.USUARIO = bool.Parse(reader["USUARIO"].ToString());
            if (reader["KARDEX"] != DBNull.Value)
                item.KARDEX = bool.Parse(reader["KARDEX"].ToString());
            return item;
        }
    }
}
