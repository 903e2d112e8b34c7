/*
 * Exposes a WCF session service to COM clients. Each public method forwards its arguments to the
 * channel held in com, converting COM-style object arguments into object[] where the service needs
 * them and turning caught exceptions into COMException. Set_Appserver must be called first to
 * create the channel. ProgramLogin stores its input so that InicializaServer can rebuild the
 * channel and log in again. The AS_ methods other than AS_Execute catch a CommunicationException,
 * reconnect through InicializaServer and repeat the call once, while the other methods only report
 * it. Dispose closes or aborts the current channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KFdDisreBD.ServiceReference;
using KactusDiscovery;

namespace KFdDisreBD
{
    /// <summary>
    /// The Guid and ProgId identify this class to COM clients that create it, so changing them
    /// leaves registered clients unable to find it. AutoDual also exposes the public members
    /// through a generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("A2393E1C-E299-4485-B240-14DB1A1A737C")]
    [ProgId("KFdDisreBD.KFdDisre")]
    public class KFdDisre : IKFdDisre, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service channel proxy shared by every forwarding method. It stays null until
        /// Set_Appserver runs, and a call before that throws NullReferenceException, which the last
        /// catch turns into a COMException.
        /// </summary>
        IKFdDisreWCF com;

        /// <summary>
        /// Appended to timeout errors outside ProgramLogin, and to communication errors from
        /// Generic onward. The COM client then sees the exception type plus this fixed inactivity
        /// text instead of the original message.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region "Declaracion de Variables"
        /// <summary>
        /// Last input given to ProgramLogin, kept so InicializaServer can log in again with the
        /// same data after a reconnect.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Outputs of the login replayed by InicializaServer. Only the error text is read, to build
        /// its exception.
        /// </summary>
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// Endpoint of the current channel, reused by InicializaServer.
        /// </summary>
        string g_host;
        string g_port;
        #endregion

        #region "AppServer"
        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, so the COM caller receives a null
                // variant rather than a null reference.
                return resultado == null ? DBNull.Value : resultado;
            }
            catch (FaultException fe)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // above the next one. Otherwise a fault raised by the service would trigger a
                // reconnect and a second attempt.
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and logs in again, then repeats the call once. An exception
                // from this repeat is not caught by the handlers of this try, so it reaches the
                // caller without the COMException wrapping.
                InicializaServer();
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return resultado == null ? DBNull.Value : resultado;
            }
            catch (System.TimeoutException timeout)
            {

                throw new COMException(timeout.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                // Any other exception, such as a NullReferenceException when Set_Appserver was
                // never called, becomes a COMException whose text is the type name followed
                // directly by the message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string rather than null command text.
            CommandText = CommandText == null ? "" : CommandText;

            // A DBNull from COM becomes an empty string, which the next line then wraps, so DBNull
            // is sent as { "" }.
            Params = Params is DBNull ? "" : Params;

            // The service expects object[]. A single value is wrapped, for example 5 becomes { 5 }.
            object[] ParamsObject = Params is object[] ? (object[])Params : new object[] { Params };

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsObject, ref OwnerData);
                // Whatever the service wrote back into ParamsObject is discarded. The caller's
                // Params always comes back as an empty string once a call succeeds.
                Params = "";
                return result;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect and repeat as in AS_ApplyUpdates, reusing the already
                // converted ParamsObject.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsObject, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException timeout)
            {
                throw new COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(String ProviderName, object Data)
        {
            // DBNull becomes { "" }. Any other value must already be object[], and because this
            // cast sits before the try, an InvalidCastException here reaches the caller without
            // conversion.
            object[] DataObject = !(Data is DBNull) ? (object[])Data : new object[] { ""};
            try
            {
                return com.AS_DataRequest(ProviderName, DataObject);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, DataObject);
            }
            catch (System.TimeoutException timeout)
            {
                throw new COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException timeout)
            {
                throw new COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(String ProviderName, ref object OwnerData)
        {
          
            try
            {
                // OwnerData is passed by reference, so values the service writes into it reach the
                // COM caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException timeout)
            {
                throw new COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(String ProviderName, object Row, int RequestType, ref object OwnerData)
        {
           
            try
            {
                // Row is passed through unconverted. The contract lists object[] as a known type,
                // so an object[] passed as Row can be serialized.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException timeout)
            {
                throw new COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(String ProviderName, String CommandText, ref object Params, ref object OwnerData)
        {
          
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException co)
            {
                // Unlike the other AS_ methods, a communication failure here is not retried, and
                // its own message is passed on.
                throw new COMException(co.Message);
            }
            catch (System.TimeoutException timeout)
            {
                throw new COMException(timeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "métodos públicos"
        /// <summary>
        /// Reconnect sequence used by the AS_ methods: it opens a new channel to the stored
        /// endpoint, then logs in again with the stored input. A nonzero login result stops the
        /// retry by throwing with the service's error text.
        /// </summary>
        private void InicializaServer()
        {
            // Set_Appserver also aborts the channel that failed, releasing its connection before
            // the new session starts.
            Set_Appserver(g_host, g_port);
            int intError = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);

            if (intError != 0)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Each call replaces the channel and aborts the old one, so its connection is released.
        /// The values are stored first so that a reconnect uses the same endpoint.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;

            IKFdDisreWCF old = com;
            // If building the new channel throws, com and the old channel stay in place, although
            // g_host and g_port already hold the new values.
            com = new ServiceWrapper<IKFdDisreWCF>(host,port).Channel;
            // On the first call there is no previous channel to abort.
            if (old != null)
            {
                ((IClientChannel)old).Abort();
            }
        }

        public int ProgramLogin(object p_data_in, 
                                out object p_data_out, 
                                out string p_txtError)
        {

            try
            {
                // Stored before the call, so a reconnect replays this input even when this login
                // fails.
                g_data_in = p_data_in;
                object[] data_out;
                // p_data_in must be an object[]. Any other type throws InvalidCastException, which
                // the last catch reports as a COMException carrying the message only.
                int resultInt = com.ProgramLogin((object[])p_data_in, out data_out, out p_txtError);
                p_data_out = data_out;

                return resultInt;

            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException com)
            {

                if (((IClientChannel)this.com).State != CommunicationState.Opened)
                {
                    throw new COMException(com.Message);
                }
              
                throw new COMException(com.Message);
            }
            catch (TimeoutException time)
            {
                // A timeout is not thrown. It returns -1, a failure code, with the timeout text
                // in p_txtError, and p_data_out is the integer 0 instead of an array.
                p_data_out = 0;
                p_txtError = time.Message;
                return -1;
            }
            catch (Exception ex)
            {

                // Unlike the other methods, the type name is not included here.
                throw new COMException(ex.Message);
            }
        }

        #endregion
        
        #region "Metodos"
        public int Generic(object pDataIN, out object pDataOUT)
        {          
            // DBNull is sent as { "" }. Otherwise pDataIN must already be object[], and this cast
            // sits outside the try, so an InvalidCastException is not converted.
            object[] DataIN = pDataIN is DBNull ? new object[1] {""} : (object[])pDataIN;

            try
            {
                object[] DataOUT;
                int resultInt = com.Generic(DataIN, out DataOUT);
                pDataOUT = DataOUT;
                return resultInt;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException com)
            {
                // From here on no method reconnects. A communication failure is reported with the
                // exception type and the inactivity text, and the original message is dropped.
                throw new COMException(com.GetType().FullName + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException com)
            {
                throw new COMException(com.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {            
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException com)
            {
                throw new COMException(com.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                object[] DataOUT;

                // pArrPrograma must be object[]. The result array is handed back to COM through
                // pDataOUT only when the call succeeds.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua ,out DataOUT);
                pDataOUT = DataOUT;
                
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }   
            catch (CommunicationException com)
            {
                throw new COMException(com.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public int  GenerarRMT(object pDataIN)
        {            
            try
            {
                // The cast sits inside the try, so a non-array argument becomes a COMException
                // naming InvalidCastException.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException com)
            {
                throw new COMException(com.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        public void AsignaEmpresa(object pDataIN)
        {

            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException com)
            {
                throw new COMException(com.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {            
            try
            {
                object[] DataOUT; 
                // pStError is filled by the service and returned alongside the integer result and
                // the output array.
                int intResult = com.EjecutarSQL((object[])pDataIN, out DataOUT, out pStError);
                pDataOUT = DataOUT; 
                return intResult;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException com)
            {
                throw new COMException(com.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException time)
            {
                throw new COMException(time.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        #endregion
        #region  "Other"
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A faulted channel must be aborted, because Close on it throws. Earlier channels were
        /// already aborted by Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            // Nothing is released when Set_Appserver was never called, since com is still null.
            if (com != null)
            {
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
        #endregion
    }
}
