using System;
using System.IO;
using System.Windows.Forms;

namespace Sistema_PostVenta
{
    /// <summary>
    /// Variables globales del sistema, leidas del .ini al iniciar.
    /// </summary>
    public static class MdlVariables
    {
        public static string StrCon;
        public static string mi_Servidor;
        public static string bdempresa;
        public static string usuario;
        public static string pass;
        public static string login_id;
        public static DateTime FechaSrv;
        public static string codigocte;
        public static int retornoInteger;
        public static string dirdellog;
        // Direccion base de Jira, a la que se agregan las rutas /rest/api/3/...
        public static string urlJira = "https://soporte-erp.example";

        /// <summary>
        /// Graba el mensaje en el log del dia, en el directorio dado, y lo muestra al usuario.
        /// </summary>
        public static void Log(string directorio, string mensaje, string detalle, bool mostrar, MessageBoxIcon icono, string titulo, bool grabar)
        {
            if (grabar)
            {
                try
                {
                    if (string.IsNullOrEmpty(directorio)) directorio = ".";
                    Directory.CreateDirectory(directorio);
                    File.AppendAllText(Path.Combine(directorio, "PostVenta_" + DateTime.Today.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + login_id + " " + mensaje + " " + detalle + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }

            if (mostrar)
                MessageBox.Show(mensaje, titulo, MessageBoxButtons.OK, icono);
        }

        /// <summary>
        /// Verdadero para una tecla que un campo numerico debe rechazar: ni digito ni de control.
        /// </summary>
        public static bool SoloNumeros(char tecla)
        {
            return !char.IsDigit(tecla) && !char.IsControl(tecla);
        }
    }
}
