// Stand-in for the signature server's web services: starts them on 127.0.0.1 from a JSON settings file.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;

namespace NortaVio.DSS.Stubs.SignServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SignServer.json");
            var settings = JsonConvert.DeserializeObject<StandInSettings>(File.ReadAllText(path));
            using (var server = new SignServerStandIn(settings))
            {
                server.Start();
                Console.WriteLine("STS:         " + server.StsAddress);
                Console.WriteLine("SignServer:  " + server.SsAddress);
                if (settings.GatewayPort != 0)
                {
                    Console.WriteLine("Gateway:     http://127.0.0.1:" + settings.GatewayPort + "/healthcheck");
                }
                if (settings.HsmPort != 0)
                {
                    Console.WriteLine("HSM:         http://127.0.0.1:" + settings.HsmPort + "/");
                }
                Console.WriteLine("Ctrl+C stops the server.");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
