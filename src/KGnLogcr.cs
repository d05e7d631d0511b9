using System;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace LoginBridge
{
    /// <summary>
    /// COM-visible bridge that forwards ILoginClient and Midas.IAppServer calls over one WCF
    /// session channel, signs in again after some transport failures and reports every error to the
    /// COM caller as a COMException.
    /// </summary>
    [Guid("CAED6D0A-EC36-49D6-8E3C-441D158C2F61")]
    [ProgId("KGnLogcrBD.KGnLogcr")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KGnLogcr : ILoginClient, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text shown to the COM caller in place of the transport error when a call fails by
        /// timeout or, in some methods, by communication failure.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Replaced as a whole by Set_Appserver, so all calls after a reconnect use the new
        /// channel; the old channel is aborted there.
        /// </summary>
        ServiceReference.ILoginServiceContract com;
        /// <summary>
        /// Last login payload given to ProgramLogin, kept so InicializaServer can sign in again
        /// with the same data after a reconnect.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Kept from the last Set_Appserver call so InicializaServer can rebuild the channel with
        /// the same values.
        /// </summary>
        string g_host;
        string g_port;

        public KGnLogcr()
        {
        }

        /// <summary>
        /// Rebuilds the channel and repeats the last login. The contract needs a session, so a new
        /// channel has no login state until ProgramLogin runs again. A result of 1 from
        /// ProgramLogin is raised as a COMException carrying the server's error text.
        /// </summary>
        private void InicializaServer()
        {
            // Must run before ProgramLogin, since ProgramLogin calls through com and needs the new
            // channel.
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Must be called before any other member; until then com is null. The two values are
        /// stored so a reconnect can rebuild the same channel.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            if (com != null) ((System.ServiceModel.IClientChannel)com).Abort();
            com = new ServiceWrapper<ServiceReference.ILoginServiceContract>(host, port).Channel;
            ((System.ServiceModel.IClientChannel)com).Faulted += OnChannelFaulted;
        }

        #region Midas.IAppServer Members

        /// <summary>
        /// On a communication failure or a timeout this signs in again and reports Message without
        /// applying the delta again, since the server may already have applied it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object RecsOut = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM caller receives an empty variant
                // instead of a null object.
                if (RecsOut == null) return DBNull.Value;
                return RecsOut;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // A server fault keeps only its message text, with no type-name prefix.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                InicializaServer();
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex2)
            {
                InicializaServer();
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }

        /// <summary>
        /// Params must reach the contract as object[]; a single value is wrapped in a one-element
        /// array. After every successful call Params comes back to the caller as an empty string,
        /// not as the returned array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] Arrparam;
            if (CommandText == null) CommandText = "";
            // DBNull is replaced by an empty string, so it reaches the server as a one-element
            // array holding "".
            if (Params is DBNull) Params = "";
            // The DBNull check is always true here, because DBNull was already replaced above.
            if (Params is object[] && Params != DBNull.Value) Arrparam = (object[])Params;
            else
            {
                Arrparam = new object[1];
                Arrparam[0] = Params;
            }
            try
            {
                object RecsOutt = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Arrparam, ref OwnerData);
                // Any values written into Arrparam by the server are dropped here.
                Params = "";
                return RecsOutt;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object RecsOutt = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Arrparam, ref OwnerData);
                Params = "";
                return RecsOutt;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object RecsOutt = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Arrparam, ref OwnerData);
                Params = "";
                return RecsOutt;
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]. Any other type fails the cast before the try block,
        /// so that error escapes unwrapped instead of becoming a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Arrdata;
            if (Data is DBNull)
            {
                Arrdata = new object[1];
                // DBNull is sent as a one-element array holding "" rather than as null.
                Arrdata[0] = "";
            }
            else Arrdata = (object[])Data;
            try
            {
                return com.AS_DataRequest(ProviderName, Arrdata);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only a communication failure triggers the new sign-in; a timeout is reported to
                // the caller with Message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Arrdata);
            }
            catch (System.TimeoutException ex2)
            {
                // The COM error text is the exception type name followed directly by Message, with
                // no separator.
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex2)
            {
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex2)
            {
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex2)
            {
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.GetType().FullName + ex3.Message);
            }
        }

        /// <summary>
        /// No retry here: every failure is raised to the caller, and a communication failure keeps
        /// its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + ex4.Message);
            }
        }
        #endregion

        /// <summary>
        /// Stores p_data_in before the cast, so a later reconnect repeats this login even if this
        /// call fails. Transport errors return 1 with the error text instead of throwing, so
        /// InicializaServer raises them as a failed sign-in.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // p_data_in must be an object[]; anything else ends in the general handler as a
                // COMException.
                object[] ldata_inns = (object[])p_data_in;
                object[] ldata_out;
                int lret = com.ProgramLogin(ldata_inns, out ldata_out, out p_txtError);
                p_data_out = ldata_out;
                return lret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // The output is set to 0 rather than null so the COM caller receives a defined
                // value.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex2)
            {
                p_data_out = 0;
                p_txtError = ex2.Message;
                return 1;
            }
            catch (Exception ex3)
            {
                throw new COMException(ex3.Message);
            }
        }

        /// <summary>
        /// DBNull is sent as a one-element array holding ""; any other input must be an object[],
        /// and a bad cast fails before the try block.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] ldata_inns;
            if (pDataIN is DBNull)
            {
                ldata_inns = new object[1];
                ldata_inns[0] = "";
            }
            else ldata_inns = (object[])pDataIN;
            try
            {
                object[] ldata_out;
                int lret = com.Generic(ldata_inns, out ldata_out);
                pDataOUT = ldata_out;
                return lret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + ex4.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                // In these methods the type name and Message are joined by two spaces.
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma;
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] ldata_inns = (object[])pDataIN;
                return com.GenerarRMT(ldata_inns);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] ldata_inns = (object[])pDataIN;
                com.AsignaEmpresa(ldata_inns);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex3)
            {
                throw new COMException(ex3.GetType().FullName + "  " + Message);
            }
            catch (Exception ex4)
            {
                throw new COMException(ex4.GetType().FullName + "  " + ex4.Message);
            }
        }

        /// <summary>
        /// On a communication failure or a timeout this signs in again and reports Message without
        /// repeating the query, which may already have run on the server.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pData_inns = (object[])pDataIN;
                object[] pData_out;
                int lret = com.EjecutarSQL(pData_inns, out pData_out, out pStError);
                pDataOUT = pData_out;
                return lret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex2)
            {
                InicializaServer();
                throw new COMException(ex2.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex3)
            {
                InicializaServer();
                throw new COMException(ex3.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e) { }

        /// <summary>
        /// A channel in the Faulted state must be aborted, because Close on a faulted channel
        /// throws.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((System.ServiceModel.IClientChannel)this.com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)this.com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)this.com).Close();
                }
            }
        }
    }
}
