// Stand-in for the tracking central's APP/PegaBase.php: tells which base (tracking system) an IMEI may use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Central
{
    public static class PegaBase
    {
        // bases: the authorised devices, IMEI => base.
        public static void Start(string prefix, IDictionary<string, string> bases)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                    bases.TryGetValue(form["IMEI"] ?? "", out var b);
                    var found = b != null && context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.EndsWith("/APP/PegaBase.php");
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                        writer.Write(JsonSerializer.Serialize(new { Status = found ? "1" : "0", Base = found ? b : "" }));
                }
            }) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            Start(args[0], args.Skip(1).Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => p[1]));
            Console.WriteLine("Central em " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
