// Stand-in for the game's leaderboard server: the command line start (prints its address, serves until stdin ends).
using System;

namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = LeaderboardServer.Start(args.Length > 0 ? args[0] : null);
            Console.WriteLine(server.Url);
            while (Console.In.ReadLine() != null)
            {
            }
            server.Stop();
        }
    }
}
