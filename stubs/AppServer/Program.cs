// Plain stand-in for the application server, which can't be had here: it hosts the bridge's
// contract over net.tcp and prints each call it receives. Usage: AppServer PORT
using System;
using System.ServiceModel;
using System.Threading;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Abrir(int port)
        {
            ServiceHost host = new ServiceHost(typeof(BridgeService));
            host.AddServiceEndpoint(typeof(ComBridge.ServiceReference.IBridgeService), new NetTcpBinding(), "net.tcp://localhost:" + port + "/");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
