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
    }
}
