using System;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmHtedaBD.Tests
{
    public class KNmHtedaTests : IClassFixture<StandIn>
    {
        readonly StandIn standIn;

        public KNmHtedaTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void LoginReturnsTheServerDataOrTheError()
        {
            using KNmHteda server = new KNmHteda();
            server.Set_Appserver(standIn.Address, "KNmHtedaWCF");
            Assert.Equal(1, server.ProgramLogin(new object[] { "", "" }, out object data, out string error));
            Assert.Equal("The user is empty", error);
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secret" }, out data, out error));
            Assert.Equal("ana", ((object[])data)[0]);
            Assert.IsType<DateTime>(((object[])data)[1]);
        }

        [Fact]
        public void GenericEchoesItsInput()
        {
            using KNmHteda server = standIn.Login();
            Assert.Equal(2, server.Generic(new object[] { "x", 7 }, out object output));
            Assert.Equal(new object[] { "x", 7 }, (object[])output);
            Assert.Equal(1, server.Generic(DBNull.Value, out output));
            Assert.Equal(new object[] { "" }, (object[])output);
        }

        [Fact]
        public void BuscarFechaServidorGivesTheServerDate()
        {
            using KNmHteda server = standIn.Login();
            // A two-minute window, because the expected time is read on the client after the call
            // returns.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            using KNmHteda server = standIn.Login();
            server.ActualizarSalidas("NMPROG7");
            Assert.True(standIn.WaitFor("ActualizarSalidas NMPROG7"));
        }

        [Fact]
        public void ProgramPathsLieUnderTheCompany()
        {
            using KNmHteda server = standIn.Login();
            server.AsignaEmpresa(new object[] { "ACME" });
            server.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "", "U", "ana", out object paths);
            // AsignaEmpresa stores the company for this session only, and each program code
            // becomes company/code.exe.
            Assert.Equal(new object[] { "ACME/NM01.exe", "ACME/NM02.exe" }, (object[])paths);
        }

        [Fact]
        public void GenerarRMTCountsItsItems()
        {
            using KNmHteda server = standIn.Login();
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQLReturnsTheRowsOrTheError()
        {
            using KNmHteda server = standIn.Login();
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1", 5 }, out object rows, out string error));
            Assert.Equal(new object[] { "SELECT 1", 5 }, (object[])rows);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out rows, out error));
            Assert.Equal("The statement is empty", error);
        }

        [Fact]
        public void ProvidersKeepTheirRowsAndParams()
        {
            using KNmHteda server = standIn.Login();
            object owner = null;
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("clients", new object[] { new object[] { 1, "a" }, new object[] { 2, "b" } }, 0, out int errors, ref owner));
            Assert.Equal(0, errors);

            object parameters = DBNull.Value;
            // A Count of 1 takes only the first stored row. Count -1 below returns them all, which
            // gives 2 only while no other test in this class writes to "clients".
            object[] records = (object[])server.AS_GetRecords("clients", 1, out int count, 0, null, ref parameters, ref owner);
            Assert.Equal(1, count);
            Assert.Equal(new object[] { 1, "a" }, (object[])records.Single());
            Assert.Equal(2, ((object[])server.AS_GetRecords("clients", -1, out count, 0, null, ref parameters, ref owner)).Length);

            Assert.Contains("clients", ((string)server.AS_GetProviderNames()).Split(','));
            // Row is a zero-based index, so 1 selects the second row sent, { 2, "b" }.
            Assert.Equal(new object[] { 2, "b" }, (object[])server.AS_RowRequest("clients", 1, 0, ref owner));
            // AS_DataRequest echoes Data, and DBNull.Value arrives as { "" }, as it does in
            // Generic.
            Assert.Equal(new object[] { "" }, (object[])server.AS_DataRequest("clients", DBNull.Value));

            object sent = new object[] { "city", "Bogota" };
            server.AS_Execute("clients", "UPDATE", ref sent, ref owner);
            // AS_Execute stores Params under the provider's name, and AS_GetParams reads the same
            // entry back.
            Assert.Equal(new object[] { "city", "Bogota" }, (object[])server.AS_GetParams("clients", ref owner));
        }

        [Fact]
        public void ServerFaultsBecomeCOMExceptions()
        {
            using KNmHteda server = new KNmHteda();
            server.Set_Appserver(standIn.Address, "KNmHtedaWCF");
            Assert.Equal("No user has logged in on this session", Assert.Throws<COMException>(() => server.Generic(new object[] { 1 }, out object output)).Message);
            using KNmHteda user = standIn.Login();
            object owner = null;
            // AS_GetParams looks the name up among the stored providers first, and "nobody" was
            // never written.
            Assert.Equal("Unknown provider: nobody", Assert.Throws<COMException>(() => user.AS_GetParams("nobody", ref owner)).Message);
        }

        [Fact]
        public void DisposeReleasesTheChannel()
        {
            using KNmHteda server = standIn.Login();
            // Disposed twice in a row, here and again by the using, so Dispose must tolerate a
            // second call. Any call after it must fail as a COMException.
            server.Dispose();
            Assert.Throws<COMException>(() => server.GenerarRMT(new object[] { 1 }));
        }
    }

    public class LostSessionTests : IClassFixture<StandIn>
    {
        readonly StandIn standIn;

        public LostSessionTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void ALostSessionLogsInAgain()
        {
            using KNmHteda server = standIn.Login("luis");
            // The killed process loses every session and row. Start clears the kept lines, so the
            // login that WaitFor finds below can only come from the new process.
            standIn.Restart();
            object owner = null;
            server.AS_ApplyUpdates("orders", new object[] { new object[] { 1 } }, 0, out int errors, ref owner);
            Assert.True(standIn.WaitFor("ProgramLogin [luis, secret]"));
            // GenerarRMT requires a logged-in session, so a count of 1 proves the new login took
            // effect.
            Assert.Equal(1, server.GenerarRMT(new object[] { 9 }));
        }
    }
}
