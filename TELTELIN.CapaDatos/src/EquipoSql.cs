/*
 * Loads one equipment configuration row from the TBAEQUIPO table in SQL Server and maps it into an
 * Equipo entity. Rows are found either by the numeric key or by the pair of name and series. Each
 * lookup opens its own connection from the string given at construction and runs a parameterized
 * query over the same column list. The reader is then handed to ToEntity for each row returned.
 * Errors are written to the console, and the caller gets null, the same as when no row matches.
 */
using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos
{
    public class EquipoSql
    {
        /// <summary>
        /// Held for the instance's lifetime; every query builds a new SqlConnection from it, so no
        /// connection stays open between calls.
        /// </summary>
        private string connString { get; set; }

        public EquipoSql(string connectionString)
        {
            this.connString = connectionString;
        }

        /// <summary>
        /// Returns the row whose IDEQUIPO equals id, or null when nothing matches or any exception
        /// is caught.
        /// </summary>
        public Equipo Get(int id)
        {
            // Stays null unless the reader yields a row that maps without error.
            Equipo register = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The select list must name every column that ToEntity reads by name; a column
                    // missing here makes the reader throw, which ends in a null result.
                    string strQ = @"SELECT IDEQUIPO, IMPRESORA, IMPRIMIRTICKET, PAPEL58MM, PUERTOSERIAL, BPS
                            , DATABITS, PARITYBIT, STOPBITS, ENVIARBASCULA, NOMBREEQUIPO, SERIE, IMPRESORAETIQUETAS 
                            , EMPRESAETIQUETAS, CODENCABEZADOETI, CODPRODUCTOETI, CODCBETI, CODPRECIOETI, OTRAMINIPRINTER
                            , FACTREMOTA, RUTACERTIFICADO, RUTALLAVE, RUTACFDI, IMAGENLOGOFAC, NOCOPIASTICKET
                            , ENVIARBASCULACONFIG, RALVETIA, TIPOCLOUD, INTERVALOEXP, IDPOSTE, ANCHOTICKET
                            , ORIENTACIONCAJA, CORTARTICKET, PINPADACTIVO, COMERCIOMAC, COMERCIOTERMINAL
                            , PATHPINPAD, PINPADCARGALLAVES, PINPADCONEXION, PINPADCONTACTLESS, PINPADPUERTO
                            , PINPADTELECARGA, PINPADTIMEOUT, TECLADOLIBERADO, PINPADOPERADOR 
                            FROM TBAEQUIPO
                                WHERE IDEQUIPO = @IDEQUIPO";

                    SqlCommand cmd = new SqlCommand(strQ, conn);

                    // The id is bound as a parameter instead of being concatenated into the query
                    // text.
                    cmd.Parameters.AddWithValue("@IDEQUIPO", id);

                    // The using block closes this connection on exit, including when an exception
                    // is thrown inside it.
                    conn.Open();

                    // The rows are consumed below while the connection is still open inside the
                    // using scope.
                    SqlDataReader reader = cmd.ExecuteReader();


                    //Mapear output a entidad
                    while (reader.Read())
                    {
                        // If several rows came back, each one overwrites register, so the last row
                        // read is the one returned.
                        register = ToEntity(reader);
                    } // /read 
                }
            } // / try
            catch (Exception e)
            {
                // Writes the message with no newline; register keeps whatever it held before the
                // failure, which is null if no row had been mapped yet.
                Console.Write(e.Message);

            } // / Catch

            return register;
        }

        /// <summary>
        /// Same flow as Get, but a row must match both NOMBREEQUIPO and SERIE; if several rows
        /// share that pair, the last one read is returned.
        /// </summary>
        public Equipo GetByName(string name, string serie)
        {
            Equipo register = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strQ = @"SELECT IDEQUIPO, IMPRESORA, IMPRIMIRTICKET, PAPEL58MM, PUERTOSERIAL, BPS
                            , DATABITS, PARITYBIT, STOPBITS, ENVIARBASCULA, NOMBREEQUIPO, SERIE, IMPRESORAETIQUETAS 
                            , EMPRESAETIQUETAS, CODENCABEZADOETI, CODPRODUCTOETI, CODCBETI, CODPRECIOETI, OTRAMINIPRINTER
                            , FACTREMOTA, RUTACERTIFICADO, RUTALLAVE, RUTACFDI, IMAGENLOGOFAC, NOCOPIASTICKET
                            , ENVIARBASCULACONFIG, RALVETIA, TIPOCLOUD, INTERVALOEXP, IDPOSTE, ANCHOTICKET
                            , ORIENTACIONCAJA, CORTARTICKET, PINPADACTIVO, COMERCIOMAC, COMERCIOTERMINAL
                            , PATHPINPAD, PINPADCARGALLAVES, PINPADCONEXION, PINPADCONTACTLESS, PINPADPUERTO
                            , PINPADTELECARGA, PINPADTIMEOUT, TECLADOLIBERADO, PINPADOPERADOR 
                            FROM TBAEQUIPO 
                                WHERE NOMBREEQUIPO = @NOMBREEQUIPO AND SERIE = @SERIE";

                    SqlCommand cmd = new SqlCommand(strQ, conn);

                    cmd.Parameters.AddWithValue("@NOMBREEQUIPO", name);
                    cmd.Parameters.AddWithValue("@SERIE", serie);

                    conn.Open();

                    SqlDataReader reader = cmd.ExecuteReader();


                    //Mapear output a entidad
                    while (reader.Read())
                    {
                        // Same last-row-wins rule as in Get.
                        register = ToEntity(reader);
                    } // /read 
                }
            } // / try
            catch (Exception e)
            {
                Console.Write(e.Message);

            } // / Catch

            return register;
        }
        
        /// <summary>
        /// Builds an Equipo from the reader's current row, so the caller must already have called
        /// Read() and got true. Every value goes through ToString() and is then parsed, so the
        /// column's text form must suit the target type. Columns holding DBNull are skipped and
        /// keep the entity's default value.
        /// </summary>
        public Equipo ToEntity(SqlDataReader reader)
        {
            Equipo data = new Equipo();

            // This is the only column read without a DBNull check; DBNull.ToString() gives an
            // empty string, and int.Parse("") throws FormatException.
            data.IDEQUIPO = int.Parse(reader["IDEQUIPO"].ToString());
            if (reader["IMPRESORA"] != DBNull.Value) data.IMPRESORA = reader["IMPRESORA"].ToString();
            // short.Parse throws OverflowException outside -32768..32767; for example, a stored
            // 40000 would fail here and in every other short field.
            if (reader["IMPRIMIRTICKET"] != DBNull.Value) data.IMPRIMIRTICKET = short.Parse(reader["IMPRIMIRTICKET"].ToString());
            if (reader["PAPEL58MM"] != DBNull.Value) data.PAPEL58MM = short.Parse(reader["PAPEL58MM"].ToString());
            if (reader["PUERTOSERIAL"] != DBNull.Value) data.PUERTOSERIAL = reader["PUERTOSERIAL"].ToString();
            // The serial settings BPS, DATABITS, PARITYBIT and STOPBITS are stored as plain
            // integers; nothing here checks their ranges.
            if (reader["BPS"] != DBNull.Value) data.BPS = int.Parse(reader["BPS"].ToString());
            if (reader["DATABITS"] != DBNull.Value) data.DATABITS = int.Parse(reader["DATABITS"].ToString());
            if (reader["PARITYBIT"] != DBNull.Value) data.PARITYBIT = int.Parse(reader["PARITYBIT"].ToString());
            if (reader["STOPBITS"] != DBNull.Value) data.STOPBITS = int.Parse(reader["STOPBITS"].ToString());
            if (reader["ENVIARBASCULA"] != DBNull.Value) data.ENVIARBASCULA = reader["ENVIARBASCULA"].ToString();
            if (reader["NOMBREEQUIPO"] != DBNull.Value) data.NOMBREEQUIPO = reader["NOMBREEQUIPO"].ToString();
            if (reader["SERIE"] != DBNull.Value) data.SERIE = reader["SERIE"].ToString();
            if (reader["IMPRESORAETIQUETAS"] != DBNull.Value) data.IMPRESORAETIQUETAS = reader["IMPRESORAETIQUETAS"].ToString();
            if (reader["EMPRESAETIQUETAS"] != DBNull.Value) data.EMPRESAETIQUETAS = reader["EMPRESAETIQUETAS"].ToString();
            if (reader["CODENCABEZADOETI"] != DBNull.Value) data.CODENCABEZADOETI = reader["CODENCABEZADOETI"].ToString();
            if (reader["CODPRODUCTOETI"] != DBNull.Value) data.CODPRODUCTOETI = reader["CODPRODUCTOETI"].ToString();
            if (reader["CODCBETI"] != DBNull.Value) data.CODCBETI = reader["CODCBETI"].ToString();
            if (reader["CODPRECIOETI"] != DBNull.Value) data.CODPRECIOETI = reader["CODPRECIOETI"].ToString();
            if (reader["OTRAMINIPRINTER"] != DBNull.Value) data.OTRAMINIPRINTER = short.Parse(reader["OTRAMINIPRINTER"].ToString());
            if (reader["FACTREMOTA"] != DBNull.Value) data.FACTREMOTA = short.Parse(reader["FACTREMOTA"].ToString());
            if (reader["RUTACERTIFICADO"] != DBNull.Value) data.RUTACERTIFICADO = reader["RUTACERTIFICADO"].ToString();
            if (reader["RUTALLAVE"] != DBNull.Value) data.RUTALLAVE = reader["RUTALLAVE"].ToString();
            if (reader["RUTACFDI"] != DBNull.Value) data.RUTACFDI = reader["RUTACFDI"].ToString();
            if (reader["IMAGENLOGOFAC"] != DBNull.Value) data.IMAGENLOGOFAC = reader["IMAGENLOGOFAC"].ToString();
            if (reader["NOCOPIASTICKET"] != DBNull.Value) data.NOCOPIASTICKET = short.Parse(reader["NOCOPIASTICKET"].ToString());
            if (reader["ENVIARBASCULACONFIG"] != DBNull.Value) data.ENVIARBASCULACONFIG = short.Parse(reader["ENVIARBASCULACONFIG"].ToString());
            if (reader["RALVETIA"] != DBNull.Value) data.RALVETIA = short.Parse(reader["RALVETIA"].ToString());
            if (reader["TIPOCLOUD"] != DBNull.Value) data.TIPOCLOUD = short.Parse(reader["TIPOCLOUD"].ToString());
            if (reader["INTERVALOEXP"] != DBNull.Value) data.INTERVALOEXP = int.Parse(reader["INTERVALOEXP"].ToString());
            if (reader["IDPOSTE"] != DBNull.Value) data.IDPOSTE = int.Parse(reader["IDPOSTE"].ToString());
            if (reader["ANCHOTICKET"] != DBNull.Value) data.ANCHOTICKET = short.Parse(reader["ANCHOTICKET"].ToString());
            if (reader["ORIENTACIONCAJA"] != DBNull.Value) data.ORIENTACIONCAJA = short.Parse(reader["ORIENTACIONCAJA"].ToString());
            // bool.Parse accepts only "True" or "False", in any case, which is what a Boolean
            // value prints; a numeric text such as "1" throws FormatException.
            if (reader["CORTARTICKET"] != DBNull.Value) data.CORTARTICKET = bool.Parse(reader["CORTARTICKET"].ToString());
            if (reader["PINPADACTIVO"] != DBNull.Value) data.PINPADACTIVO = bool.Parse(reader["PINPADACTIVO"].ToString());
            if (reader["COMERCIOMAC"] != DBNull.Value) data.COMERCIOMAC = reader["COMERCIOMAC"].ToString();
            if (reader["COMERCIOTERMINAL"] != DBNull.Value) data.COMERCIOTERMINAL = reader["COMERCIOTERMINAL"].ToString();
            if (reader["PATHPINPAD"] != DBNull.Value) data.PATHPINPAD = reader["PATHPINPAD"].ToString();
            if (reader["PINPADCARGALLAVES"] != DBNull.Value) data.PINPADCARGALLAVES = reader["PINPADCARGALLAVES"].ToString();
            if (reader["PINPADCONEXION"] != DBNull.Value) data.PINPADCONEXION = reader["PINPADCONEXION"].ToString();
            if (reader["PINPADCONTACTLESS"] != DBNull.Value) data.PINPADCONTACTLESS = bool.Parse(reader["PINPADCONTACTLESS"].ToString());
            if (reader["PINPADPUERTO"] != DBNull.Value) data.PINPADPUERTO = reader["PINPADPUERTO"].ToString();
            if (reader["PINPADTELECARGA"] != DBNull.Value) data.PINPADTELECARGA = reader["PINPADTELECARGA"].ToString();
            // The timeout is kept as text and is not parsed into a number.
            if (reader["PINPADTIMEOUT"] != DBNull.Value) data.PINPADTIMEOUT = reader["PINPADTIMEOUT"].ToString();
            if (reader["TECLADOLIBERADO"] != DBNull.Value) data.TECLADOLIBERADO = bool.Parse(reader["TECLADOLIBERADO"].ToString());
            if (reader["PINPADOPERADOR"] != DBNull.Value) data.PINPADOPERADOR = reader["PINPADOPERADOR"].ToString();



            // A failed parse in any field throws out of this method, so no partially filled entity
            // reaches the caller.
            return data;
        }
    }
}
