/*
 * Runs each of the bridge's own service calls after a login and checks the answers. It captures
 * the console, so that the void calls can be seen to have reached the server. It also checks that
 * the bridge refuses calls once it is disposed.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace ComBridge.Tests
{
    /// <summary>
    /// The bridge's own service calls, and Dispose.
    /// </summary>
    [Collection("Consola")]
    public class ServicioTests
    {
        [Fact]
        public void TheServiceCallsReachTheServerAndAnswer()
        {
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            // The writer is synchronized because the service writes from WCF's threads, not the
            // test's. The shared Consola collection stops xUnit from running the other
            // console-capturing class alongside this one.
            Console.SetOut(TextWriter.Synchronized(salida));
            try
            {
                using (Servidor servidor = new Servidor())
                {
                    servidor.Entrar();
                    object datos;
                    string error;
                    // DBNull is expected to go as a one-item array whose item comes back as an
                    // empty string, so Generic counts 1.
                    Assert.Equal(1, servidor.Bridge.Generic(DBNull.Value, out datos));
                    Assert.Equal(new object[] { "" }, datos);
                    // The server runs in this process, so its clock is the test's. The upper bound
                    // is read after the call returns, so it can't be earlier than the server's
                    // answer.
                    Assert.InRange(servidor.Bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now);
                    servidor.Bridge.ActualizarSalidas("P01");
                    servidor.Bridge.BuscarPathProgramaArreglo(new object[] { "prog" }, "p", "t", "u", out datos);
                    Assert.Equal(new object[] { "prog", "p", "t", "u" }, datos);
                    Assert.Equal(3, servidor.Bridge.GenerarRMT(new object[] { 1, 2, 3 }));
                    servidor.Bridge.AsignaEmpresa(new object[] { "emp" });
                    Assert.Equal(1, servidor.Bridge.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
                    Assert.Equal(new object[] { "select 1" }, datos);
                    Assert.Equal("", error);
                }
            }
            finally
            {
                // The console is restored in finally, so a failed assertion doesn't leave later
                // tests writing into this buffer.
                Console.SetOut(consola);
            }
            // ActualizarSalidas and AsignaEmpresa return nothing, so the server's printed lines
            // are the only proof that they arrived.
            Assert.Contains("ActualizarSalidas(P01)", salida.ToString());
            Assert.Contains("AsignaEmpresa(emp)", salida.ToString());
        }

        [Fact]
        public void ACallAfterDisposeRaisesCOMException()
        {
            using (Servidor servidor = new Servidor())
            {
                servidor.Entrar();
                servidor.Bridge.Dispose();
                object datos;
                // After Dispose, the next call must raise COMException rather than a WCF
                // exception.
                Assert.Throws<COMException>(() => servidor.Bridge.Generic(new object[] { 1 }, out datos));
            }
        }
    }
}
