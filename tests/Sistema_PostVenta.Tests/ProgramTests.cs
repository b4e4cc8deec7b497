/*
 * Runs the real Program.Main from start to finish. It first writes the server, log and Jira
 * settings into the ini beside the test binaries and clears StrCon. Main must then rebuild the
 * connection string and open the main form, and a timer closes that form as soon as it appears so
 * that Main returns. Afterwards the test checks the connection string, the login and the saved
 * user settings, and the finally block always restores the ini. A second test loads every bitmap
 * resource.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sistema_PostVenta;
using Xunit;

[Collection("Servidores")]
public class ProgramTests
{
    [Fact]
    public void ArrancaDesdeElIniAbreLaVentanaYGuardaMySettingsAlSalir()
    {
        string archivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sistema_PostVenta.ini");
        string original = File.ReadAllText(archivo);
        var ini = new CIniClass { Archivo = archivo };
        ini.GrabaIni("Conexion", "Servidor", MdlVariables.mi_Servidor);
        ini.GrabaIni("Sistema", "Log", MdlVariables.dirdellog);
        ini.GrabaIni("Jira", "Url", MdlVariables.urlJira);
        // The user is set to "otro" first, so reading "ADMIN" afterwards shows that Main saved the
        // settings on exit.
        Sistema_PostVenta.My.MySettings.Default.user = "otro";
        Sistema_PostVenta.My.MySettings.Default.Save();
        string esperado = MdlVariables.StrCon;
        // Cleared so that the final equality shows Main rebuilt the string from the ini.
        MdlVariables.StrCon = null;
        string info = null;
        var reloj = new Timer { Interval = 500 };
        // The WinForms timer ticks on the UI thread inside Main's message loop. It polls every 500
        // ms until the form is open, then stops itself, keeps the label text and closes the form
        // so Main can return.
        reloj.Tick += (s, e) =>
        {
            var ventana = Application.OpenForms.OfType<FrmMenuPrincipal>().FirstOrDefault();
            if (ventana == null) return;
            reloj.Stop();
            info = ventana.LblInfoCasoEmitidos.Text;
            ventana.Close();
        };
        reloj.Start();
        try
        {
            Type programa = typeof(MdlVariables).Assembly.GetType("Sistema_PostVenta.Program");
            // Main is private and static, so it is reached through reflection and given an empty
            // argument array.
            programa.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            File.WriteAllText(archivo, original);
        }

        Assert.Equal(esperado, MdlVariables.StrCon);
        Assert.Equal("ADMIN", MdlVariables.login_id);
        Assert.EndsWith(" casos emitidos", info);
        // A new MySettings instance reloads the stored values instead of Default's values in
        // memory.
        var guardado = new Sistema_PostVenta.My.MySettings();
        Assert.Equal("ADMIN", guardado.user);
        Assert.Equal("PELDAREX_01", guardado.empresa);
    }

    [Fact]
    public void LasImagenesDeMyResourcesCargan()
    {
        // Counts the non-public static Bitmap properties and requires each getter to return an
        // image.
        var imagenes = typeof(Sistema_PostVenta.My.Resources.Resources).GetProperties(BindingFlags.NonPublic | BindingFlags.Static).Where(p => p.PropertyType == typeof(Bitmap)).ToList();
        Assert.Equal(50, imagenes.Count);
        Assert.All(imagenes, p => Assert.NotNull(p.GetValue(null)));
    }
}
