// Stand-in for the application server, which is not rebuilt here: a console program that hosts a
// plain implementation of the contract IKFdDisreWCF on net.tcp, so that KFdDisre's calls run.
// Each session keeps its own data packets and company; nothing outlives the session.
// Start: mono AppServer.exe <port>; it listens at net.tcp://localhost:<port>/KFdDisreWCF.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KFdDisreBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKFdDisreWCF
    {
        readonly Dictionary<string, byte[]> packets = new Dictionary<string, byte[]>();
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
        string company = "";

        byte[] Packet(string ProviderName)
        {
            byte[] packet;
            if (!packets.TryGetValue(ProviderName ?? "", out packet))
                throw new FaultException("Unknown provider: " + ProviderName);
            return packet;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            if (string.IsNullOrEmpty(ProviderName) || !(Delta is byte[]))
                throw new FaultException("A provider name and a data packet (byte[]) are required");
            packets[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            if (CommandText == null)
                throw new FaultException("CommandText is null");
            byte[] packet = Packet(ProviderName);
            parameters[ProviderName] = string.Join(",", Params);
            RecsOut = packet.Length;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Packet(ProviderName);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Packet(ProviderName);
            string kept;
            return parameters.TryGetValue(ProviderName, out kept) ? kept : "";
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Packet(ProviderName);
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Packet(ProviderName);
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("CommandText is empty");
            parameters[ProviderName] = Convert.ToString(Params);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[0];
            if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "User and password are required";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], company };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("The program code is empty");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (object)(company + "/" + pStTipUsua + "/" + p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
                throw new FaultException("The SQL text is empty");
            pDataOUT = pDataIN.Skip(1).ToArray();
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        public static string Start(int port)
        {
            string address = "net.tcp://localhost:" + port + "/KFdDisreWCF";
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKFdDisreWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return address;
        }

        static void Main(string[] args)
        {
            Console.WriteLine("AppServer listening on " + Start(int.Parse(args[0])));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
