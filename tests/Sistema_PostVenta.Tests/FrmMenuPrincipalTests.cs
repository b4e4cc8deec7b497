/*
 * Drives the main menu form against seeded SQL data, using its public controls and, through
 * reflection, its private event handlers, and checks which case numbers each filter leaves in the
 * two grids. The constructor seeds clients, origins, users and five cases once for the whole run,
 * then opens a fresh form for every test, and Dispose closes it. The class sits in the
 * "Servidores" collection, so the database and MdlVariables.StrCon already exist when seeding
 * runs. Numeros reduces a grid to the sorted seeded case numbers, so rows outside that range never
 * change an assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sistema_PostVenta;
using Xunit;

[Collection("Servidores")]
public class FrmMenuPrincipalTests : IDisposable
{
    /// <summary>
    /// Static because xUnit builds a new instance for each test, and without it every test would
    /// insert the same rows again.
    /// </summary>
    private static bool _datos;
    /// <summary>
    /// Read once, so every seeded date and every month-based expectation uses the same day.
    /// </summary>
    private static readonly DateTime Hoy = DateTime.Today;
    private readonly FrmMenuPrincipal f;

    public FrmMenuPrincipalTests()
    {
        if (!_datos)
        {
            // The flag is set before the inserts run, so if one insert throws, later tests do not
            // try the seeding again.
            _datos = true;
            Servidores.Ejecutar("INSERT INTO cteClientes (rutcte, dvcte, nomcte) VALUES (77, 'K', 'ACME'), (88, '5', 'BETA')");
            Servidores.Ejecutar("INSERT INTO postventaOrigen (codorigen, nomorigen) VALUES (1, 'CORREO'), (2, 'TELEFONO')");
            Servidores.Ejecutar("INSERT INTO PELDAREX.dbo.Usuarios (login, perfilPostventa) VALUES ('SOPORTE1', 1), ('VENTAS', 0)");
            // numcaso, fecha, rut, prioridad, estado, responsable, origen
            Caso(1001, Hoy.AddSeconds(1), 77, 1, 1, "SOPORTE1", 1);
            // Each case falls in one period: 1001 is today at 00:00:01, 1002 is the 15th of last
            // month, 1003 is January 1 of this year, 1004 is June of last year, and 1005 is in
            // 2010, which only "all" or a range can reach.
            Caso(1002, new DateTime(Hoy.AddMonths(-1).Year, Hoy.AddMonths(-1).Month, 15), 88, 2, 2, null, 2);
            Caso(1003, new DateTime(Hoy.Year, 1, 1), 88, 3, 3, "SOPORTE1", 2);
            Caso(1004, new DateTime(Hoy.Year - 1, 6, 10), 77, 1, 1, null, 1);
            Caso(1005, new DateTime(2010, 5, 5, 10, 0, 0), 77, 2, 3, null, 1);
        }
        // Show followed by DoEvents lets the form's load handlers fill the grids and combos before
        // any assertion reads them.
        f = new FrmMenuPrincipal();
        f.Show();
        Application.DoEvents();
    }

    private static void Caso(int num, DateTime fecha, int rut, int prioridad, int estado, string responsable, int origen)
    {
        Servidores.Ejecutar("INSERT INTO postventaCasos (numcaso, fecha, rutcte, asunto, tipocaso, prioridad, estado, responsable, codorigen) VALUES (@p0, @p1, @p2, @p3, 1, @p4, @p5, @p6, @p7)",
            num, fecha, rut, "Caso " + num, prioridad, estado, (object)responsable ?? DBNull.Value, origen);
    }

    private static List<int> Numeros(DataGridView grilla)
    {
        // Takes the first cell of each row and keeps only 1001 to 1099, in ascending order; for
        // example, rows 1003, 1001 and 42 give [1001, 1003].
        return grilla.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToInt32(r.Cells[0].Value)).Where(n => n > 1000 && n < 1100).OrderBy(n => n).ToList();
    }

    private void Manejador(string nombre, EventArgs e)
    {
        // Calls a private instance handler by its exact name, with the form as sender; a
        // misspelled name makes GetMethod return null and the call fail.
        typeof(FrmMenuPrincipal).GetMethod(nombre, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, e });
    }

    public void Dispose()
    {
        f.Dispose();
    }

    [Fact]
    public void CadaPeriodoDeCasosEmitidosRefiltraLaGrilla()
    {
        var mesActual = new List<int> { 1001 };
        // The default view shows the current month, which always holds 1001; 1003 (dated January
        // 1) joins it only when the test runs in January.
        if (Hoy.Month == 1) mesActual.Add(1003);
        Assert.Equal(mesActual, Numeros(f.dgvCasosEmitidos));
        // The label counts every grid row, not only the seeded numbers that Numeros keeps.
        Assert.Equal(f.dgvCasosEmitidos.Rows.Count + " casos emitidos", f.LblInfoCasoEmitidos.Text);

        f.CheckBoxCasosHoy.Checked = true;
        // Checking one period clears the current-month box, so the period boxes behave as
        // exclusive choices that each refilter straight away.
        Assert.False(f.CheckBoxCasosActual.Checked);
        Assert.Equal(new List<int> { 1001 }, Numeros(f.dgvCasosEmitidos));
        f.CheckBoxCasosMesAnterior.Checked = true;
        Assert.Contains(1002, Numeros(f.dgvCasosEmitidos));
        Assert.DoesNotContain(1001, Numeros(f.dgvCasosEmitidos));
        f.CheckBoxCasosAñoActual.Checked = true;
        Assert.Contains(1003, Numeros(f.dgvCasosEmitidos));
        Assert.DoesNotContain(1004, Numeros(f.dgvCasosEmitidos));
        f.chbAñoAnterior.Checked = true;
        Assert.Contains(1004, Numeros(f.dgvCasosEmitidos));
        Assert.DoesNotContain(1003, Numeros(f.dgvCasosEmitidos));
        f.CheckBoxCasosTodas.Checked = true;
        Assert.Equal(new List<int> { 1001, 1002, 1003, 1004, 1005 }, Numeros(f.dgvCasosEmitidos));
        // Both dates are set before the range box is checked, because checking it is what
        // refilters; May 2010 holds only 1005.
        f.dtpCasosDesde.Value = new DateTime(2010, 5, 1);
        f.dtpCasosHasta.Value = new DateTime(2010, 5, 31);
        f.chkCasosRango.Checked = true;
        Assert.Equal(new List<int> { 1005 }, Numeros(f.dgvCasosEmitidos));

        f.CheckBoxCasosTodas.Checked = true;
        // The origin filter applies only on the button click; origin 2 holds 1002 and 1003.
        f.cmbOrigen.SelectedValue = 2;
        f.btnFiltrarCasos.PerformClick();
        Assert.Equal(new List<int> { 1002, 1003 }, Numeros(f.dgvCasosEmitidos));
    }

    [Fact]
    public void NumeroDeCasoSoloDigitosYEnterFiltraAlCaso()
    {
        var letra = new KeyPressEventArgs('a');
        // A letter is swallowed by setting Handled, while a digit passes through.
        Manejador("txtNumCaso_KeyPress", letra);
        Assert.True(letra.Handled);
        var digito = new KeyPressEventArgs('7');
        Manejador("txtNumCaso_KeyPress", digito);
        Assert.False(digito.Handled);

        f.txtNumCaso.Text = "1004";
        // Enter with an existing number shows only that case and keeps lblTexto hidden; with an
        // unknown number (999 below), lblTexto shows and the grid holds no seeded case.
        Manejador("txtNumCaso_KeyPress", new KeyPressEventArgs('\r'));
        Assert.False(f.lblTexto.Visible);
        Assert.Equal(new List<int> { 1004 }, Numeros(f.dgvCasosEmitidos));

        f.txtNumCaso.Text = "999";
        Manejador("txtNumCaso_KeyPress", new KeyPressEventArgs('\r'));
        Assert.True(f.lblTexto.Visible);
        Assert.Empty(Numeros(f.dgvCasosEmitidos));
    }

    [Fact]
    public void CasosGestionSeAbreConSusCombosYFiltra()
    {
        // The management tab stays hidden until its button both shows it and selects it.
        Assert.False(f.SuperTabItemCasosGestion.Visible);
        f.BtnCasosGestion.PerformClick();
        Assert.True(f.SuperTabItemCasosGestion.Visible);
        Assert.Same(f.SuperTabItemCasosGestion, f.SuperTabControl1.SelectedTab);
        var responsables = f.cmbGestionResponsable.Items.Cast<System.Data.DataRowView>().Select(r => r["cod"].ToString()).ToList();
        // The blank entry means all responsables; VENTAS is seeded with perfilPostventa 0 and is
        // given no case, and it is not listed.
        Assert.Equal(new List<string> { "", "SIN RESPONSABLE", "SOPORTE1" }, responsables);
        Assert.Equal("(TODOS)", f.cmbGestionOrigen.Text);

        f.rbGestionTodas.Checked = true;
        Assert.Contains(1003, Numeros(f.dgvCasosGestion));
        // 1004, from last year, shows up only once the range from 2000 below is enabled.
        Assert.DoesNotContain(1004, Numeros(f.dgvCasosGestion));

        f.chGestionRango.Checked = true;
        // 2000 through tomorrow covers all five cases, from 1005 in 2010 up to 1001 today.
        f.DtpGestionDesde.Value = new DateTime(2000, 1, 1);
        f.DtpGestionHasta.Value = Hoy.AddDays(1);
        // Each pair applies one filter and gives the cases it must leave; for example, RUT 88
        // leaves 1002 and 1003, and prioridad index 3 leaves only 1003.
        var filtros = new List<Tuple<Action, List<int>>>
        {
            Tuple.Create<Action, List<int>>(() => f.txtGestionRUT.Text = "88", new List<int> { 1002, 1003 }),
            Tuple.Create<Action, List<int>>(() => f.cmbGestionPrioridad.SelectedIndex = 3, new List<int> { 1003 }),
            Tuple.Create<Action, List<int>>(() => f.cmbGestionEstado.SelectedIndex = 2, new List<int> { 1002 }),
            Tuple.Create<Action, List<int>>(() => f.cmbGestionResponsable.SelectedValue = "SIN RESPONSABLE", new List<int> { 1002, 1004, 1005 }),
            Tuple.Create<Action, List<int>>(() => f.cmbGestionResponsable.SelectedValue = "SOPORTE1", new List<int> { 1001, 1003 }),
            Tuple.Create<Action, List<int>>(() => f.cmbGestionOrigen.SelectedValue = 1, new List<int> { 1001, 1004, 1005 }),
            Tuple.Create<Action, List<int>>(() => f.txtGestionNumCaso.Text = "1005", new List<int> { 1005 }),
        };
        foreach (var filtro in filtros)
        {
            // Every filter goes back to its "all" value before the next one is applied, so the
            // filters never add up across iterations.
            f.txtGestionRUT.Text = "";
            f.txtGestionNumCaso.Text = "";
            f.cmbGestionPrioridad.SelectedIndex = 0;
            f.cmbGestionEstado.SelectedIndex = 0;
            f.cmbGestionResponsable.SelectedValue = "";
            f.cmbGestionOrigen.SelectedValue = 0;
            filtro.Item1();
            f.BtnGestionFiltrar.PerformClick();
            Assert.Equal(filtro.Item2, Numeros(f.dgvCasosGestion));
        }
        // After the last filter only 1005 remains, and column 4 holds its asunto.
        Assert.Equal("Caso 1005", f.dgvCasosGestion.Rows[0].Cells[4].Value);

        f.BtnGestionFiltrar.Focus();
        Manejador("LblCerrarGestion_Click", EventArgs.Empty);
        Assert.False(f.SuperTabItemCasosGestion.Visible);
    }

    [Fact]
    public void ElRutTraeSuDigitoVerificador()
    {
        f.BtnCasosGestion.PerformClick();
        f.txtGestionRUT.Text = "77";
        // Leaving the RUT box looks up the stored dvcte (77 gives K), a key press clears it, and
        // an RUT with no client (12345) leaves it empty.
        Manejador("txtGestionRUT_MouseLeave", EventArgs.Empty);
        Assert.Equal("K", f.txtGestionDigVer.Text);
        Manejador("txtGestionRUT_KeyUp", new KeyEventArgs(Keys.D8));
        Assert.Equal("", f.txtGestionDigVer.Text);
        f.txtGestionRUT.Text = "12345";
        Manejador("txtGestionRUT_MouseLeave", EventArgs.Empty);
        Assert.Equal("", f.txtGestionDigVer.Text);
    }

    [Fact]
    public void ClicDerechoHaceActualLaCeldaBajoElPuntero()
    {
        // "All" fills the grid so that row 1 exists; the click point is 2 pixels inside cell
        // (2,1), clear of its border.
        f.CheckBoxCasosTodas.Checked = true;
        var celda = f.dgvCasosEmitidos.GetCellDisplayRectangle(2, 1, false);
        Manejador("dgvCasosEmitidos_MouseDown", new MouseEventArgs(MouseButtons.Right, 1, celda.X + 2, celda.Y + 2, 0));
        Assert.Equal(2, f.dgvCasosEmitidos.CurrentCell.ColumnIndex);
        Assert.Equal(1, f.dgvCasosEmitidos.CurrentCell.RowIndex);
    }
}
