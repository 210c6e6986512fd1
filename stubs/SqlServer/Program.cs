// SQL Server stand-in (no SQL Server is served here): listens for TDS clients on loopback and hands
// every stored procedure call on to MariaDB. Usage: SqlServer <port> <MariaDB connection string>
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string mariaDb = args[1];
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"TDS stand-in listening on 127.0.0.1:{port}");
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(async () =>
                {
                    try
                    {
                        using (client)
                            await new TdsSession(client.GetStream(), mariaDb).RunAsync();
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                    }
                });
            }
        }
    }
}
