// The desktop client's part: create KFdDisre (by ProgId under COM, directly here), open the
// channel, log in, keep a data packet, read it back and print what came back.
// Usage: mono Example.exe <host> <port> <user> <password>
using System;
using KFdDisreBD;

namespace Example
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (KFdDisre server = new KFdDisre())
            {
                server.Set_Appserver(args[0], args[1]);

                object dataOut;
                string error;
                int result = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + result + " " + (result == 0 ? string.Join(", ", (object[])dataOut) : error));

                int errors, records;
                object ownerData = null, parameters = DBNull.Value;
                server.AS_ApplyUpdates("Clientes", new byte[] { 1, 2, 3 }, -1, out errors, ref ownerData);
                byte[] packet = (byte[])server.AS_GetRecords("Clientes", -1, out records, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: RecsOut " + records + ", packet " + BitConverter.ToString(packet));
            }
        }
    }
}
