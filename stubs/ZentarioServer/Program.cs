// Starts the store server stand-in: ZentarioServer.exe [url] [data file].
using System;
using System.IO;
using System.Threading;

namespace ZentarioServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://localhost:8080/";
            var dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "server.json");
            using (var server = new Server(dataFile, url))
            {
                server.Start();
                Console.WriteLine("Store server stand-in listening on " + url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
