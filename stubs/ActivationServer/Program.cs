// Stands in for the vendor's licence activation server: a console program that refuses every
// request on 127.0.0.1:<port> until stopped.
//   dotnet run --project stubs/ActivationServer -- <port>
using System;
using System.Threading;

namespace ActivationServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("usage: ActivationServer <port>");
                return 2;
            }
            using (ActivationServerStandIn s = new ActivationServerStandIn(port))
            {
                s.Start();
                Console.WriteLine("activation server stand-in on " + s.Url + " (refuses every key)");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
