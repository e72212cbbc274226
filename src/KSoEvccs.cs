/*
 * Exposes a WCF client to COM callers: the service methods each pass their arguments to the
 * matching operation on one channel held in com. They turn COM variants such as DBNull or a single
 * value into the object[] arrays the contract takes, and they hand results back through return
 * values, out and ref parameters. Set_Appserver must run first to build the channel. ProgramLogin
 * then stores its input, so that every AS_ method except AS_Execute can react to a
 * CommunicationException by calling InicializaServer, which rebuilds the channel, logs in again
 * with the stored values and repeats the call once. Service faults, timeouts and other exceptions
 * reach the caller as COMException, several of them with the stored inactivity message in place of
 * their own text.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KactusDiscovery;
using KSoEvccsBD.ServiceReference;

namespace KSoEvccsBD
{ 
    /// <summary>
    /// The fixed Guid and ProgId are what COM registration and CreateObject-style lookups bind to,
    /// so changing either breaks clients already registered against them. AutoDual exposes the
    /// class's public members to both early- and late-bound callers.
    /// </summary>
    [Guid("41E7B0CA-AA41-46D8-9CDC-B35186FAECAA")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KSoEvccsBD.KSoEvccs")]
    [ComVisible(true)]
    public class KSoEvccs : IKSoEvccs, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// The inactivity text ("idle time exceeded, please log in again") replaces the exception's
        /// own message for timeouts in every method except ProgramLogin, and also for communication
        /// errors in the general methods from Generic down to EjecutarSQL.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region Appserver
        /// <summary>
        /// The FaultException clause must stay above CommunicationException, since a fault is a
        /// kind of CommunicationException and would otherwise trigger a reconnect instead of being
        /// reported.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object results = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a Null variant
                // rather than an empty object reference.
                if (results == null) { return System.DBNull.Value; } else { return results; }
                
            }
            catch (FaultException E) //Error por lógica funcional
            { throw new System.Runtime.InteropServices.COMException(E.Message); }
            catch (CommunicationException) //Error por comunicación con el servidor
            {
                // An exception thrown by the reconnect or by the repeated call is not caught by
                // the sibling clauses of this try, so it leaves the method as it is, without the
                // COMException wrapping.
                InicializaServer();
                object results =  this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (results == null) { return System.DBNull.Value; } else { return results; }
            }
            catch (TimeoutException E) //Error por agotamiento del tiempo de espera
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message); }
            catch (Exception E)
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message); }
        }


        /// <summary>
        /// If Set_Appserver has not run, com is null, and the resulting NullReferenceException is
        /// reported through the last clause as a COMException that starts with its type name; the
        /// same holds for every wrapped call here.
        /// </summary>
        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null) {CommandText = "";};
            if (Params is DBNull) { Params = ""; }
            object[] Parametros;
            // Any non-array value is wrapped into a one-element array. For example, DBNull becomes
            // "" and then [""]; null becomes [null]; a passed object[] {1, 2} goes through
            // unchanged.
            if (Params is object[] && !(Params is DBNull))
            {
                Parametros = (object[])Params;
            }
            else
            {
                Parametros = new object[1]; Parametros[0] = Params;
            }
            try
            {
                // Parametros is passed by ref, but whatever the service writes back into it is not
                // copied to Params.
                object results = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = ""; //Para no mandar basura al lado cliente
                return results;

            }
            catch (FaultException E) //Error por lógica funcional
            { throw new System.Runtime.InteropServices.COMException(E.Message); }
            catch (CommunicationException) //Error por comunicación con el servidor
            {
                InicializaServer();
                object results = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Parametros, ref OwnerData);
                Params = ""; //Para no mandar basura al lado cliente
                return results;
            }
            catch (TimeoutException E) //Error por agotamiento del tiempo de espera
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message); }
            catch (Exception E)
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message); }
}


        /// <summary>
        /// The cast to object[] happens before the try, so a Data value that is neither DBNull nor
        /// an array raises an InvalidCastException that reaches the caller without being turned
        /// into a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Parametros;
            if (!(Data is DBNull))
            {
                Parametros = (object[])Data;
            }
            else
            {
                // DBNull is sent as the one-element array [""].
                Parametros = new object[1]; Parametros[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (FaultException E) //Error por lógica funcional
            { throw new System.Runtime.InteropServices.COMException(E.Message); }
            catch (CommunicationException) //Error por comunicación con el servidor
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Parametros);
            }
            catch (TimeoutException E) //Error por agotamiento del tiempo de espera
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message); }
            catch (Exception E)
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message); }
        }


        /// <summary>
        /// If the list of providers cannot be fetched because of a communication error, the method
        /// reconnects and asks once more.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException E) //Error por lógica funcional
            { throw new System.Runtime.InteropServices.COMException(E.Message); }
            catch (CommunicationException) //Error por comunicación con el servidor
            {
                InicializaServer(); 
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException E) //Error por agotamiento del tiempo de espera
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message); }
            catch (Exception E)
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message); }

        }


        /// <summary>
        /// OwnerData flows both ways by ref, so changes made by the service are visible to the COM
        /// caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException E) //Error por lógica funcional
            { throw new System.Runtime.InteropServices.COMException(E.Message); }
            catch (CommunicationException) //Error por comunicación con el servidor
            {
                InicializaServer(); 
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException E) //Error por agotamiento del tiempo de espera
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message); }
            catch (Exception E)
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message); }

        }


        /// <summary>
        /// Row is forwarded as a plain object, without the array conversion the other AS_ methods
        /// apply.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
              return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException E) //Error por lógica funcional
            { throw new System.Runtime.InteropServices.COMException(E.Message); }
            catch (CommunicationException) //Error por comunicación con el servidor
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException E) //Error por agotamiento del tiempo de espera
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message); }
            catch (Exception E)
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message); }

        }


        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException E) //Error por lógica funcional
            { throw new System.Runtime.InteropServices.COMException(E.Message); }
            catch (CommunicationException E) //Error por comunicación con el servidor
            {
                // Unlike the other AS_ methods, a communication error here is not retried; it is
                // rethrown with its own message.
                throw new System.Runtime.InteropServices.COMException(E.Message); 
            }
            catch (TimeoutException E) //Error por agotamiento del tiempo de espera
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message); }
            catch (Exception E)
            { throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message); }

        }

        #endregion

        #region Métodos WCF
        /// <summary>
        /// Call after Set_Appserver; a return of 0 is the success value that InicializaServer
        /// checks.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is saved before the call so that InicializaServer can later repeat
                // this login on a fresh channel.
                g_data_in = p_data_in;
                object[] pDataOUT;
                // The cast to object[] is inside the try, so a DBNull or other non-array input
                // ends in the last clause as a COMException carrying only the message.
                int Result = com.ProgramLogin((object[])p_data_in, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return Result;

            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.ServiceModel.CommunicationException E)
            {
                // A communication error is not retried here, because InicializaServer itself calls
                // this method.
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.TimeoutException E)
            {
                // A timeout is not thrown. It is returned as -1, not the success code 0, with the
                // exception message in p_txtError and the number 0 in p_data_out.
                p_data_out = 0;
                p_txtError = E.Message;
                
                return -1;
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message); 
            }
        }

        /// <summary>
        /// Same DBNull-to-[""] conversion as AS_DataRequest, and likewise the cast runs outside the
        /// try.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIN_;
            if (pDataIN is DBNull)
            {
                pDataIN_ = new object[1];
                pDataIN_[0] = "";
            }
            else
            {
                pDataIN_ = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUT_;
                int Result = com.Generic(pDataIN_, out pDataOUT_);
                pDataOUT = pDataOUT_;
                return Result;
            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.ServiceModel.CommunicationException E)
            {
                // The original text of the communication error is dropped: the caller sees the
                // exception's full type name followed by the inactivity message.
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message);
            }
            catch (System.TimeoutException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + Message);
            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + E.Message);
            }
        }

        /// <summary>
        /// Returns the date and time reported by the service.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.ServiceModel.CommunicationException E)
            {
                // Two spaces separate the type name from the inactivity text, for example
                // "System.TimeoutException  El tiempo de inactividad...".
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message); 

            }
            catch (System.TimeoutException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message);

            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + E.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                 this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.ServiceModel.CommunicationException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message); 

            }
            catch (System.TimeoutException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message);

            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + E.Message);
            }
        }

        /// <summary>
        /// The pArrPrograma cast is inside the try, so a non-array argument comes back as a
        /// COMException with the type name and message.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOUT_;
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUT_);
                // The object[] result is returned to COM as a plain object.
                pDataOUT = pDataOUT_;

            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.ServiceModel.CommunicationException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message); 

            }
            catch (System.TimeoutException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message);

            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + E.Message);
            }
        }

        /// <summary>
        /// Passes the service's integer result back unchanged.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.ServiceModel.CommunicationException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message); 

            }
            catch (System.TimeoutException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message);

            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + E.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            catch (System.ServiceModel.CommunicationException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message); 

            }
            catch (System.TimeoutException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message);

            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + E.Message);
            }
        }


        /// <summary>
        /// On success both outputs come from the service. On any exception neither is set, because
        /// the method throws.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOUT_;
                int Result = com.EjecutarSQL((object[])pDataIN, out pDataOUT_, out pStError);
                pDataOUT = pDataOUT_;
                return Result;
            }
            catch (System.ServiceModel.FaultException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.Message);
            }
            
            catch (System.ServiceModel.CommunicationException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message); 

            }
            catch (System.TimeoutException E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + Message);

            }
            catch (System.Exception E)
            {
                throw new System.Runtime.InteropServices.COMException(E.GetType().FullName + "  " + E.Message);
            }
        }



        #endregion

        /// <summary>
        /// The single channel shared by every call. It is replaced only by Set_Appserver and left
        /// as it is after Dispose.
        /// </summary>
        private IKSoEvccsWCF com;

        public KSoEvccs()
        {
        }

        /// <summary>
        /// These fields hold the last credentials and login input so that InicializaServer can
        /// replay them. The out and error fields only receive the results of those replays.
        /// </summary>
        object g_data_in;
	    object g_data_out;
	    string g_Txterror;
	    string g_userName;
        string g_password;

        /// <summary>
        /// Reconnecting needs Set_Appserver and ProgramLogin to have run earlier on this instance,
        /// since it reuses their stored arguments. A nonzero login result, a timeout included, is
        /// thrown with its error text.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_userName, g_password);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

       /// <summary>
       /// Each call builds a new channel and replaces the old one, which is aborted so that its
       /// connection is released.
       /// </summary>
       public void Set_Appserver(string valueA, string valueB)
        {
 	        // The credentials are stored before the channel is built, so if building it throws,
 	        // the new values are kept while com still holds the old channel.
 	        g_userName = valueA; g_password = valueB;
            IKSoEvccsWCF anterior = this.com;
            this.com = new ServiceWrapper<IKSoEvccsWCF>(valueA, valueB).Channel;
            // The old channel is aborted only after the new one is in place.
            if (anterior != null) { ((System.ServiceModel.IClientChannel)anterior).Abort(); }
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted rather than closed, because Close on a faulted WCF channel
        /// throws. A healthy one is closed gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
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

    /// <summary>
    /// The COM-visible interface lists Set_Appserver, login and the general methods; the AS_
    /// methods are not declared here and reach callers through the class's other interfaces.
    /// </summary>
    [ComVisible(true)]
    [Guid("7E099F61-8C3F-400F-AFBF-A77E09DDF76E")]
    public interface IKSoEvccs
    {
        /// <summary>
        /// Establece los valores correspondientes para la autenticación del sistema de Discovery y Actualizar
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        #region Métodos generales

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        #endregion
    }
}
