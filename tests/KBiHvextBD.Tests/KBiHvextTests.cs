using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KBiHvextBD;
using Xunit;
using StandIn = AppServer.AppServer;

namespace KBiHvextBD.Tests
{
    /// <summary>
    /// Drives KBiHvext through its two interfaces against the application server stand-in, hosted
    /// here on a localhost port of its own for each test.
    /// </summary>
    public class KBiHvextTests : IDisposable
    {
        /// <summary>
        /// Text the client appends to a timeout's message; the tests compare whole messages against
        /// it.
        /// </summary>
        const string Relogin = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        static int lastPort = 8200;
        /// <summary>
        /// The shared counter gives each test instance the next port (8201, 8202, ...), so hosts
        /// never share an address.
        /// </summary>
        readonly string address = "net.tcp://localhost:" + Interlocked.Increment(ref lastPort) + "/AppServer";
        readonly StandIn server = new StandIn();
        readonly StringWriter log = new StringWriter();
        readonly KBiHvext client = new KBiHvext();
        readonly byte[] packet = { 1, 2, 3 };
        ServiceHost host;
        object data, owner, parameters;
        string error;
        int count;

        IKBiHvext App { get { return client; } }
        Midas.IAppServer Provider { get { return client; } }

        public KBiHvextTests()
        {
            Console.SetOut(log);
            host = StandIn.Open(server, address);
            // The first argument is the name of the endpoint configuration, as in the example's
            // ENDPOINT argument; no call works before this one.
            App.Set_Appserver("KBiHvext", address);
        }

        public void Dispose()
        {
            // Abort tears the host down at once; Close would first wait for the client's open
            // session to end.
            host.Abort();
        }

        void RestartServer()
        {
            // Closing the host drops the client's session, so the client's next call finds its
            // connection lost.
            host.Close();
            host = StandIn.Open(server, address);
        }

        void LoginAndStore(string user)
        {
            App.ProgramLogin(new object[] { user, "secreto" }, out data, out error);
            Provider.AS_ApplyUpdates("Clientes", packet, -1, out count, ref owner);
        }

        [Fact]
        public void CallsBeforeSetAppserverFail()
        {
            var unconnected = new KBiHvext();
            // Both interfaces throw when the instance has no server set, so neither of them can be
            // used alone before Set_Appserver.
            Assert.Throws<COMException>(() => ((IKBiHvext)unconnected).BuscarFechaServidor());
            Assert.Throws<COMException>(() => ((Midas.IAppServer)unconnected).AS_GetProviderNames());
        }

        [Fact]
        public void ProgramLoginAnswersTheServersData()
        {
            Assert.Equal(0, App.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProviderReadsWrapParamsAndDataRequest()
        {
            LoginAndStore("ana");
            Assert.Equal("Clientes", Provider.AS_GetProviderNames());
            Assert.Equal("Clientes", Provider.AS_GetParams("Clientes", ref owner));
            parameters = 5;
            Assert.Equal(packet, Provider.AS_GetRecords("Clientes", -1, out count, 0, null, ref parameters, ref owner));
            Assert.Equal(1, count);
            Assert.Equal("", parameters);
            parameters = DBNull.Value;
            Provider.AS_GetRecords("Clientes", -1, out count, 0, "", ref parameters, ref owner);
            // DBNull is sent as one empty string, and CommandText "" reaches the server unchanged.
            Assert.Contains("AS_GetRecords(\"Clientes\", -1, 0, \"\", {\"\"}, null)", log.ToString());
            parameters = new object[] { 1, 2 };
            Provider.AS_GetRecords("Clientes", -1, out count, 0, "", ref parameters, ref owner);
            // An array is sent as it is: two elements give a count of 2.
            Assert.Equal(2, count);
            Assert.Equal(new byte[] { 4 }, Provider.AS_RowRequest("Clientes", new byte[] { 4 }, 1, ref owner));
            Assert.Equal("{\"\"}", Provider.AS_DataRequest("Clientes", DBNull.Value));
        }

        [Fact]
        public void ProviderWritesStoreTheDelta()
        {
            Assert.Equal(DBNull.Value, Provider.AS_ApplyUpdates("Clientes", packet, -1, out count, ref owner));
            Assert.Equal(0, count);
            parameters = DBNull.Value;
            Assert.Equal(packet, Provider.AS_GetRecords("Clientes", -1, out count, 0, "", ref parameters, ref owner));
            parameters = "7";
            // AS_Execute's Params reaches the server as the plain string "7", not wrapped in an
            // array.
            Provider.AS_Execute("Clientes", "DELETE FROM clientes", ref parameters, ref owner);
            Assert.Contains("AS_Execute(\"Clientes\", \"DELETE FROM clientes\", \"7\", null)", log.ToString());
        }

        [Fact]
        public void BuscarFechaServidorAnswersTheServersClock()
        {
            Assert.InRange(App.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void GenericSendsDBNullAsOneEmptyString()
        {
            Assert.Equal(1, App.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
            Assert.Equal(2, App.Generic(new object[] { "a", "b" }, out data));
        }

        [Fact]
        public void EjecutarSQLAnswersTheServersData()
        {
            Assert.Equal(1, App.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            Assert.Equal(new object[] { "SELECT 1" }, data);
            Assert.Equal("", error);
        }

        [Fact]
        public void DiviPolAnswersTheServersData()
        {
            Assert.Equal(2, App.DiviPol(new object[] { "05", "001" }, out data, out error));
            Assert.Equal(new object[] { "05", "001" }, data);
        }

        [Fact]
        public void BuscarPathProgramaArregloAnswersThePaths()
        {
            App.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "p=1", "A", "ana", out data);
            Assert.Equal(new object[] { "ana/NOMINA?p=1" }, data);
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            App.ActualizarSalidas("NOMINA");
            Assert.Contains("ActualizarSalidas(\"NOMINA\")", log.ToString());
        }

        [Fact]
        public void GenerarRMTAnswersTheServersCount()
        {
            Assert.Equal(2, App.GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void AsignaEmpresaReachesTheServer()
        {
            App.AsignaEmpresa(new object[] { "01" });
            Assert.Contains("AsignaEmpresa({\"01\"})", log.ToString());
        }

        [Fact]
        public void LostConnectionLogsInAgainAndRetriesButNotAsExecute()
        {
            LoginAndStore("ana");
            RestartServer();
            log.GetStringBuilder().Clear();
            parameters = DBNull.Value;
            // The call still returns the stored packet after the restart, because the client
            // logged in again and retried the read.
            Assert.Equal(packet, Provider.AS_GetRecords("Clientes", -1, out count, 0, "", ref parameters, ref owner));
            // The new login reused the user and password from LoginAndStore.
            Assert.Contains("ProgramLogin({\"ana\", \"secreto\"})", log.ToString());
            RestartServer();
            log.GetStringBuilder().Clear();
            var exception = Assert.Throws<COMException>(() => Provider.AS_Execute("Clientes", "DELETE FROM clientes", ref parameters, ref owner));
            // How the call on the dropped channel fails can vary, so the text is pinned only when
            // it fails by timeout.
            if (exception.Message.StartsWith("System.TimeoutException"))
                Assert.Equal("System.TimeoutException" + Relogin, exception.Message);
            // An empty log shows that neither a new login nor the AS_Execute itself reached the
            // server.
            Assert.Equal("", log.ToString());
        }

        [Fact]
        public void TimedOutWritesAreNotSentAgain()
        {
            App.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error);
            COMException update, sql;
            // The stand-in writes each call to Console.Out, a synchronized writer: holding its lock
            // keeps the server inside the call until the client has timed out.
            lock (Console.Out)
            {
                // Inside the lock, the server cannot finish logging, so both calls time out on the
                // client side.
                update = Assert.Throws<COMException>(() => Provider.AS_ApplyUpdates("Clientes", packet, -1, out count, ref owner));
                sql = Assert.Throws<COMException>(() => App.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error));
            }
            Assert.Equal("System.TimeoutException" + Relogin, update.Message);
            // The timeout text of IKBiHvext calls has two spaces between the type name and the
            // message, unlike AS_ApplyUpdates, and the test pins both forms.
            Assert.Equal("System.TimeoutException  " + Relogin, sql.Message);
            // Once the lock is released, the blocked server calls finish; this waits up to 10000
            // ms for the last of them to be logged.
            Assert.True(SpinWait.SpinUntil(() => log.ToString().Contains("EjecutarSQL"), 10000));
            // Exactly one logged line for each write shows that neither timed-out write was sent
            // again.
            Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("AS_ApplyUpdates"));
            Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("EjecutarSQL"));
        }

        [Fact]
        public void ReconnectRaisesARefusedLoginsText()
        {
            LoginAndStore("");
            RestartServer();
            parameters = DBNull.Value;
            var exception = Assert.Throws<COMException>(() => Provider.AS_GetRecords("Clientes", -1, out count, 0, "", ref parameters, ref owner));
            // The refusal text the server puts in pStError becomes the exception's message.
            Assert.Equal("Login refused: no user given", exception.Message);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            // After Dispose, calls fail as they do before Set_Appserver.
            client.Dispose();
            Assert.Throws<COMException>(() => App.BuscarFechaServidor());
        }

        [Fact]
        public void ErrorsReachTheCaller()
        {
            // A string instead of an object[] makes ProgramLogin throw, while AS_DataRequest with
            // the same kind of value throws InvalidCastException instead.
            Assert.Throws<COMException>(() => App.ProgramLogin("ana", out data, out error));
            Assert.Throws<InvalidCastException>(() => Provider.AS_DataRequest("Clientes", "ana"));
            App.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error);
            host.Close();
            // With the server gone, ProgramLogin does not throw: it returns 0, sets data to 0 and
            // puts a non-empty error text in the out string.
            Assert.Equal(0, App.ProgramLogin(new object[] { "ana", "secreto" }, out data, out error));
            Assert.Equal(0, data);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void ServerFaultReachesTheCallerAsItsText()
        {
            // The FaultException's own text arrives as the message, with no type name in front of
            // it.
            var exception = Assert.Throws<COMException>(() => Provider.AS_GetParams("Nadie", ref owner));
            Assert.Equal("Unknown provider: Nadie", exception.Message);
        }
    }
}
