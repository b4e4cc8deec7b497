/*
 * Entry point. It reads the server, database, credentials, log folder and a service URL from an
 * ini file beside the executable, using defaults for keys that are missing, and stores them in
 * MdlVariables. It then runs ClsConexion.BDD_ and copies the user and database into the settings.
 * Only after all this does it start the application model, so every form sees these values.
 */
using System;
using System.IO;

namespace Sistema_PostVenta
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            CIniClass ini = new CIniClass();
            ini.Archivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sistema_PostVenta.ini");
            MdlVariables.mi_Servidor = ini.LeeIni("Conexion", "Servidor", "LOCALHOST");
            MdlVariables.bdempresa = ini.LeeIni("Conexion", "Empresa", "PELDAREX_01");
            MdlVariables.usuario = ini.LeeIni("Conexion", "Usuario");
            MdlVariables.pass = ini.LeeIni("Conexion", "Clave");
            // The login id is the same as the ini user.
            MdlVariables.login_id = MdlVariables.usuario;
            MdlVariables.dirdellog = ini.LeeIni("Sistema", "Log", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"));
            MdlVariables.urlJira = ini.LeeIni("Jira", "Url", MdlVariables.urlJira);
            new ClsConexion().BDD_(MdlVariables.bdempresa);

            My.MySettings.Default.user = MdlVariables.login_id;
            My.MySettings.Default.empresa = MdlVariables.bdempresa;
            My.MyProject.Application.Run(args);
        }
    }
}
