/*
 * Exercises the bridge's Midas.IAppServer provider calls after a login. The server joins what it
 * received with "|" and flattens arrays into their items, so each expected string spells out what
 * the bridge sent for every argument.
 */
using System;
using Xunit;

namespace ComBridge.Tests
{
    /// <summary>
    /// The provider calls of Midas.IAppServer.
    /// </summary>
    public class ProveedorTests
    {
        [Fact]
        public void AS_GetRecordsSendsParamsAsAnArrayAndClearsThem()
        {
            using (Servidor servidor = new Servidor())
            {
                servidor.Entrar();
                int registros;
                object ownerData = null;
                object parametros = new object[] { "activo", 1 };
                // "activo" and 1 arrive as two fields because the array is flattened, and RecsOut
                // 2 is its length. The trailing empty field is the null OwnerData.
                Assert.Equal("emp|-1|0|select|activo|1|", servidor.Bridge.AS_GetRecords("emp", -1, out registros, 0, "select", ref parametros, ref ownerData));
                Assert.Equal(2, registros);
                // After the call the bridge has set the ref Params to an empty string.
                Assert.Equal("", parametros);
                parametros = 5;
                // A scalar Params arrives as a one-item array, which gives RecsOut 1. The null
                // CommandText prints as an empty field.
                Assert.Equal("emp|-1|0||5|", servidor.Bridge.AS_GetRecords("emp", -1, out registros, 0, null, ref parametros, ref ownerData));
                Assert.Equal(1, registros);
                parametros = DBNull.Value;
                // DBNull also goes as a one-item array whose item prints empty. Params is again
                // cleared to "".
                Assert.Equal("emp|-1|0|select||", servidor.Bridge.AS_GetRecords("emp", -1, out registros, 0, "select", ref parametros, ref ownerData));
                Assert.Equal(1, registros);
                Assert.Equal("", parametros);
            }
        }

        [Fact]
        public void TheOtherProviderCallsReachTheServerAndAnswer()
        {
            using (Servidor servidor = new Servidor())
            {
                servidor.Entrar();
                object ownerData = null;
                int errores;
                // The server returns null here and the bridge is expected to hand it back as
                // DBNull.Value. The bytes never show, because that call's joined string is
                // discarded.
                Assert.Equal(DBNull.Value, servidor.Bridge.AS_ApplyUpdates("altas", new byte[] { 1, 2 }, 0, out errores, ref ownerData));
                Assert.Equal(0, errores);
                Assert.Equal("pedido|", servidor.Bridge.AS_DataRequest("pedido", DBNull.Value));
                Assert.Equal("params|", servidor.Bridge.AS_GetParams("params", ref ownerData));
                Assert.Equal("fila|7|3|", servidor.Bridge.AS_RowRequest("fila", new byte[] { 7 }, 3, ref ownerData));
                object parametros = "x";
                servidor.Bridge.AS_Execute("ejecuta", "delete", ref parametros, ref ownerData);
                // Names come back in first-call order, each once, from the list the session keeps.
                Assert.Equal("altas,pedido,params,fila,ejecuta", servidor.Bridge.AS_GetProviderNames());
            }
        }
    }
}
