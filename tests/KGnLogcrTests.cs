using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using LoginBridge;
using Xunit;

namespace KGnLogcrBD.Tests
{
    /// <summary>
    /// Drives KGnLogcr as a COM caller does, against the stand-in application server hosted here
    /// on a free localhost port.
    /// </summary>
    public class KGnLogcrTests : IDisposable
    {
        readonly int port;
        ServiceHost host;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own port, host and
        /// client.
        /// </summary>
        readonly KGnLogcr client = new KGnLogcr();
        object dataOut;
        string error;

        public KGnLogcrTests()
        {
            // Port 0 lets the OS pick a free port. The listener is stopped only to release that
            // port for the ServiceHost.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServerService.Host(port, "ana", "secreto");
            client.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            // Abort drops any session that is still open at once, instead of closing it
            // gracefully.
            host.Abort();
        }

        void SignIn()
        {
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
        }

        void RestartServer(string password)
        {
            host.Close();
            host = AppServerService.Host(port, "ana", password);
        }

        /// <summary>
        /// Makes call while the server drops its session as soon as it logs operation, so the call
        /// runs on the server and its reply is lost. Asserts the caller is told so, and that the
        /// server ran the operation once.
        /// </summary>
        void LoseReply(string operation, Action call)
        {
            var log = new ReplyCuttingLog(operation);
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try { Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(call).Message); }
            finally { Console.SetOut(console); }
            // Exactly one log line shows the client did not repeat the operation after the reply
            // was lost.
            Assert.Single(log.ToString().Split('\n'), line => line.StartsWith(operation));
        }

        /// <summary>
        /// This runs on the service thread inside the call, so OperationContext.Current is that
        /// call's context.
        /// </summary>
        class ReplyCuttingLog : StringWriter
        {
            readonly string operation;
            bool cut;

            public ReplyCuttingLog(string operation)
            {
                this.operation = operation;
            }

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                // Only the first matching line cuts the session, so a later call of the same
                // operation gets through.
                if (cut || !value.StartsWith(operation)) return;
                cut = true;
                OperationContext.Current.Channel.Abort();
            }
        }

        [Fact]
        public void ProgramLogin_AnswersTheServersResultAndText()
        {
            SignIn();
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "mal" }, out dataOut, out error));
            Assert.Equal("Usuario o clave incorrectos", error);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersDate()
        {
            SignIn();
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            SignIn();
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try { client.ActualizarSalidas("NOMINA"); }
            finally { Console.SetOut(console); }
            Assert.Contains("ActualizarSalidas NOMINA", output.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_GivesOnePathPerProgramOfTheCompany()
        {
            SignIn();
            client.AsignaEmpresa(new object[] { "EMP1" });
            client.BuscarPathProgramaArreglo(new object[] { "NOM", "PER" }, "/m", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "EMP1/NOM /m", "EMP1/PER /m" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersAnswer()
        {
            SignIn();
            Assert.Equal(3, client.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void Generic_ReturnsTheServersDataAndResult()
        {
            SignIn();
            Assert.Equal(2, client.Generic(new object[] { "a", 5 }, out dataOut));
            Assert.Equal(new object[] { "a", 5 }, dataOut);
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheServersDataAndError()
        {
            SignIn();
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Texto SQL vacio", error);
        }

        [Fact]
        public void MidasCalls_CarryInputsAndAnswers()
        {
            SignIn();
            Midas.IAppServer appServer = client;
            int count;
            object parameters = new object[] { "P1", 7 }, ownerData = "O1";
            Assert.Equal("dsp 5 0 SELECT 1 [P1,7] O1", appServer.AS_GetRecords("dsp", 5, out count, 0, "SELECT 1", ref parameters, ref ownerData));
            Assert.Equal(5, count);
            Assert.Equal("", parameters);
            // A null answer from the server reaches the COM caller as DBNull.Value.
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("dspA", "delta", -1, out count, ref ownerData));
            Assert.Equal(0, count);
            Assert.Equal("dsp [d1]", appServer.AS_DataRequest("dsp", new object[] { "d1" }));
            Assert.Equal("dsp O1", appServer.AS_GetParams("dsp", ref ownerData));
            Assert.Equal("dsp r1 2 O1", appServer.AS_RowRequest("dsp", "r1", 2, ref ownerData));
            parameters = "E1";
            appServer.AS_Execute("dspE", "UPDATE t", ref parameters, ref ownerData);
            Assert.Equal("dspE UPDATE t E1 O1", parameters);
            // Each name appears once, in order of first use, although "dsp" was used four times.
            Assert.Equal("dsp,dspA,dspE", appServer.AS_GetProviderNames());
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            SignIn();
            client.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void ServerFault_ReachesTheCallerAsCOMExceptionWithItsText()
        {
            // With no sign-in, the server's fault text becomes the exception message unchanged.
            Assert.Equal("Inicie sesion antes de llamar a GenerarRMT", Assert.Throws<COMException>(() => client.GenerarRMT(new object[0])).Message);
        }

        [Fact]
        public void BrokenChannel_SignsInAgainAndRepeatsOnlyReads()
        {
            SignIn();
            LoseReply("EjecutarSQL", () => client.EjecutarSQL(new object[] { "UPDATE t" }, out dataOut, out error));
            // The lost UPDATE was not repeated, yet this read succeeds because the client signs in
            // again on a new channel.
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            int count;
            object parameters = new object[] { "P1" }, ownerData = "O1";
            LoseReply("AS_ApplyUpdates", () => ((Midas.IAppServer)client).AS_ApplyUpdates("dspA", "delta", -1, out count, ref ownerData));
            RestartServer("secreto");
            // After the restart, the read goes through on a fresh session signed in with the same
            // password.
            Assert.Equal("dsp 2 0 SELECT 2 [P1] O1", ((Midas.IAppServer)client).AS_GetRecords("dsp", 2, out count, 0, "SELECT 2", ref parameters, ref ownerData));
            RestartServer("otra");
            // When signing in again fails, the login's error text becomes the exception message.
            Assert.Equal("Usuario o clave incorrectos", Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error)).Message);
        }

        [Fact]
        public void ProgramLogin_WithTheServerGone_ReturnsOneAndTheTransportError()
        {
            SignIn();
            host.Close();
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            // On a transport failure, dataOut is the number 0 and not an array.
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void SingleAndDBNullValues_ReachTheServerAsArrays()
        {
            SignIn();
            Midas.IAppServer appServer = client;
            int count;
            object parameters = "P1", ownerData = "";
            // A single value reaches the server as a one-element array. The null CommandText logs
            // as empty.
            Assert.Equal("dsp 1 0  [P1] ", appServer.AS_GetRecords("dsp", 1, out count, 0, null, ref parameters, ref ownerData));
            parameters = DBNull.Value;
            // DBNull becomes an empty array for Params.
            Assert.Equal("dsp 1 0  [] ", appServer.AS_GetRecords("dsp", 1, out count, 0, null, ref parameters, ref ownerData));
            Assert.Equal("", parameters);
            // Generic with DBNull gets a count of 1 back, with its one element returned as "".
            // AS_DataRequest, by contrast, sends an empty array.
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal("dsp []", appServer.AS_DataRequest("dsp", DBNull.Value));
        }
    }
}
