/*
 * Covers sessions lost after a login. Perdida swaps the host for a new one on the same port, whose
 * session has no user. PerderAlRecibir instead aborts the channel in the middle of a call. The
 * tests fix which call the bridge may repeat after logging in again, which calls it must not
 * resend, the text Generic raises, and how ProgramLogin reports a server that is gone.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace ComBridge.Tests
{
    /// <summary>
    /// A session lost after the login: the stand-in is closed and opened again on the same port,
    /// closed for good, or drops the session before it answers a call.
    /// </summary>
    [Collection("Consola")]
    public class SesionPerdidaTests
    {
        /// <summary>
        /// Reabrir aborts the host, so the bridge's channel is left holding a session that the new
        /// host doesn't know.
        /// </summary>
        private static Servidor Perdida()
        {
            Servidor servidor = new Servidor();
            servidor.Entrar();
            servidor.Reabrir();
            return servidor;
        }

        [Fact]
        public void AS_GetRecordsLogsInAgainAndRepeats()
        {
            using (Servidor servidor = Perdida())
            {
                int registros;
                object parametros = 5;
                object ownerData = null;
                // Success needs a login on the new host, because a fresh BridgeService has no user
                // and Recibir would refuse the call.
                Assert.Equal("emp|-1|0|select|5|", servidor.Bridge.AS_GetRecords("emp", -1, out registros, 0, "select", ref parametros, ref ownerData));
            }
        }

        [Fact]
        public void AnUpdateWhoseReplyIsLostIsNotSentAgain()
        {
            using (Servidor servidor = new Servidor())
            {
                servidor.Entrar();
                object ownerData = null;
                int errores;
                object datos;
                string error;
                // The channel is aborted right after the server prints the call. The update
                // therefore reached the server, but its reply never reaches the bridge.
                string salida = servidor.PerderAlRecibir("AS_ApplyUpdates", () => Assert.Throws<COMException>(() => servidor.Bridge.AS_ApplyUpdates("altas", new byte[] { 1 }, 0, out errores, ref ownerData)));
                // Exactly one printed line means the bridge raised the error without sending the
                // update a second time.
                Assert.Single(salida.Split('\n'), linea => linea.StartsWith("AS_ApplyUpdates"));
                salida = servidor.PerderAlRecibir("EjecutarSQL", () => Assert.Throws<COMException>(() => servidor.Bridge.EjecutarSQL(new object[] { "insert" }, out datos, out error)));
                Assert.Single(salida.Split('\n'), linea => linea.StartsWith("EjecutarSQL"));
                // After the aborted channel, a read through the same bridge must still succeed,
                // which needs a new session with a login.
                Assert.Equal(1, servidor.Bridge.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
                Assert.Equal(new object[] { "select 1" }, datos);
            }
        }

        [Fact]
        public void GenericRaisesTheInactivityText()
        {
            using (Servidor servidor = Perdida())
            {
                object datos;
                COMException e = Assert.Throws<COMException>(() => servidor.Bridge.Generic(new object[] { 1 }, out datos));
                // The test uses Contains rather than Equal, because only this phrase of the
                // message is fixed.
                Assert.Contains("El tiempo de inactividad ha sido superado", e.Message);
            }
        }

        [Fact]
        public void AS_ExecuteIsNotRepeated()
        {
            using (Servidor servidor = Perdida())
            {
                object parametros = "x";
                object ownerData = null;
                // Unlike AS_GetRecords, AS_Execute after a lost session must fail rather than log
                // in again and run the command.
                Assert.Throws<COMException>(() => servidor.Bridge.AS_Execute("ejecuta", "delete", ref parametros, ref ownerData));
            }
        }

        [Fact]
        public void ProgramLoginReportsAGoneServerAsResultZero()
        {
            using (Servidor servidor = new Servidor())
            {
                servidor.Entrar();
                servidor.Host.Abort();
                object datos;
                string error;
                // With the host gone, ProgramLogin must return 0, not 1, set datos to 0, and
                // report the failure only through a non-empty error.
                Assert.Equal(0, servidor.Login("secreta", out datos, out error));
                Assert.Equal(0, datos);
                Assert.NotEmpty(error);
            }
        }
    }
}
