// Stand-in for the vendor's cloud service: CloudStandIn.exe [broker host] [broker port] [organisation] [tenant]
namespace CloudStandIn
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "127.0.0.1";
            int port = args.Length > 1 ? int.Parse(args[1]) : 1883;
            using (var service = new CloudService(args.Length > 2 ? args[2] : "Organisation", args.Length > 3 ? args[3] : "Tenant"))
            {
                service.StartAsync(host, port).Wait();
                Console.WriteLine($"Cloud stand-in on MQTT broker {host}:{port}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
