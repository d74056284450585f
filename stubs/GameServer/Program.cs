// Stands in for the game's server: runs GameServer.Server on 127.0.0.1 (port from GAME_SERVER_PORT, default 8090) until Ctrl+C or end of input.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = string.IsNullOrEmpty(setting) ? 8090 : int.Parse(setting);
            Server server = new Server(port);
            server.Start();
            Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ (Ctrl+C or end of input stops it)");

            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                stop.Set();
            }) { IsBackground = true }.Start();
            stop.Wait();
            server.Stop();
        }
    }
}
