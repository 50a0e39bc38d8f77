// Plain stand-in for the application server's service: it does no business work and answers
// from what it receives. Mono's WCF carries no object[] inside an object-typed value, so the
// object-typed results are strings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ComBridge.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class BridgeService : IBridgeService
    {
        private string usuario;
        private readonly List<string> proveedores = new List<string>();

        /// <summary>
        /// The values received, an array's items one by one.
        /// </summary>
        private static IEnumerable<object> Valores(object[] valores)
        {
            foreach (object valor in valores)
            {
                if (valor is Array) foreach (object item in (Array)valor) yield return item;
                else yield return valor;
            }
        }

        /// <summary>
        /// Prints the call's line, and refuses it when the session has not logged in.
        /// </summary>
        private void Recibir(string operacion, params object[] valores)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", Valores(valores)) + ")");
            if (usuario == null) throw new FaultException("Se requiere iniciar sesión antes de " + operacion);
        }

        /// <summary>
        /// A provider call: valores[0] is the provider name, which the session keeps.
        /// </summary>
        private string Proveedor(string operacion, params object[] valores)
        {
            Recibir(operacion, valores);
            if (!proveedores.Contains((string)valores[0])) proveedores.Add((string)valores[0]);
            return string.Join("|", Valores(valores));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Proveedor("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Proveedor("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Proveedor("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Recibir("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Proveedor("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + string.Join(", ", Valores(pDataIN)) + ")");
            string usuarioIN = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            string clave = pDataIN.Length > 1 ? pDataIN[1] as string : null;
            pDataOUT = null;
            pStError = string.IsNullOrEmpty(usuarioIN) ? "Falta el usuario" : string.IsNullOrEmpty(clave) ? "Falta la clave" : "";
            if (pStError != "") return 1;
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibir("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibir("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibir("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibir("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibir("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
