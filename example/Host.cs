// Stands in for SharePoint's part: a small console host for the example site, since xsp4 doesn't
// start under Debian's Mono. Its first argument is the port, 8080 by default.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace OrgChart.Example
{
    /// <summary>
    /// Serves the site on 127.0.0.1: .aspx pages through ASP.NET's runtime, other files as they are.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            string site = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Host).Assembly.Location));
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
            HttpListener listener = new HttpListener();
            string url = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8080") + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine("Serving " + url + "Default.aspx");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string page = context.Request.Url.AbsolutePath.TrimStart('/');
                string file = Path.Combine(site, page);
                byte[] body = new byte[0];
                if (page.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
                {
                    body = Encoding.UTF8.GetBytes(host.Process(page, context.Request.Url.Query.TrimStart('?')));
                }
                else if (File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Runs one page request inside the site's application domain and returns what it wrote.
        /// </summary>
        public string Process(string page, string query)
        {
            StringWriter output = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, output));
            return output.ToString();
        }
    }
}
