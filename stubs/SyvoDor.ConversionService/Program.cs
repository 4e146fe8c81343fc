// Stand-in for the SyvoDor conversion service: see ConversionService.cs.
using System;
using System.IO;
using System.Threading;

namespace SyvoDor.ConversionService
{
    public static class Program
    {
        /// <summary>
        /// SyvoDor.ConversionService.exe http://127.0.0.1:PORT/ [outbox folder]
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: SyvoDor.ConversionService.exe http://127.0.0.1:PORT/ [outbox folder]");
                return 2;
            }
            string outbox = Path.GetFullPath(args.Length > 1 ? args[1] : "outbox");
            using (var service = ConversionService.Start(args[0], outbox))
            {
                Console.WriteLine($"SyvoDor conversion service stand-in on {service.BaseUrl}, e-mailed results in {outbox}");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
