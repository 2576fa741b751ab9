// Stand-in for the program's licence server (it can't be had here): runs LicenseServerStandIn on the
// port given as the first argument until Ctrl+C, e.g. `dotnet run --project stubs/LicenseServer -- 5099`.
using System;
using System.Threading;

namespace Portals.Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: LicenseServer PORT");
                return 1;
            }
            using ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using (LicenseServerStandIn server = LicenseServerStandIn.Start(port))
            {
                Console.WriteLine("Licence server stand-in refusing every licence at " + server.Url + " (Ctrl+C stops it)");
                stop.Wait();
            }
            return 0;
        }
    }
}
