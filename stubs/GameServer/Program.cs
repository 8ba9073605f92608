// Stands in for the game's server process: serves IGameService until it is stopped.
using System;
using System.Threading;

namespace TelteZo.Stubs.GameServer
{
    public static class Program
    {
        /// <summary>
        /// The only argument is the port; none takes a free one. Prints the address to use.
        /// </summary>
        public static void Main(string[] args)
        {
            using (var server = GameServer.Start(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine(server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
