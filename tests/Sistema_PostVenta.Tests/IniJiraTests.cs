/*
 * Covers three areas: CIniClass reading and writing ini sections in its three files, ClsConexion
 * building the connection string from MdlVariables, and the Jira classes creating an issue and
 * attaching a file on the local Jira server at MdlVariables.urlJira. The ini tests work on
 * throwaway files in the temp folder and delete them at the end. The other two classes join the
 * "Servidores" collection, so MdlVariables already points at the running servers.
 */
using System;
using System.IO;
using System.Net;
using Sistema_PostVenta;
using Xunit;

public class CIniClassTests
{
    [Fact]
    public void GrabaIniYLeeIniDevuelvenElValor()
    {
        string archivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        var ini = new CIniClass { Archivo = archivo };
        ini.GrabaIni("Conexion", "Servidor", "127.0.0.1,1433");
        ini.GrabaIni("Conexion", "Usuario", "ADMIN");
        // Writing the same key again replaces its value, lookups ignore the case of section and
        // key, and a missing key or section returns the default it is given.
        ini.GrabaIni("Conexion", "Servidor", "otro");
        Assert.Equal("otro", ini.LeeIni("Conexion", "Servidor"));
        Assert.Equal("ADMIN", ini.LeeIni("conexion", "usuario"));
        Assert.Equal("defecto", ini.LeeIni("Conexion", "NoExiste", "defecto"));
        Assert.Equal("defecto", ini.LeeIni("Otra", "Servidor", "defecto"));
        File.Delete(archivo);
    }

    [Fact]
    public void LeeIniProxyYPeldarexLeenElSegundoArchivo()
    {
        string segundo = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        // Spaces around '=' and a quoted value check that the read values come back trimmed and
        // without quotes.
        File.WriteAllText(segundo, "[Proxy]\nHost = proxy.local\n[Peldarex]\nRuta=\"C:\\datos\"\n");
        // Archivo points at a file that does not exist, so LeeIni returns "" while LeeIniProxy
        // reads its own file, which shows that each reader keeps to one file.
        var ini = new CIniClass { Archivo = "no-existe.ini", Archivo_Config_Proxy = segundo };
        Assert.Equal("proxy.local", ini.LeeIniProxy("Proxy", "Host"));
        Assert.Equal("", ini.LeeIni("Proxy", "Host"));
        Assert.Equal(segundo, ini.Archivo_Config_Proxy);
        ini.Archivo_Config_Peldarex = segundo;
        Assert.Equal(segundo, ini.Archivo_Config_Peldarex);
        Assert.Equal("no-existe.ini", ini.Archivo);
        Assert.Equal("C:\\datos", ini.LeeIniPeldarex("Peldarex", "Ruta"));
        Assert.Equal("x", ini.LeeIniPeldarex("Peldarex", "Falta", "x"));
        File.Delete(segundo);
    }
}

[Collection("Servidores")]
public class ClsConexionTests
{
    [Fact]
    public void BddArmaLaCadenaDesdeMdlVariables()
    {
        // The argument is ignored; the string is built from MdlVariables.mi_Servidor with a fixed
        // catalog and credentials, and is stored in MdlVariables.StrCon.
        new ClsConexion().BDD_("ignorado");
        Assert.Equal("Data Source=" + MdlVariables.mi_Servidor + ";Initial Catalog=PELDAREX_01;Persist Security Info=True;User ID=ADMIN;Password=admin;Connect Timeout=60", MdlVariables.StrCon);
    }
}

[Collection("Servidores")]
public class JiraTests
{
    [Fact]
    public void IngresaTareaYCargaUnArchivoEnElla()
    {
        var tarea = new JiraIngresoTarea();
        // The last argument is the title; success gives Created and a JSON key starting with
        // "SOP-", which the upload then uses.
        string respuesta = tarea.IngresaTarea("yo@x.cl", "token", "No imprime", "ALTA", "ACME", "15", "", "acc-1", "Falla impresora");
        Assert.Equal(HttpStatusCode.Created, tarea.responseStatusCode);
        string clave = Newtonsoft.Json.Linq.JObject.Parse(respuesta)["key"].ToString();
        Assert.StartsWith("SOP-", clave);

        var archivos = new JiraIngresoArchivos();
        Assert.True(archivos.CargarArchivoEnJira("yo@x.cl", "token", clave, new byte[] { 1, 2, 3 }, "log.txt"));
        Assert.Equal(HttpStatusCode.OK, archivos.responseStatusCode);
    }

    [Fact]
    public void SinTituloDa400YUnaClaveDesconocidaDa404()
    {
        var tarea = new JiraIngresoTarea();
        // An empty title gives 400 with an error that names summary, and uploading to an unknown
        // key returns false with 404.
        string respuesta = tarea.IngresaTarea("yo@x.cl", "token", "d", "BAJA", "ACME", "16", "", "acc-1", "");
        Assert.Equal(HttpStatusCode.BadRequest, tarea.responseStatusCode);
        Assert.Contains("summary", respuesta);

        var archivos = new JiraIngresoArchivos();
        Assert.False(archivos.CargarArchivoEnJira("yo@x.cl", "token", "SOP-999", new byte[] { 1 }, "a.txt"));
        Assert.Equal(HttpStatusCode.NotFound, archivos.responseStatusCode);
    }
}
