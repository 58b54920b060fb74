/*
 * Uploads files by FTP into an Imagenes/{clienteId} folder and adds a list-batching helper.
 * FtpUploadAsync first calls CheckDirectoryExists, which creates the client folder if listing it
 * fails as unavailable. It then streams the local file up and returns either the server's status
 * text or the exception message. Batches.Batch splits a list into fixed-size groups lazily.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Linq;
using TELTELIN.CapaDatos;

namespace TELTELIN.eCommerce
{
    public class ImagenService
    {
        /// <summary>
        /// Probes the folder with a directory listing. Only a 550-style
        /// FtpStatusCode.ActionNotTakenFileUnavailable leads to MakeDirectory, and other FTP errors
        /// are ignored. Non-web exceptions are shown in a message box, not rethrown.
        /// </summary>
        public static async Task CheckDirectoryExists(string uri, string userName, string password, string directory)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(uri) + @"/Imagenes/" + directory + @"/");
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.UsePassive = false;
                // 6000000 ms is a 100-minute timeout. UsePassive false puts the connection in
                // active mode.
                request.Timeout = 6000000;
                request.Credentials = new NetworkCredential(userName, password);

                using (var response = await request.GetResponseAsync())
                {
                }

            }
            catch (WebException ex)
            {
                FtpWebResponse response = (FtpWebResponse)ex.Response;
                if (response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(uri) + @"/Imagenes/" + directory + @"/");
                    request.Method = WebRequestMethods.Ftp.MakeDirectory;
                    request.UsePassive = false;
                    request.Timeout = 6000000;
                    request.Credentials = new NetworkCredential(userName, password);

                    using (var response2 = await request.GetResponseAsync())
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Success and failure both come back as plain strings, the server's StatusDescription or
        /// an exception message, so callers can tell them apart only by the text. The upload
        /// timeout is 180000 ms, which is three minutes.
        /// </summary>
        public static async Task<string> FtpUploadAsync(string uri, string userName, string password, string clienteId, string filePath, string fileName)
        {
            string result = string.Empty;
            try
            {
                await CheckDirectoryExists(uri, userName, password, clienteId);

                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(uri) + "Imagenes/" + clienteId.ToString() + @"/" + fileName);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.UsePassive = false;
                request.Timeout = 180000;
                request.KeepAlive = false;
                request.Credentials = new NetworkCredential(userName, password);

                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                using (Stream requestStream = request.GetRequestStream())
                {
                    // The request stream is closed by the using block before GetResponseAsync, and
                    // that close is what completes the upload so the final reply can be read.
                    await fileStream.CopyToAsync(requestStream);
                }

                using (var response = (FtpWebResponse)await request.GetResponseAsync())
                {
                    result = response.StatusDescription;
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return result;
        }
    }

    public class Batches
    {
        /// <summary>
        /// With a positive batchSize, 10 items and size 4 yield groups of 4, 4 and 2. Each group is
        /// a deferred Skip/Take over the live list, so changing the list before a group is
        /// enumerated changes what that group contains.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Batch<T>(List<T> fullList, int batchSize)
        {
            int total = 0;

            while (total < fullList.Count)
            {
                yield return fullList.Skip(total).Take(batchSize);
                total += batchSize;
            }
        }
    }
}
