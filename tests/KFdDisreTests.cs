/*
 * Runs KFdDisre against the in-process AppServerService, started once on a free loopback port
 * through the Lazy Port. Connect() logs in as a valid user and keeps a three-byte "Clientes"
 * packet, so each test starts with one known provider. Each assertion is built from what the
 * server code does with its input (joined, echoed or counted) and checks that the client returns
 * it. Server faults are expected to reach the caller as COMException carrying the fault text.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Xunit;

namespace KFdDisreBD.Tests
{
    public class KFdDisreTests
    {
        // The stand-in server is opened once for the whole run: opening and closing several
        // net.tcp hosts in one Mono process can crash it.
        static readonly Lazy<string> Port = new Lazy<string>(() =>
        {
            // Binding port 0 lets the system pick an unused loopback port. The listener is then
            // stopped so that the ServiceHost can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Only the port is kept, as a string, because Set_Appserver takes the host and the
            // port as strings.
            AppServer.Program.Start(port);
            return port.ToString();
        });

        /// <summary>
        /// These are the targets for out and ref arguments in Connect() and the tests. xUnit builds
        /// a new instance for each test, so their values do not carry over from one test to
        /// another.
        /// </summary>
        object ownerData;
        int count;

        /// <summary>
        /// Returns the client whatever the login result, so a test can check refusals. The caller
        /// disposes the client.
        /// </summary>
        static KFdDisre Connect(string user, string password, out int result, out object dataOut, out string error)
        {
            KFdDisre server = new KFdDisre();
            server.Set_Appserver("localhost", Port.Value);
            result = server.ProgramLogin(new object[] { user, password }, out dataOut, out error);
            return server;
        }

        KFdDisre Connect()
        {
            int result;
            object dataOut;
            string error;
            KFdDisre server = Connect("ana", "secreto", out result, out dataOut, out error);
            // Without a kept packet, every provider-based server call faults with "Unknown
            // provider". This call also sets count to the server's ErrorCount, which is 0.
            server.AS_ApplyUpdates("Clientes", new byte[] { 1, 2, 3 }, -1, out count, ref ownerData);
            return server;
        }

        [Fact]
        public void ProgramLogin_returns_zero_and_the_session_data_or_the_refusal()
        {
            int result;
            object dataOut;
            string error;
            using (Connect("ana", "secreto", out result, out dataOut, out error))
            {
                Assert.Equal(0, result);
                // The server answers with the user and the session's company, which starts as "",
                // so the result is { "ana", "" }.
                Assert.Equal(new object[] { "ana", "" }, (object[])dataOut);
            }
            using (Connect("ana", "", out result, out dataOut, out error))
            {
                Assert.Equal(1, result);
                Assert.Equal("User and password are required", error);
            }

            // The server leaves a text past its reader quota unanswered, so the call times out
            // after the binding's minute: a failure code, not 0, the success code.
            using (Connect("ana", new string('x', 9000), out result, out dataOut, out error))
            {
                Assert.NotEqual(0, result);
                Assert.NotEqual("", error);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_keeps_the_packet_that_AS_GetRecords_returns()
        {
            using (KFdDisre server = Connect())
            {
                // The server returns null here. The client is expected to hand that back as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Pedidos", new byte[] { 4, 5 }, -1, out count, ref ownerData));
                Assert.Equal(0, count);
                object parameters = new object[] { 5, "x" };
                // RecsOut is the kept packet's length, so { 4, 5 } gives 2.
                Assert.Equal(new byte[] { 4, 5 }, server.AS_GetRecords("Pedidos", -1, out count, 0, "SELECT", ref parameters, ref ownerData));
                Assert.Equal(2, count);
            }
        }

        [Fact]
        public void AS_GetRecords_sends_a_null_command_and_wraps_single_params_that_AS_GetParams_returns()
        {
            using (KFdDisre server = Connect())
            {
                object parameters = 5;
                // The server faults on a null CommandText, so this call passes only if the client
                // sends some non-null text in its place.
                server.AS_GetRecords("Clientes", -1, out count, 0, null, ref parameters, ref ownerData);
                Assert.Equal("", parameters);
                // AS_GetParams returns what the server stored by joining Params with commas, so a
                // single 5 is expected to arrive as a one-item array and come back as "5".
                Assert.Equal("5", server.AS_GetParams("Clientes", ref ownerData));

                parameters = DBNull.Value;
                server.AS_GetRecords("Clientes", -1, out count, 0, null, ref parameters, ref ownerData);
                Assert.Equal("", parameters);
                Assert.Equal("", server.AS_GetParams("Clientes", ref ownerData));
            }
        }

        [Fact]
        public void AS_GetProviderNames_names_the_kept_providers()
        {
            using (KFdDisre server = Connect())
            {
                server.AS_ApplyUpdates("Pedidos", new byte[] { 4 }, -1, out count, ref ownerData);
                // The server joins its kept provider names. Only this client's two packets are
                // expected, so the session sees nothing from other tests.
                Assert.Equal("Clientes,Pedidos", server.AS_GetProviderNames());
            }
        }

        [Fact]
        public void AS_DataRequest_sends_the_data_and_DBNull_as_an_empty_item()
        {
            using (KFdDisre server = Connect())
            {
                // The server joins the items with commas: { "a", 1 } gives "a,1".
                Assert.Equal("a,1", server.AS_DataRequest("Clientes", new object[] { "a", 1 }));
                Assert.Equal("", server.AS_DataRequest("Clientes", DBNull.Value));
            }
        }

        [Fact]
        public void AS_RowRequest_returns_the_row_and_owner_data()
        {
            using (KFdDisre server = Connect())
            {
                Assert.Equal(new byte[] { 9 }, server.AS_RowRequest("Clientes", new byte[] { 9 }, 2, ref ownerData));
                // The server sets OwnerData to RequestType, so ownerData comes back as a boxed 2.
                Assert.Equal(2, ownerData);
            }
        }

        [Fact]
        public void AS_Execute_runs_with_the_params_given()
        {
            using (KFdDisre server = Connect())
            {
                object parameters = 7;
                server.AS_Execute("Clientes", "UPDATE", ref parameters, ref ownerData);
                // The server stores Convert.ToString(Params), so 7 becomes "7".
                Assert.Equal("7", server.AS_GetParams("Clientes", ref ownerData));
            }
        }

        [Fact]
        public void Generic_forwards_the_input_and_DBNull_as_an_empty_item()
        {
            using (KFdDisre server = Connect())
            {
                object dataOut;
                Assert.Equal(2, server.Generic(new object[] { "a", 1 }, out dataOut));
                Assert.Equal(new object[] { "a", 1 }, (object[])dataOut);
                // The server echoes its input and returns the item count, so DBNull.Value is
                // expected to travel as { "" } and give 1.
                Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_returns_the_server_clock()
        {
            using (KFdDisre server = Connect())
                Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Server_faults_leave_as_COMException_with_their_text()
        {
            using (KFdDisre server = Connect())
            {
                server.ActualizarSalidas("NM001");
                Assert.Equal("The program code is empty", Assert.Throws<COMException>(() => server.ActualizarSalidas("")).Message);
                object parameters = 5;
                // The text "" passes the server's null check, so the fault comes from the provider
                // lookup for the unknown "Otro".
                Assert.Equal("Unknown provider: Otro", Assert.Throws<COMException>(() => server.AS_GetRecords("Otro", -1, out count, 0, "", ref parameters, ref ownerData)).Message);
                object dataOut;
                string error;
                // An empty first item is the SQL text the server rejects.
                Assert.Equal("The SQL text is empty", Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "" }, out dataOut, out error)).Message);
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_and_AsignaEmpresa_build_paths_for_the_company()
        {
            using (KFdDisre server = Connect())
            {
                object dataOut;
                server.BuscarPathProgramaArreglo(new object[] { "NM001" }, "-p", "U", "ana", out dataOut);
                // Before AsignaEmpresa the company is "". The path is company + "/" + user type +
                // "/" + program + ".exe " + params, so the result is "/U/NM001.exe -p". The user
                // code "ana" is not used.
                Assert.Equal(new object[] { "/U/NM001.exe -p" }, (object[])dataOut);
                server.AsignaEmpresa(new object[] { "ACME" });
                server.BuscarPathProgramaArreglo(new object[] { "NM001" }, "-p", "U", "ana", out dataOut);
                // The company set by AsignaEmpresa stays with this session, so the same call now
                // gives "ACME/U/NM001.exe -p".
                Assert.Equal(new object[] { "ACME/U/NM001.exe -p" }, (object[])dataOut);
            }
        }

        [Fact]
        public void GenerarRMT_and_EjecutarSQL_answer_from_their_input()
        {
            using (KFdDisre server = Connect())
            {
                Assert.Equal(2, server.GenerarRMT(new object[] { "a", "b" }));
                object dataOut;
                string error;
                // The first item is taken as the SQL text and the remaining items come back as
                // dataOut, so { "SELECT 1", 7 } gives { 7 }.
                Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1", 7 }, out dataOut, out error));
                Assert.Equal(new object[] { 7 }, (object[])dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void Casts_outside_the_try_throw_unwrapped_and_inside_leave_as_COMException()
        {
            using (KFdDisre server = Connect())
            {
                object dataOut;
                // Generic and AS_DataRequest are expected to throw InvalidCastException as it is.
                // BuscarPathProgramaArreglo is expected to report the same cast failure inside a
                // COMException message.
                Assert.Throws<InvalidCastException>(() => server.Generic(5, out dataOut));
                Assert.Throws<InvalidCastException>(() => server.AS_DataRequest("Clientes", 5));
                Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => server.BuscarPathProgramaArreglo(5, "", "", "", out dataOut)).Message);
            }
        }

        [Fact]
        public void Calls_before_Set_Appserver_or_after_Dispose_leave_as_COMException()
        {
            KFdDisre server = new KFdDisre();
            // This client never had Set_Appserver called, so it has no channel, and the failure is
            // expected to come back as COMException.
            Assert.Contains("NullReferenceException", Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
            server.Dispose();

            // This is a new, connected client. Calling it after Dispose is expected to report
            // ObjectDisposedException inside a COMException.
            server = Connect();
            server.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => server.BuscarFechaServidor()).Message);
        }
    }
}
