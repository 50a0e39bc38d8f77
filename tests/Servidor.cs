using System;
using System.IO;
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

        /// <summary>
        /// Runs llamar with the stand-in's output captured, and loses the session once the server
        /// has printed the first call that starts with llamada, before it answers. Returns the
        /// output.
        /// </summary>
        public string PerderAlRecibir(string llamada, Action llamar)
        {
            TextWriter consola = Console.Out;
            Salida salida = new Salida(llamada);
            Console.SetOut(salida);
            try
            {
                llamar();
            }
            finally
            {
                Console.SetOut(consola);
            }
            return salida.ToString();
        }

        private class Salida : StringWriter
        {
            private string llamada;

            public Salida(string llamada)
            {
                this.llamada = llamada;
            }

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                if (llamada != null && value.StartsWith(llamada))
                {
                    llamada = null;
                    OperationContext.Current.Channel.Abort();
                }
            }
        }

        public void Dispose()
        {
            Host.Abort();
        }
    }
}
