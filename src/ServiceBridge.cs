/*
 * Presents a WCF session service to COM clients under a fixed ProgID. Each public method reshapes
 * COM variants into the object[] forms the IBridgeService contract expects, forwards the call over
 * the channel in com, and turns most failures into COMException. Set_Appserver has to run before
 * any service call, because com starts null. It and ProgramLogin save their inputs in the g_
 * fields, so InicializaServer can rebuild the channel and repeat the login. Six of the AS_
 * provider methods and EjecutarSQL use this to resend once after a CommunicationException, while
 * the other ComBridge methods only report the inactivity text.
 */
using System;
using KactusDiscovery;
using ComBridge.ServiceReference;
using System.ServiceModel;

namespace ComBridge
{
    /// <summary>
    /// The GUID and ProgID fix how COM clients find and create the class. AutoDual makes all its
    /// public methods, the Midas.IAppServer ones included, callable both early- and late-bound.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.GuidAttribute("681547A1-C3D0-46E6-91F8-CEE45CD36382")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ProgId("KNmIcPslBD.KNmIcPsl")]
    public class ServiceBridge : IServiceBridge, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Replaced on every Set_Appserver call. A reconnect aborts the old channel and builds a
        /// new one here.
        /// </summary>
        private IBridgeService com;
        /// <summary>
        /// Login payload saved by ProgramLogin. InicializaServer sends it again after every
        /// reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of the login that InicializaServer repeats.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from the repeated login. It becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// This and g_valueB hold the last Set_Appserver arguments, reused unchanged when
        /// InicializaServer rebuilds the channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// A null result is returned as DBNull.Value, so the COM caller receives a null variant
        /// rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null) return DBNull.Value;
                else return result;
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // above the retrying one. A fault reported by the service is passed on with its
                // own message only, and no reconnect happens.
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // On a transport failure the channel is rebuilt and the login replayed. If that
                // login returns 1, InicializaServer throws and the delta is not resent.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null) return DBNull.Value;
                else return result;
            }
            catch (System.TimeoutException to)
            {
                // The server may already have applied the delta, so it is not sent again.
                InicializaServer();
                // The COM text is the timeout's type name followed, with no separator, by the
                // inactivity text in Message, not by the exception's own message.
                throw new System.Runtime.InteropServices.COMException(to.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                // Any other exception becomes a COMException whose text is its full type name
                // joined directly to its message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The COM inputs are normalised before the call, because the contract takes Params as
        /// object[] and needs a non-null command.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // A DBNull Params becomes an empty string, so the wrapping below sends new object[] {
            // "" }.
            if (Params is DBNull) Params = "";
            object[] pParams;
            // An array is passed as it is, and any other value is wrapped. For example, Params = 5
            // becomes new object[] { 5 }.
            if ((Params is object[]) && (!(Params is DBNull))) pParams = (object[])Params;
            else
            {
                pParams = new object[1];
                pParams[0] = Params;
            }
            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                // Params is reset to an empty string after each successful call, so whatever the
                // service wrote back into pParams is not returned to the COM caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData); Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here is handled like a transport failure: the
                // channel is rebuilt, the login repeated and the records fetched again.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData); Params = "";
                return result;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pData;
            // This cast runs before the try. A non-array, non-DBNull Data therefore throws
            // InvalidCastException directly, not a COMException.
            if (!(Data is DBNull)) pData = (object[])Data;
            else
            {
                pData = new object[1];
                // DBNull becomes a one-element array holding an empty string, the same shape
                // Generic uses.
                pData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // This is a single resend after reconnecting. It sits outside the try, so a second
                // failure is not remapped.
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (System.TimeoutException to)
            {
                // Unlike AS_GetRecords, a timeout here is not retried. The client gets the
                // inactivity text and must log in again.
                throw new System.Runtime.InteropServices.COMException(to.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Follows the AS_DataRequest pattern: one resend after a transport failure, and on timeout
        /// only the inactivity text without reconnecting.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException to)
            {
                throw new System.Runtime.InteropServices.COMException(to.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames. OwnerData travels by ref in both directions.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException to)
            {
                throw new System.Runtime.InteropServices.COMException(to.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames, with Row passed through untouched.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException to)
            {
                throw new System.Runtime.InteropServices.COMException(to.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // AS_Execute is the only AS_ method that never reconnects. A transport failure is
                // reported with its own message, and com is left as it is.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException to)
            {
                throw new System.Runtime.InteropServices.COMException(to.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        #region Métodos propios de ServiceBridge
        /// <summary>
        /// Inactivity text shown to COM clients after timeouts and, in most ComBridge methods,
        /// after transport failures. It is appended to the exception's type name.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Leaves com null, so calling any service method before Set_Appserver fails with a
        /// NullReferenceException that the catch-all turns into a COMException.
        /// </summary>
        public ServiceBridge()
        {
        }

        /// <summary>
        /// Rebuilds com from the saved Set_Appserver arguments, then replays the saved login. A
        /// result of 1 throws with the service's error text. A login that itself hits a transport
        /// failure or timeout returns 0, which this method accepts, so the caller goes on to
        /// resend.
        /// </summary>
        private void InicializaServer() //Soluciona el bug de no conocer la desconexion
        {
            Set_Appserver(g_valueA, g_valueB);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Abort tears down the old channel without the closing handshake that Close would
            // attempt, and Close throws on a faulted channel.
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IBridgeService>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel would throw, so a faulted channel is aborted. Any
                // other state is closed, which ends the session normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            //Guardo la data por si hay que re-inicializar
            g_data_in = p_data_in;
            try
            {
                // p_data_in must be an object[]. Any other variant fails this cast inside the try
                // and arrives at the caller as a COMException.
                object[] arrayObject = (object[])p_data_in; object[] pDataOUT;
                int result = com.ProgramLogin(arrayObject, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return result;
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Transport failures and timeouts do not throw here. The caller gets 0, out data 0
                // and the exception text, and InicializaServer treats that as success because it
                // only checks for 1.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex1)
            {
                p_data_out = 0;
                p_txtError = ex1.Message;
                return 0;
            }
            catch (Exception e)
            {
                // Unlike most other methods, this text carries no type-name prefix.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        #endregion

        #region Métodos propios del ComBridge

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrayObject;
            // DBNull becomes new object[] { "" }. Any other value must be an object[], and that
            // cast runs before the try, so a mismatch is not turned into a COMException.
            if (pDataIN is DBNull)
            {
                arrayObject = new object[1];
                arrayObject[0] = "";
            }
            else arrayObject = (object[])pDataIN;
            try
            {
                object[] pDataOUTAux;
                int result = com.Generic(arrayObject, out pDataOUTAux);
                pDataOUT = pDataOUTAux;
                return result;
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect happens here. com stays as it is until Set_Appserver or one of the
                // retrying methods replaces it.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex1)
            {
                throw new System.Runtime.InteropServices.COMException(ex1.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // From here on, the ComBridge methods put two spaces between the type name and the
                // text, unlike Generic and the AS_ methods.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex1)
            {
                throw new System.Runtime.InteropServices.COMException(ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex1)
            {
                throw new System.Runtime.InteropServices.COMException(ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(
            object pArrPrograma,
            string pStParams,
            string pStTipUsua,
            string pStCodUsua,
            out object pDataOUT)
        {
            try
            {
                // A non-array pArrPrograma fails this cast inside the try, so the caller sees a
                // COMException whose text begins with System.InvalidCastException.
                object[] arrayObject = (object[])pArrPrograma; object[] pDataOUTAux;
                com.BuscarPathProgramaArreglo(arrayObject, pStParams, pStTipUsua, pStCodUsua, out pDataOUTAux);
                pDataOUT = pDataOUTAux;
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex1)
            {
                throw new System.Runtime.InteropServices.COMException(ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's int unchanged. No failure here triggers a reconnect.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arrayObject = (object[])pDataIN;
                return com.GenerarRMT(arrayObject);
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex1)
            {
                throw new System.Runtime.InteropServices.COMException(ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arrayObject = (object[])pDataIN;
                // The call has no result, so success means only that no exception was thrown.
                com.AsignaEmpresa(arrayObject);
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex1)
            {
                throw new System.Runtime.InteropServices.COMException(ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arrayObject = (object[])pDataIN; object[] pDataOUTAux;
                int result = com.EjecutarSQL(arrayObject, out pDataOUTAux, out pStError);
                pDataOUT = pDataOUTAux;
                return result;
            }
            catch (System.ServiceModel.FaultException eLog)
            {
                throw new System.Runtime.InteropServices.COMException(eLog.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // EjecutarSQL is the only ComBridge method that logs in again after a transport
                // failure or timeout. Only a transport failure is retried once: after a timeout
                // the statement may already have run, so it is not sent again.
                InicializaServer();
                // The input is cast again because the locals of the try block are out of scope in
                // this catch.
                object[] arrayObject = (object[])pDataIN; object[] pDataOUTAux;
                int result = com.EjecutarSQL(arrayObject, out pDataOUTAux, out pStError);
                pDataOUT = pDataOUTAux;
                return result;
            }
            catch (System.TimeoutException ex1)
            {
                // Reconnecting before throwing leaves a fresh, logged-in channel for the caller's
                // next call. If that login returns 1, its COMException replaces the timeout one.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex1.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion
    }
}
