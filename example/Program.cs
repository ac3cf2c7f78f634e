// The COM client's part: creates KNmHteda, logs in, reads the server's date, sends two rows and reads them back.
// Arguments: host:port service user password
using System;
using KNmHtedaBD;

KNmHteda server = new KNmHteda();
server.Set_Appserver(args[0], args[1]);
if (server.ProgramLogin(new object[] { args[2], args[3] }, out object data, out string error) != 0)
{
    Console.WriteLine("Login failed: " + error);
    return;
}
Console.WriteLine("Logged in: " + string.Join(", ", (object[])data));
Console.WriteLine("Server date: " + server.BuscarFechaServidor());

object owner = null;
server.AS_ApplyUpdates("example", new object[] { new object[] { 1, "first" }, new object[] { 2, "second" } }, 0, out int errors, ref owner);
object parameters = DBNull.Value;
object[] rows = (object[])server.AS_GetRecords("example", -1, out int count, 0, "", ref parameters, ref owner);
foreach (object[] row in rows)
{
    Console.WriteLine("Row: " + string.Join(", ", row));
}
server.Dispose();
