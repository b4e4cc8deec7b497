/*
 * Integration tests against a live database. The shared Servidores collection keeps these classes
 * from running in parallel. Each test drives a data class through Grabar, Leer and Borrar, checks
 * its properties, and verifies the stored rows with Servidores.Valor or seeds them with
 * Servidores.Ejecutar. Together they check that a second Grabar updates rather than inserts, that
 * deletions stick, and that some values come back transformed: listings in upper case and the SMTP
 * password stored encrypted.
 */
using System;
using System.Data;
using Sistema_PostVenta;
using Xunit;

[Collection("Servidores")]
public class ClsContactosTests
{
    /// <summary>
    /// Builds a contact keyed by RUT, branch and contact code, all given as strings, on the shared
    /// connection string.
    /// </summary>
    private static ClsContactos Contacto(string rut, string suc, string con)
    {
        return new ClsContactos(MdlVariables.StrCon) { rutcte = rut, codsuc = suc, codcon = con };
    }

    [Fact]
    public void GrabarInsertaYLuegoActualizaYSeLeeDeVuelta()
    {
        var c = Contacto("101", "1", "1");
        // The apostrophe must not break the insert, since Grabar has to return true.
        c.nomcon = "Ana O'Neil";
        c.emacon = "ana@x.cl";
        c.dircon = "Calle 1";
        c.correodte = "dte@x.cl";
        Assert.True(c.Grabar());
        c.nomcon = "Ana Perez";
        c.dircon = "Calle 2";
        c.Grabar();
        // A count of one proves that the second Grabar updated the existing row instead of
        // inserting another.
        Assert.Equal(1, Convert.ToInt32(Servidores.Valor("SELECT COUNT(*) FROM conContactos WHERE rutcte = 101")));

        var leido = Contacto("101", "1", "1");
        Assert.True(leido.Leer());
        Assert.Equal("Ana Perez", leido.nomcon);
        Assert.Equal("Calle 2", leido.dircon);
        // Leer(1) succeeds for a saved contact code and fails for code 9, which was never saved.
        Assert.True(Contacto("101", "1", "1").Leer(1));
        Assert.False(Contacto("101", "1", "9").Leer(1));
        var uno = Contacto("101", "1", "1");
        Assert.True(uno.LeerUno());
        Assert.Equal("ana@x.cl", uno.emacon);
        var once = Contacto("101", "1", "1");
        Assert.True(once.LeerContacto11());
        Assert.Equal("Ana Perez", once.nomcon);
        // Saving a contact loaded with LeerContacto11 must keep the correodte written by the first
        // save.
        once.Grabar();
        Assert.Equal("dte@x.cl", Servidores.Valor("SELECT correodte FROM conContactos WHERE rutcte = 101"));

        string rut = "101", suc = "1";
        // This overload lists by the RUT and branch passed by ref, not by the object's keys, which
        // are null here; its Nombre and e-mail columns come back upper-cased.
        DataTable tabla = Contacto(null, null, null).Leer(ref rut, ref suc);
        Assert.Single(tabla.Rows);
        Assert.Equal("ANA PEREZ", tabla.Rows[0]["Nombre"]);
        Assert.Equal("ana@x.cl".ToUpper(), tabla.Rows[0]["e-mail"]);
    }

    [Fact]
    public void ActualizaContactoCasoYBorrar()
    {
        var c = Contacto("102", "2", "1");
        c.nomcon = "Luis";
        c.Grabar();
        Contacto("102", "2", "2").Grabar();
        var leido = Contacto("102", "2", "1");
        leido.Leer(1);
        leido.foncon1 = "555";
        // actualizaContactoCaso must persist the phone changed on a contact loaded with Leer(1).
        Assert.True(leido.actualizaContactoCaso());
        var otra = Contacto("102", "2", "1");
        otra.LeerUno();
        Assert.Equal("555", otra.foncon1);

        // Borrar removes only contact 1 of branch 2, and contact 2 remains.
        Assert.True(Contacto("102", "2", "1").Borrar());
        Assert.False(Contacto("102", "2", "1").LeerUno());
        Assert.True(Contacto("102", "2", "2").LeerUno());
    }

    [Fact]
    public void UsoNombraLosModulosQueUsanElContacto()
    {
        // Seeds a sales and an inventory document for RUT 103, branch 5, contact 3. Uso must list
        // both modules, each as an asterisk line ending in CRLF, and give an empty string for a
        // contact with no documents.
        Servidores.Ejecutar("INSERT INTO venDocumentos (rutcte, codsuc, codcon) VALUES (@p0, @p1, @p2)", 103, 5, 3);
        Servidores.Ejecutar("INSERT INTO invDocumentos (rutcte, codsuc, codcon) VALUES (@p0, @p1, @p2)", 103, 5, 3);
        Assert.Equal("* Sistema de Ventas\r\n* Sistema de Inventario\r\n", Contacto("103", "5", "3").Uso(3));
        Assert.Equal("", Contacto("103", "5", "4").Uso(4));
    }

    [Fact]
    public void UnRutNoNumericoNoLlegaAlSql()
    {
        // A RUT with spaces and letters must fail with FormatException, so it never becomes part
        // of a query.
        Assert.Throws<FormatException>(() => Contacto("1 OR 1=1", "1", "1").Leer());
    }
}

[Collection("Servidores")]
public class EmpresasTests
{
    [Fact]
    public void GrabarInsertaLuegoActualizaLeerYBorrar()
    {
        var e = new Empresas(MdlVariables.StrCon) { rut = "76000111", dv = "K", empresa = "ACME", region = "13", codigo_actividad = "1", rut_rep = "5", giro = "Ventas" };
        Assert.True(e.Grabar());
        e.empresa = "ACME SPA";
        e.comuna = "2";
        e.numero_resol = "7";
        e.Grabar();
        var leida = new Empresas(MdlVariables.StrCon) { rut = "76000111" };
        Assert.True(leida.Leer());
        Assert.Equal("ACME SPA", leida.empresa);
        Assert.Equal("13", leida.region);
        // One row after two saves means the second Grabar updated the company; region survives
        // that update.
        Assert.Equal(1, Convert.ToInt32(Servidores.Valor("SELECT COUNT(*) FROM PELDAREX.dbo.Empresas WHERE rut = 76000111")));

        Assert.True(leida.Borrar());
        Assert.False(new Empresas(MdlVariables.StrCon) { rut = "76000111" }.Leer());
        // Borrar on a company that is gone returns false, and Grabar on the deleted object inserts
        // it again.
        Assert.False(new Empresas(MdlVariables.StrCon) { rut = "76000111" }.Borrar());
        leida.Grabar();
        Assert.True(new Empresas(MdlVariables.StrCon) { rut = "76000111" }.Leer());
    }

    [Fact]
    public void GrabarSinLosDatosNumericosOpcionales()
    {
        // Leaving the optional numeric fields unset must not stop the insert or the update.
        var e = new Empresas(MdlVariables.StrCon) { rut = "76000222", dv = "1", empresa = "SIN DATOS" };
        Assert.True(e.Grabar());
        e.empresa = "SIN DATOS 2";
        e.Grabar();
        Assert.Equal("SIN DATOS 2", Servidores.Valor("SELECT empresa FROM PELDAREX.dbo.Empresas WHERE rut = 76000222"));
    }

    [Fact]
    public void GrabarDemoAgregaLaEmpresaDemo()
    {
        Assert.True(new Empresas(MdlVariables.StrCon).GrabarDemo());
        var demo = new Empresas(MdlVariables.StrCon) { rut = "1" };
        Assert.True(demo.Leer());
        Assert.Equal("EMPRESA DEMO", demo.empresa);
        Assert.Equal("9", demo.dv);
    }

    [Fact]
    public void FechaServerYExisteBdEmpresa()
    {
        // FechaSrv is reset first, so the assertion proves Fecha_Server wrote the server's date;
        // this assumes the server and the test share the same day.
        MdlVariables.FechaSrv = DateTime.MinValue;
        Assert.True(new Empresas(MdlVariables.StrCon).Fecha_Server());
        Assert.Equal(DateTime.Today, MdlVariables.FechaSrv);
        // Existe_BD_empresa checks by company suffix: 01 must exist on the test server and 99 must
        // not.
        Assert.True(new Empresas(MdlVariables.StrCon).Existe_BD_empresa("01"));
        Assert.False(new Empresas(MdlVariables.StrCon).Existe_BD_empresa("99"));
    }
}

[Collection("Servidores")]
public class ParametrosTests
{
    [Fact]
    public void ClsParametroGuardaLaClaveCifradaYLaDevuelveEnClaro()
    {
        var p = new ClsParametro(MdlVariables.StrCon) { SmtpServidor = "smtp.x.cl", Smtpuerto = "587", Smtpusuario = "avisos", Smtpclave = "s3cr'eto-de-mas-de-treinta-caracteres" };
        Assert.True(p.Grabar());
        // smtp_clave is stored as bytes that must not contain the plaintext prefix, yet Leer must
        // return the full original text.
        var blob = (byte[])Servidores.Valor("SELECT smtp_clave FROM PELDAREX.dbo.Parametros");
        Assert.DoesNotContain("s3cr", System.Text.Encoding.UTF8.GetString(blob));

        var leido = new ClsParametro(MdlVariables.StrCon);
        Assert.True(leido.Leer());
        Assert.Equal("s3cr'eto-de-mas-de-treinta-caracteres", leido.Smtpclave);
        Assert.Equal("587", leido.Smtpuerto);
        // version is filled by Leer although the test never sets it.
        Assert.Equal("1.0", leido.version);

        var malo = new ClsParametro(MdlVariables.StrCon) { SmtpServidor = "otro", Smtpuerto = "abc" };
        // A non-numeric port makes Grabar return false and leaves the stored server name as it
        // was.
        Assert.False(malo.Grabar());
        leido.Leer();
        Assert.Equal("smtp.x.cl", leido.SmtpServidor);
    }

    [Fact]
    public void ClsParametrosPVInsertaLuegoActualizaLaMismaFila()
    {
        var p = new ClsParametrosPV(MdlVariables.StrCon);
        // Leer is false on an empty table; the first Grabar inserts the only row and later saves
        // update it.
        Assert.False(p.Leer());
        p.año = "2026";
        p.version = "2.1";
        p.apikeyJira = "clave";
        Assert.True(p.Grabar());
        p.version = "2.2";
        p.Grabar();
        Assert.Equal(1, Convert.ToInt32(Servidores.Valor("SELECT COUNT(*) FROM postventaParametros")));
        var leido = new ClsParametrosPV(MdlVariables.StrCon);
        Assert.True(leido.Leer());
        Assert.Equal("2.2", leido.version);
        Assert.Equal("2026", leido.año);
        Assert.Equal("clave", leido.apikeyJira);
        Assert.True(leido.Fecha_Server());
        Assert.Equal(DateTime.Today, MdlVariables.FechaSrv);
    }
}
