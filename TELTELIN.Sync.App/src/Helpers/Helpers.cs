/*
 * Static helpers for a sync app: they run a SQL script file from the executable's folder against a
 * database with application and branch ids substituted, render a product list as CSV text, mail
 * such text as an SMTP attachment, write text to a file beside the executable, and probe internet
 * reachability. The methods share no state. The string WriteToCsv returns is the kind of content
 * SendEmailWithAttachment attaches and WriteToFile writes.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Mime;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using CsvHelper;
using System.Data.SqlClient;

namespace TELTELIN.Sync.App.Helpers
{
	public class Helpers
	{

	    /// <summary>
	    /// fileName is used as a search pattern in the executable's directory, so a wildcard can
	    /// match several scripts. The method returns 1 once any non-blank batch has run. It returns
	    /// 0 if nothing matched or every batch was blank. SQL errors propagate to the caller.
	    /// </summary>
	    public static async Task<int> UpdateDatabaseAsync(int sucursalId, Guid appId, string connString, string fileName)
	    {
	        int response = 0;
	        string scriptDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
	        DirectoryInfo di = new DirectoryInfo(scriptDir);
	        FileInfo[] rgFiles = di.GetFiles(fileName);
	        foreach (FileInfo fi in rgFiles)
	        {
	            string script = fi.OpenText().ReadToEnd();
	            // The substitution is plain text replacement: @IdAplicacion becomes the quoted
	            // Guid text and @IdSucursal the bare integer. A longer token such as
	            // "@IdSucursalX" with branch 5 becomes "5X".
	            script = script.Replace("@IdAplicacion", "'" + appId.ToString() + "'")
	                            .Replace("@IdSucursal", sucursalId.ToString());


	            // GO is a batch separator for client tools, not SQL, so it is removed by splitting
	            // on lines that hold only GO in any case. For example, "A\nGO\nB" yields "A\n" and
	            // "\nB".
	            IEnumerable<string> commandTexts = System.Text.RegularExpressions.Regex.Split(script, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	            foreach (string commandText in commandTexts)
	            {
	                // Each batch gets its own connection, opened only when the batch is non-blank.
	                // Session state such as temp tables therefore does not carry from one batch to
	                // the next.
	                using (SqlConnection conn = new SqlConnection(connString))
	                {
	                    if (commandText.Trim() != string.Empty)
	                    {
	                        var qry = new SqlCommand(commandText.Trim(), conn);
	                        await conn.OpenAsync();
	                        await qry.ExecuteNonQueryAsync();
	                        response = 1;
	                    }
	                }
	            }
	        }
	        return response;

	    }

        /// <summary>
        /// The output has a 13-column header, then one row per product in the same column order. An
        /// empty list yields only the header row.
        /// </summary>
        public static string WriteToCsv(List<Producto> data)
        {
            using (var memoryStream = new MemoryStream())
            using (StreamWriter streamWriter = new StreamWriter(memoryStream))
            using (CsvWriter csvWriter = new CsvWriter(streamWriter))
            {
                csvWriter.Configuration.Delimiter = ",";
                csvWriter.WriteField("CODIGO");
                csvWriter.WriteField("CODIGO2");
                csvWriter.WriteField("CODIGO3");
                csvWriter.WriteField("CODIGO4");
                csvWriter.WriteField("CODIGO5");
                csvWriter.WriteField("NOMBRE");
                csvWriter.WriteField("EXISTENCIA");
                csvWriter.WriteField("COSTO");
                csvWriter.WriteField("PRECIO1");
                csvWriter.WriteField("PRECIO2");
                csvWriter.WriteField("PRECIO3");
                csvWriter.WriteField("PRECIO4");
                csvWriter.WriteField("PRECIO5");
                csvWriter.NextRecord();

                foreach (Producto producto in data)
                {
                    csvWriter.WriteField(producto.CODIGO);
                    // Null or empty optional codes are written as an empty field, so every row
                    // keeps 13 columns.
                    if (String.IsNullOrEmpty(producto.CODIGO2)) csvWriter.WriteField(string.Empty); else csvWriter.WriteField(producto.CODIGO2);
                    if (String.IsNullOrEmpty(producto.CODIGO3)) csvWriter.WriteField(string.Empty); else csvWriter.WriteField(producto.CODIGO3);
                    if (String.IsNullOrEmpty(producto.CODIGO4)) csvWriter.WriteField(string.Empty); else csvWriter.WriteField(producto.CODIGO4);
                    if (String.IsNullOrEmpty(producto.CODIGO5)) csvWriter.WriteField(string.Empty); else csvWriter.WriteField(producto.CODIGO5);
                    csvWriter.WriteField(producto.NOMBRE);
                    csvWriter.WriteField(producto.EXISTENCIA);
                    csvWriter.WriteField(producto.COSTO);
                    csvWriter.WriteField(producto.PRECIO1);
                    csvWriter.WriteField(producto.PRECIO2);
                    csvWriter.WriteField(producto.PRECIO3);
                    csvWriter.WriteField(producto.PRECIO4);
                    csvWriter.WriteField(producto.PRECIO5);
                    csvWriter.NextRecord();
                }

                // The writer buffers its output, so it must be flushed before ToArray. Otherwise
                // the tail of the CSV would be missing from the returned string.
                streamWriter.Flush();
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// smtpTuple is host, port, user and password. emailInfoTuple is from, to, comma-separated
        /// CC, subject, HTML body and attachment file name.
        /// </summary>
        public static bool SendEmailWithAttachment(string contenidoCsv, Tuple<string, int, string, string> smtpTuple, Tuple<string,string,string,string, string, string> emailInfoTuple)
        {
            bool result = false;
            try
            {
                var host = smtpTuple.Item1;
                var port = smtpTuple.Item2;
                var username = smtpTuple.Item3;
                var password = smtpTuple.Item4;
                var from = emailInfoTuple.Item1;
                var to = emailInfoTuple.Item2;
                var cc = emailInfoTuple.Item3;
                var subject = emailInfoTuple.Item4;
                var bodymessage = emailInfoTuple.Item5;
                var namefile = emailInfoTuple.Item6;

                // The attachment reads from this stream, so Send stays inside the using block,
                // while the stream is still open.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(contenidoCsv)))
                {
                    MailMessage messageObj = new MailMessage();
                    MailAddress toAddress = new MailAddress(to);
                    messageObj.To.Add(toAddress);
                    foreach (var emailCC in cc.Split(new string[] {","}, StringSplitOptions.RemoveEmptyEntries))
                    {
                        messageObj.CC.Add(emailCC);
                    }
                    messageObj.From = new MailAddress(from);
                    // The attachment is typed text/csv, and its displayed name comes from the
                    // sixth tuple item.
                    var attachment = new System.Net.Mail.Attachment(stream, new ContentType("text/csv"));
                    attachment.Name = namefile;
                    messageObj.Attachments.Add(attachment);
                    messageObj.Subject = subject;
                    messageObj.Body = bodymessage;
                    messageObj.IsBodyHtml = true;

                    SmtpClient smtpObj = new SmtpClient(host, port);
                    // SSL is always enabled, and the login uses the username and password from the
                    // SMTP tuple.
                    smtpObj.EnableSsl = true;
                    NetworkCredential basicCredential = new
                    NetworkCredential(username, password);
                    smtpObj.Credentials = basicCredential;
                    smtpObj.Send(messageObj);
                    result = true;
                }
                
            }
            catch (Exception ex)
            {
                result = false;
                // Any failure reaches the caller, so in practice the method either returns true or
                // throws.
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// The path is the executable's directory joined to fileName with a backslash. An existing
        /// file is overwritten. The method returns 1 on success, or 0 after showing the exception
        /// message in an error dialog.
        /// </summary>
        public static int WriteToFile(string fileName, string content)
        {
            int result = 0;
            try
            {
                string rutaArchivo = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                rutaArchivo = rutaArchivo + @"\" + fileName;
                File.WriteAllText(rutaArchivo, content);
                result = 1;
            } catch (Exception ex)
            {
                result = 0;
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return result;
        }

        /// <summary>
        /// Reachability means the response stream from the fixed site could be opened. Any
        /// exception, such as a DNS failure, no route or an HTTP error status, yields false.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (client.OpenRead("http://www.google.com.mx"))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
