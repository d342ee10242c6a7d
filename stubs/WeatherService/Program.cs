// Stand-in for the vendor's weather web service and the USGS elevation service, which cannot be had.
// Serves them on the prefixes given on the command line until the process is stopped (Ctrl+C).
using System;
using System.Threading;

namespace WeatherService
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: WeatherService http://localhost:8085/ [http://+:80/ ...]");
                return 1;
            }
            WeatherServer server = new WeatherServer(args);
            server.Start();
            Console.WriteLine("Weather service listening on " + string.Join(" ", args));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
