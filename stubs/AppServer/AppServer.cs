// Stand-in for the application server, not the real one: it hosts IAppServerWcf over netTcpBinding
// without security, writes one line for each call and answers each call from what it got.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KBiHvextBD.ServiceReference;

namespace AppServer
{
    // Exception details are included so that Mono, too, sends a FaultException's own text.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IAppServerWcf
    {
        /// <summary>Data packet of each provider, as AS_ApplyUpdates last stored it.</summary>
        readonly Dictionary<string, object> providers = new Dictionary<string, object>();

        public static ServiceHost Open(AppServer server, string address)
        {
            var host = new ServiceHost(server);
            host.AddServiceEndpoint(typeof(IAppServerWcf), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            var host = Open(new AppServer(), args[0]);
            Console.WriteLine("Listening at " + args[0] + "; Enter stops.");
            Console.ReadLine();
            host.Close();
        }

        static void Log(string call, params object[] args)
        {
            Console.WriteLine(call + "(" + string.Join(", ", args.Select(Text)) + ")");
        }

        static string Text(object value)
        {
            if (value is byte[] bytes)
                return "byte[" + bytes.Length + "]";
            if (value is object[] array)
                return "{" + string.Join(", ", array.Select(Text)) + "}";
            if (value is string)
                return "\"" + value + "\"";
            return value == null ? "null" : value.ToString();
        }

        object Provider(string name)
        {
            object data;
            if (!providers.TryGetValue(name ?? "", out data))
                throw new FaultException("Unknown provider: " + name);
            return data;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            providers[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return Provider(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            Provider(ProviderName);
            return Text(Data);
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            return string.Join(",", providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            Provider(ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Provider(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Provider(ProviderName);
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("Empty command text for provider: " + ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            string user = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            pDataOUT = new object[] { user };
            pStError = string.IsNullOrEmpty(user) ? "Login refused: no user given" : "";
            return string.IsNullOrEmpty(user) ? 1 : 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(pStCodUsua + "/" + program + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public int DiviPol(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Log("DiviPol", (object)pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }
    }
}
