using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace ComBridge.Tests
{
    /// <summary>
    /// The stand-in application server hosted in-process on a free loopback port, and a bridge
    /// pointed at it as a client does.
    /// </summary>
    public class Servidor : IDisposable
    {
        public readonly int Port;
        public ServiceHost Host;
        public readonly ServiceBridge Bridge = new ServiceBridge();

        public Servidor()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            Port = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            Host = AppServer.Program.Abrir(Port);
            Bridge.Set_Appserver("localhost", Port.ToString());
        }

        public int Login(string clave, out object datos, out string error)
        {
            return Bridge.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        /// <summary>
        /// Logs in with a good user and password.
        /// </summary>
        public void Entrar()
        {
            object datos;
            string error;
            Login("secreta", out datos, out error);
        }

        /// <summary>
        /// Closes the host and opens a new one on the same port: the bridge's session is lost.
        /// </summary>
        public void Reabrir()
        {
            Host.Abort();
            Host = AppServer.Program.Abrir(Port);
        }

        public void Dispose()
        {
            Host.Abort();
        }
    }
}
