// Stand-in for the application server, not the real one (a back end with its database that can't
// be had here). It serves the library's ILoginServiceContract and answers each call from its
// inputs; it runs no SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using LoginBridge.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : ILoginServiceContract
    {
        static string user, password;
        string signedInUser, company;
        readonly List<string> providers = new List<string>();

        /// <summary>Opens the stand-in on net.tcp://localhost:port/, accepting one user and password.</summary>
        public static ServiceHost Host(int port, string user, string password)
        {
            AppServerService.user = user;
            AppServerService.password = password;
            var host = new ServiceHost(typeof(AppServerService), new Uri("net.tcp://localhost:" + port + "/"));
            host.AddServiceEndpoint(typeof(ILoginServiceContract), new NetTcpBinding(SecurityMode.None), "");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Host(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("AppServer stand-in listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        static string Text(object value)
        {
            return value is object[] items ? "[" + string.Join(",", items.Select(Text)) + "]" : Convert.ToString(value);
        }

        /// <summary>Prints the operation and its inputs, and returns those inputs as one text.</summary>
        static string Log(string operation, params object[] inputs)
        {
            string text = string.Join(" ", inputs.Select(Text));
            Console.WriteLine(operation + " " + text);
            return text;
        }

        string Call(string operation, params object[] inputs)
        {
            string text = Log(operation, inputs);
            if (signedInUser == null) throw new FaultException("Inicie sesion antes de llamar a " + operation);
            return text;
        }

        string Midas(string operation, string ProviderName, params object[] inputs)
        {
            string text = Call(operation, new object[] { ProviderName }.Concat(inputs).ToArray());
            if (!providers.Contains(ProviderName)) providers.Add(ProviderName);
            return text;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", pDataIN);
            if (Text(pDataIN[0]) == user && Text(pDataIN[1]) == password)
            {
                signedInUser = user;
                pDataOUT = new object[] { user };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave incorrectos";
            return 1;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
            company = Text(pDataIN[0]);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(programa => (object)(company + "/" + Text(programa) + " " + pStParams)).ToArray();
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN);
            string sql = Text(pDataIN[0]);
            if (sql == "")
            {
                pDataOUT = new object[0];
                pStError = "Texto SQL vacio";
                return 1;
            }
            pDataOUT = new object[] { sql };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Midas("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Count;
            return Midas("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Midas("AS_DataRequest", ProviderName, (object)Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Midas("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Midas("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = Midas("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }
    }
}
