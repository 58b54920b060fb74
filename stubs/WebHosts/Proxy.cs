// Stand-in (stubs/): the HTTP proxy that start and test scripts name in http_proxy, so that the
// connectivity check (Helpers.CheckForInternetConnection, a GET of a public page) finds "the
// internet". It answers every absolute-URI request itself with 200 and a small page; it forwards
// nothing anywhere, and refuses CONNECT tunnels.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WebHosts
{
    static class Proxy
    {
        public static void Iniciar(int puerto)
        {
            var escucha = new TcpListener(IPAddress.Loopback, puerto);
            escucha.Start();
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient cliente = await escucha.AcceptTcpClientAsync();
                    _ = Task.Run(() => Atender(cliente));
                }
            });
        }

        static async Task Atender(TcpClient cliente)
        {
            using (cliente)
            {
                try
                {
                    NetworkStream s = cliente.GetStream();
                    // Reads the header up to the empty line.
                    var cabecera = new StringBuilder();
                    var buf = new byte[1];
                    while (!cabecera.ToString().EndsWith("\r\n\r\n") && await s.ReadAsync(buf, 0, 1) == 1)
                        cabecera.Append((char)buf[0]);
                    string[] linea = cabecera.ToString().Split("\r\n")[0].Split(' ');
                    string metodo = linea.Length > 1 ? linea[0] : "";
                    string destino = linea.Length > 1 ? linea[1] : "";
                    string cuerpo, estado;
                    if (metodo == "CONNECT" || !destino.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                    {
                        estado = "403 Forbidden";
                        cuerpo = "<html><body>Solo peticiones HTTP con URI absoluto</body></html>";
                    }
                    else
                    {
                        estado = "200 OK";
                        cuerpo = "<html><head><title>" + WebUtility.HtmlEncode(new Uri(destino).Host) + "</title></head><body>OK</body></html>";
                    }
                    byte[] b = Encoding.UTF8.GetBytes(cuerpo);
                    string resp = "HTTP/1.1 " + estado + "\r\nContent-Type: text/html; charset=UTF-8\r\nContent-Length: "
                        + b.Length + "\r\nConnection: close\r\n\r\n";
                    await s.WriteAsync(Encoding.ASCII.GetBytes(resp));
                    if (metodo != "HEAD") await s.WriteAsync(b);
                }
                catch (Exception) { }
            }
        }
    }
}
