/*
 * Declares, under a fixed COM GUID, the calls that ServiceBridge exposes to COM clients beside the
 * Midas interface. Inputs and outputs are typed object so COM variants pass through, and several
 * methods return an int alongside out data or an error string.
 */
using System;
using System.Runtime.InteropServices;

namespace ComBridge
{
    [Guid("53820491-8C7B-4E9B-B9EF-14B2E5D1F8AB")]
    [ComVisible(true)]
    public interface IServiceBridge
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
