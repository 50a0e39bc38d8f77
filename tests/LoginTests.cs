/*
 * Checks ProgramLogin through a bridge pointed at the in-process BridgeService. The login as "ana"
 * with a password gives 0 and the user back, while an empty password gives 1 and the server's
 * text. A call made before any login is expected to surface the server's fault text as the
 * COMException message.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace ComBridge.Tests
{
    public class LoginTests
    {
        [Fact]
        public void ProgramLoginGivesTheUserBackOrTheServersError()
        {
            using (Servidor servidor = new Servidor())
            {
                object datos;
                string error;
                Assert.Equal(0, servidor.Login("secreta", out datos, out error));
                Assert.Equal(new object[] { "ana" }, datos);
                Assert.Equal(1, servidor.Login("", out datos, out error));
                Assert.Equal("Falta la clave", error);
            }
        }

        [Fact]
        public void AServerFaultRaisesItsTextAsCOMException()
        {
            using (Servidor servidor = new Servidor())
            {
                object datos;
                // No Entrar is done here, so Recibir throws its FaultException, and the exception
                // message must be that text unchanged.
                COMException e = Assert.Throws<COMException>(() => servidor.Bridge.Generic(new object[] { 1 }, out datos));
                Assert.Equal("Se requiere iniciar sesión antes de Generic", e.Message);
            }
        }
    }
}
