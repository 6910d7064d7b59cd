// Stand-in for the product's web servers, which are not in the source: the update server, the
// log/sample web service and the licence server. One small HttpListener program on 127.0.0.1 that
// the product's settings (ProductUpdateServerUrl in ASP.exe.config) point at; each server is a
// part of it (IServerPart, cServer.cs): the update part cUpdateServer.cs, the log/sample part
// cWebService.cs (it stores what it receives in the service folder, by default <update
// folder>/service) and the licence part cLicenseServer.cs (it always refuses).
//   mono Servers.exe <port> <update folder> [<service folder>]
// It answers until it is ended (Ctrl+C, or kill with its process id).
using System;
using System.IO;
using System.Threading;

namespace Servers
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int nPort;
            if (args.Length < 2 || !int.TryParse(args[0], out nPort))
            {
                Console.Error.WriteLine("usage: Servers.exe <port> <update folder> [<service folder>]");
                return 2;
            }

            cServer oServer = new cServer(nPort, new cUpdateServer(args[1]), new cWebService(args.Length > 2 ? args[2] : Path.Combine(args[1], "service")), new cLicenseServer());
            oServer.Start();
            Console.WriteLine("listening on {0}", oServer.Prefix);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
