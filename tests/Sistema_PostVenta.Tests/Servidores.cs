/*
 * Serves as the collection fixture: one instance is shared by every class marked "Servidores", and
 * those classes do not run in parallel with each other. The order matters: the constructor sets
 * MdlVariables and calls BDD_ before any test runs, because Ejecutar and Valor open a new
 * connection from StrCon on each call. Dispose kills both processes and then deletes the data
 * folder.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sistema_PostVenta;
using Xunit;

/// <summary>
/// Starts the SQL Server and Jira stand-ins on free ports with a fresh data folder, and sets
/// MdlVariables as the program's start does; stops them after the tests.
/// </summary>
public sealed class Servidores : IDisposable
{
    private readonly Process _sql;
    private readonly Process _jira;
    /// <summary>
    /// A new folder for each run, so the database data and the log start empty.
    /// </summary>
    public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "postventa-test-" + Guid.NewGuid().ToString("N"));

    public Servidores()
    {
        // Sets es-CL on the current thread and on threads created later, so dates and numbers
        // format the same everywhere.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("es-CL");
        // Walks up from the binaries folder until it finds one that holds "stubs".
        string raiz = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(raiz, "stubs"))) raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
        int puertoSql = PuertoLibre(), puertoJira = PuertoLibre();
        _sql = Iniciar(Path.Combine(raiz, "stubs", "sqlserver", "sqlserver.py"), "--port " + puertoSql + " --data " + Path.Combine(Carpeta, "data"), puertoSql);
        _jira = Iniciar(Path.Combine(raiz, "stubs", "jira", "jira.py"), "--port " + puertoJira, puertoJira);

        // "host,port" is the form SqlClient uses for an explicit port.
        MdlVariables.mi_Servidor = "127.0.0.1," + puertoSql;
        MdlVariables.bdempresa = "PELDAREX_01";
        MdlVariables.usuario = "ADMIN";
        MdlVariables.pass = "admin";
        MdlVariables.login_id = MdlVariables.usuario;
        MdlVariables.dirdellog = Path.Combine(Carpeta, "log");
        MdlVariables.urlJira = "http://127.0.0.1:" + puertoJira;
        // Builds StrCon, which Ejecutar and Valor need.
        new ClsConexion().BDD_(MdlVariables.bdempresa);
    }

    /// <summary>
    /// Binding port 0 lets the OS pick a free port, which is released again for the script to take.
    /// </summary>
    private static int PuertoLibre()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return puerto;
    }

    private static Process Iniciar(string script, string argumentos, int puerto)
    {
        // The script path is quoted for spaces. A connection attempt is made up to 100 times, 100
        // ms apart (about 10 seconds), and the method returns as soon as the port accepts.
        var p = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + argumentos) { UseShellExecute = false });
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", puerto)) return p;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new InvalidOperationException("no arranco " + script);
    }

    /// <summary>Runs the test's own SQL with parameters.</summary>
    public static void Ejecutar(string sql, params object[] valores)
    {
        using (var cnn = new SqlConnection(MdlVariables.StrCon))
        using (var cmd = new SqlCommand(sql, cnn))
        {
            cnn.Open();
            // Values map by position to @p0, @p1 and so on, so the SQL must use those names in the
            // same order.
            for (int i = 0; i < valores.Length; i++) cmd.Parameters.AddWithValue("@p" + i, valores[i]);
            cmd.ExecuteNonQuery();
        }
    }

    public static object Valor(string sql, params object[] valores)
    {
        using (var cnn = new SqlConnection(MdlVariables.StrCon))
        using (var cmd = new SqlCommand(sql, cnn))
        {
            cnn.Open();
            for (int i = 0; i < valores.Length; i++) cmd.Parameters.AddWithValue("@p" + i, valores[i]);
            // Returns the first column of the first row, or null when there are no rows.
            return cmd.ExecuteScalar();
        }
    }

    public void Dispose()
    {
        foreach (var p in new[] { _sql, _jira })
        {
            // The process is killed only if it is still running, and the wait ensures it has
            // exited before its folder is deleted; an IOException during the delete is ignored.
            if (!p.HasExited) p.Kill();
            p.WaitForExit();
        }
        try { Directory.Delete(Carpeta, true); } catch (IOException) { }
    }
}

/// <summary>
/// Binds the "Servidores" name to the fixture, so every class in the collection shares a single
/// instance.
/// </summary>
[CollectionDefinition("Servidores")]
public class ServidoresCollection : ICollectionFixture<Servidores>
{
}
