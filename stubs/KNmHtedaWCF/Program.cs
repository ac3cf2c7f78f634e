// Stand-in for the back end's application server (not rebuilt here): a console program that serves
// IKNmHtedaWCF on net.tcp, one instance per client session, and computes its answers from what it gets.
// Run: mono KNmHtedaWCF.exe [port]   (port 8523 when none is given)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;
using KNmHtedaBD.ServiceReference;

namespace KNmHtedaWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmHtedaWCF : IKNmHtedaWCF
    {
        // Providers are shared by all sessions: name -> rows, name -> params.
        static readonly Dictionary<string, List<object>> Rows = new Dictionary<string, List<object>>();
        static readonly Dictionary<string, object> Params = new Dictionary<string, object>();

        string user;
        string company;

        static void Log(string operation, params object[] args)
        {
            Console.WriteLine(operation + " " + string.Join(" ", args.Select(Show)));
        }

        static string Show(object value)
        {
            object[] items = value as object[];
            if (items != null)
            {
                return "[" + string.Join(", ", items.Select(Show)) + "]";
            }
            return value == null ? "null" : value.ToString();
        }

        void RequireUser()
        {
            if (user == null)
            {
                throw new FaultException("No user has logged in on this session");
            }
        }

        List<object> Provider(string name)
        {
            RequireUser();
            List<object> rows;
            if (!Rows.TryGetValue(name, out rows))
            {
                throw new FaultException("Unknown provider: " + name);
            }
            return rows;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            RequireUser();
            lock (Rows)
            {
                if (!Rows.ContainsKey(ProviderName))
                {
                    Rows[ProviderName] = new List<object>();
                }
                Rows[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (Rows)
            {
                List<object> rows = Provider(ProviderName);
                object[] records = (Count == -1 ? rows : rows.Take(Count)).ToArray();
                RecsOut = records.Length;
                return records;
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Log("AS_DataRequest", ProviderName, Data);
            lock (Rows)
            {
                Provider(ProviderName);
            }
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Log("AS_GetProviderNames");
            RequireUser();
            lock (Rows)
            {
                return string.Join(",", Rows.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Log("AS_GetParams", ProviderName, OwnerData);
            lock (Rows)
            {
                Provider(ProviderName);
                object value;
                Params.TryGetValue(ProviderName, out value);
                return value;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Log("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            lock (Rows)
            {
                return Provider(ProviderName)[Convert.ToInt32(Row)];
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            lock (Rows)
            {
                Provider(ProviderName);
                KNmHtedaWCF.Params[ProviderName] = Params;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            string name = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (name == "")
            {
                pDataOUT = new object[0];
                pStError = "The user is empty";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            RequireUser();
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
            RequireUser();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            RequireUser();
            pDataOUT = pArrPrograma.Select(code => (object)(company + "/" + code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            RequireUser();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
            RequireUser();
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            RequireUser();
            if (Convert.ToString(pDataIN[0]) == "")
            {
                pDataOUT = new object[0];
                pStError = "The statement is empty";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }

    // Mono's dispatcher drops the contract's [ServiceKnownType]: every operation's serializer knows object[] here.
    class ObjectArraySerializerBehavior : DataContractSerializerOperationBehavior
    {
        public ObjectArraySerializerBehavior(OperationDescription operation) : base(operation) { }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, knownTypes.Concat(new[] { typeof(object[]) }));
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, knownTypes.Concat(new[] { typeof(object[]) }));
        }
    }

    // Mono's faults carry no RelatesTo header: this one does, so the client matches it to its call.
    class FaultToCaller : IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Sender"), error.Message), "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8523";
            ServiceHost host = new ServiceHost(typeof(KNmHtedaWCF));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmHtedaWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KNmHtedaWCF");
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new ObjectArraySerializerBehavior(operation));
            }
            host.Open();
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(new FaultToCaller());
            }
            Console.WriteLine("KNmHtedaWCF listening on " + endpoint.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
