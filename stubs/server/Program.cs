// Stand-in for the game's servers (not available here): starts the HTTP API, the hall and the table on 127.0.0.1.
using System;

namespace ObdaVel.Server
{
    /// <summary>The three servers over one state; tests may run them in-process.</summary>
    public static class ServerHost
    {
        public static ServerState State { get; private set; }
        private static HttpApi s_http;
        private static HallServer s_hall;
        /// <summary>The hall server, for tests that read whom it knows.</summary>
        public static HallServer Hall { get { return s_hall; } }
        private static TableServer s_table;

        public static ServerState Start(int httpPort, int hallPort, int tablePort)
        {
            Stop();
            State = new ServerState { HallHost = "127.0.0.1:" + hallPort, TableHost = "127.0.0.1:" + tablePort };
            s_http = new HttpApi(State, httpPort);
            s_table = new TableServer(State);
            s_hall = new HallServer(State, s_table);
            s_http.Start();
            s_table.Start();
            s_hall.Start();
            return State;
        }

        public static void Stop()
        {
            s_http?.Stop();
            s_hall?.Stop();
            s_table?.Stop();
            s_http = null;
            s_hall = null;
            s_table = null;
        }
    }

    public static class Program
    {
        private static int _port(string[] args, int index, string env, int fallback)
        {
            int port;
            if (args.Length > index && int.TryParse(args[index], out port))
            {
                return port;
            }
            return int.TryParse(Environment.GetEnvironmentVariable(env), out port) ? port : fallback;
        }

        private static string _text(string[] args, int index, string env)
        {
            string text = args.Length > index && args[index] != "" ? args[index] : Environment.GetEnvironmentVariable(env);
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>
        /// The settings after the ports (args 3-5, or environment), each when set: the maintenance message account logins answer
        /// with (OBDAVEL_MAINTENANCE), the new version the login reply announces (OBDAVEL_NEW_VERSION) and its notes, separated
        /// by "|" (OBDAVEL_NEW_VERSION_NOTES).
        /// </summary>
        public static void Settings(ServerState state, string[] args)
        {
            state.MaintenanceMessage = _text(args, 3, "OBDAVEL_MAINTENANCE");
            state.NewVersion = _text(args, 4, "OBDAVEL_NEW_VERSION");
            state.NewVersionNotes = (_text(args, 5, "OBDAVEL_NEW_VERSION_NOTES") ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Args (or environment): HTTP port (OBDAVEL_HTTP_PORT, 18080), hall (OBDAVEL_HALL_PORT, 18081), table (OBDAVEL_TABLE_PORT, 18082), then the Settings.</summary>
        public static void Main(string[] args)
        {
            // Each line goes out at once, so a caller reading the pipe sees "server ready" and the log as they happen.
            Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            Settings(ServerHost.Start(_port(args, 0, "OBDAVEL_HTTP_PORT", 18080), _port(args, 1, "OBDAVEL_HALL_PORT", 18081), _port(args, 2, "OBDAVEL_TABLE_PORT", 18082)), args);
            Console.WriteLine("server ready");
            // Runs until killed.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
