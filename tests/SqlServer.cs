using DataAccessEngine.SqlServerStandIn;

namespace DataAccessEngine.Tests
{
    // The SQL Server stand-in, started once in this process on a free loopback port.
    static class SqlServer
    {
        public const int MaxConnections = 20;
        static readonly TdsServer server = Start();

        static TdsServer Start()
        {
            TdsServer started = new TdsServer(Providers.NewFile(), MaxConnections);
            started.Start(0);
            return started;
        }

        public static string ConnectionString => "Data Source=127.0.0.1," + server.Port + ";User ID=tester;Password=pw;Encrypt=false";
    }
}
