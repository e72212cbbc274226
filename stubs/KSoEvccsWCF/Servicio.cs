// Plain stand-in for the application server that KSoEvccs talks to: no database and no business
// rules. It hosts IKSoEvccsWCF on the endpoint in its App.config, one instance per session, prints
// one line for each call it receives and answers from the call's inputs and the session's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSoEvccsBD.ServiceReference;

namespace KSoEvccsWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : IKSoEvccsWCF
    {
        string usuario;
        string empresa;
        string programa;
        readonly List<string> proveedores = new List<string>();

        static void Main()
        {
            using (ServiceHost host = new ServiceHost(typeof(Servicio)))
            {
                host.Open();
                Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            if (arreglo != null) { return "{" + string.Join(", ", arreglo.Select(Texto)) + "}"; }
            return valor is string ? "\"" + valor + "\"" : Convert.ToString(valor);
        }

        /// <summary>
        /// Prints the call with its inputs and the session's state. Every call but ProgramLogin
        /// needs a session that has logged in.
        /// </summary>
        void Llamada(string nombre, params object[] entradas)
        {
            Console.WriteLine("[" + usuario + "/" + empresa + "/" + programa + "] " + nombre + "(" + string.Join(", ", entradas.Select(Texto)) + ")");
            if (usuario == null && nombre != "ProgramLogin") { throw new FaultException("La sesión no ha ingresado: llame ProgramLogin"); }
        }

        string Proveedor(string nombre)
        {
            if (!proveedores.Contains(nombre)) { proveedores.Add(nombre); }
            return nombre + ": ";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("ProgramLogin", (object)pDataIN);
            string usuarioIN = Convert.ToString(pDataIN == null ? null : pDataIN.FirstOrDefault());
            if (usuarioIN == "")
            {
                pDataOUT = new object[0];
                pStError = "Falta el usuario";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario, OperationContext.Current.SessionId };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
            programa = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", (object)pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", (object)pDataIN);
            if (string.IsNullOrWhiteSpace(Convert.ToString(pDataIN.FirstOrDefault())))
            {
                pDataOUT = new object[0];
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Count;
            return Proveedor(ProviderName) + CommandText + " " + Texto(Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName, Data);
            return Proveedor(ProviderName) + Texto(Data);
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName, OwnerData);
            return Proveedor(ProviderName) + Texto(OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Proveedor(ProviderName) + RequestType + " " + Texto(Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = Proveedor(ProviderName) + CommandText + " " + Texto(Params);
        }
    }
}
