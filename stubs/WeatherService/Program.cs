// Stand-in for the vendor's weather web service, which cannot be had. Serves it on the localhost
// prefix given on the command line until the process is stopped (Ctrl+C).
using System;
using System.Threading;

namespace WeatherService
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: WeatherService http://localhost:8085/");
                return 1;
            }
            WeatherServer server = new WeatherServer(args[0]);
            server.Start();
            Console.WriteLine("Weather service listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
