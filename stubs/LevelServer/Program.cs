// Stand-in for the game's web server: the command line that starts it
// (dotnet run --project stubs/LevelServer -- --url http://127.0.0.1:PORT/ --levels DIR).
using System;
using System.Threading;

namespace LevelServerStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = "http://127.0.0.1:5080/";
            string levels = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--url") url = args[i + 1];
                else if (args[i] == "--levels") levels = args[i + 1];
                else return Usage();
            }
            if (args.Length % 2 != 0) return Usage();
            if (!Server.IsLoopback(url))
            {
                Console.Error.WriteLine("Refused: only loopback addresses (127.x.x.x, localhost, [::1]) are served: " + url);
                return 2;
            }
            using (var server = new Server(url, levels))
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                server.Start();
                Console.WriteLine("Level server on " + url + " serving levels from " + (levels ?? "(none)"));
                stop.Wait();
            }
            return 0;
        }

        private static int Usage()
        {
            Console.Error.WriteLine("usage: LevelServer --url http://127.0.0.1:PORT/ --levels DIR");
            return 2;
        }
    }
}
