// Does the host program's part: creates KBiHvext, calls it once for each job through its two
// interfaces and prints each answer.
// Usage: Example.exe ENDPOINT ADDRESS USER PASSWORD
using System;
using System.Linq;
using KBiHvextBD;

static class Program
{
    /// <summary>
    /// Renders an answer for the console. Byte arrays show only their length, object arrays are
    /// rendered element by element in braces, and strings are quoted, so an answer of { "ana", new
    /// byte[3] } prints as {"ana", byte[3]}.
    /// </summary>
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

    static void Show(string call, Func<object> run)
    {
        try
        {
            object answer = run();
            // Each lambda already builds its line as a string, so a string answer is printed as
            // is; only other answers go through Text.
            Console.WriteLine(call + ": " + (answer as string ?? Text(answer)));
        }
        catch (Exception exception)
        {
            // A failing call prints its exception type and message and does not stop the jobs
            // after it.
            Console.WriteLine(call + " failed: " + exception.GetType().Name + ": " + exception.Message);
        }
    }

    static void Main(string[] args)
    {
        var client = new KBiHvext();
        // The same object serves both interfaces, and each call goes through the interface that
        // declares it.
        IKBiHvext app = client;
        Midas.IAppServer provider = client;
        // owner and parameters are shared by every call that takes them by ref, so a value one
        // call writes back is what the next call sends.
        object data, owner = null, parameters = DBNull.Value;
        string error;
        int count;

        // Must run before any other call; args[0] is the endpoint configuration name and args[1]
        // the server's address.
        Show("Set_Appserver", () => { app.Set_Appserver(args[0], args[1]); return "done"; });
        // args[2] and args[3] are the user and password; args[2] is sent again as the user code in
        // BuscarPathProgramaArreglo.
        Show("ProgramLogin", () => app.ProgramLogin(new object[] { args[2], args[3] }, out data, out error) + " " + Text(data) + " " + error);
        // The provider calls after this one all name the same provider, "Clientes".
        Show("AS_ApplyUpdates", () => provider.AS_ApplyUpdates("Clientes", new byte[] { 1, 2, 3 }, -1, out count, ref owner) + " errors " + count);
        Show("AS_GetProviderNames", () => provider.AS_GetProviderNames());
        Show("AS_GetParams", () => provider.AS_GetParams("Clientes", ref owner));
        Show("AS_GetRecords", () => Text(provider.AS_GetRecords("Clientes", -1, out count, 0, "", ref parameters, ref owner)) + " records " + count);
        Show("AS_RowRequest", () => provider.AS_RowRequest("Clientes", new byte[] { 4 }, 1, ref owner));
        Show("AS_DataRequest", () => provider.AS_DataRequest("Clientes", DBNull.Value));
        Show("AS_Execute", () => { object sql = "1"; provider.AS_Execute("Clientes", "DELETE FROM clientes WHERE id = :id", ref sql, ref owner); return "done"; });
        Show("BuscarFechaServidor", () => app.BuscarFechaServidor());
        Show("Generic", () => app.Generic(DBNull.Value, out data) + " " + Text(data));
        Show("EjecutarSQL", () => app.EjecutarSQL(new object[] { "SELECT 1" }, out data, out error) + " " + Text(data) + " " + error);
        Show("DiviPol", () => app.DiviPol(new object[] { "05", "001" }, out data, out error) + " " + Text(data) + " " + error);
        Show("BuscarPathProgramaArreglo", () => { app.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "p=1", "A", args[2], out data); return data; });
        Show("ActualizarSalidas", () => { app.ActualizarSalidas("NOMINA"); return "done"; });
        Show("GenerarRMT", () => app.GenerarRMT(new object[] { "2026", "12" }));
        Show("AsignaEmpresa", () => { app.AsignaEmpresa(new object[] { "01" }); return "done"; });
        // Closes the client's channel once every job has run.
        client.Dispose();
    }
}
