/*
 * Main window, laid out in code as two tabs. The issued-cases tab offers period options, an origin
 * and a case-number filter; the management tab starts hidden and has more filters and a fixed set
 * of columns. On load the form first probes the connection, then fills the origin list and runs
 * filtrarCasosEmitidos. That method turns the checked period into a start and end, packs every
 * criterion as a string into a dictionary for grilla_casosEmitidos, and binds the first returned
 * table. Errors are logged through MdlVariables.Log and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Sistema_PostVenta
{
    public partial class FrmMenuPrincipal
    {
        // Filtro de la pestaña de casos en gestion.
        private Dictionary<string, string> filtroGestion = new Dictionary<string, string>();
        /// <summary>
        /// Built in the constructor from MdlVariables.StrCon, so the connection string must already
        /// be set when the form is created.
        /// </summary>
        private ClsCasos unCaso;

        internal Panel PanelSuperior;
        internal Button BtnCasosGestion;
        internal SuperTabControl SuperTabControl1;
        internal SuperTabItem SuperTabItemCasosEmitidos;
        internal SuperTabItem SuperTabItemCasosGestion;
        internal Panel PanelCasosEmitidos;
        internal CheckBoxX CheckBoxCasosHoy;
        internal CheckBoxX CheckBoxCasosActual;
        internal CheckBoxX CheckBoxCasosMesAnterior;
        internal CheckBoxX CheckBoxCasosAñoActual;
        internal CheckBoxX chbAñoAnterior;
        internal CheckBoxX CheckBoxCasosTodas;
        internal CheckBoxX chkCasosRango;
        internal DateTimePicker dtpCasosDesde;
        internal DateTimePicker dtpCasosHasta;
        internal ComboBoxEx cmbOrigen;
        internal TextBoxX txtNumCaso;
        internal Label lblTexto;
        internal Button btnFiltrarCasos;
        internal Button btnExportarCasos;
        internal Label LblInfoCasoEmitidos;
        internal Label lblgeneraExcel;
        internal DataGridView dgvCasosEmitidos;
        internal Panel PanelCasosGestion;
        internal CheckBoxX rbGestionHoy;
        internal CheckBoxX rbGestionActual;
        internal CheckBoxX rbGestionAnterior;
        internal CheckBoxX rbGestionTodas;
        internal CheckBoxX chGestionRango;
        internal DateTimePicker DtpGestionDesde;
        internal DateTimePicker DtpGestionHasta;
        internal TextBoxX txtGestionRUT;
        internal TextBoxX txtGestionDigVer;
        internal ComboBoxEx cmbGestionPrioridad;
        internal ComboBoxEx cmbGestionEstado;
        internal ComboBoxEx cmbGestionResponsable;
        internal ComboBoxEx cmbGestionOrigen;
        internal TextBoxX txtGestionNumCaso;
        internal Button BtnGestionFiltrar;
        internal Button BtnGestionExportar;
        internal Label LblCerrarGestion;
        internal DataGridView dgvCasosGestion;

        public FrmMenuPrincipal()
        {
            InitializeComponent();
            unCaso = new ClsCasos(MdlVariables.StrCon);
        }

        // Ubica un control en su contenedor.
        private static T Ubicar<T>(T control, Control padre, int x, int y, int ancho, string texto = null) where T : Control
        {
            // Returns the same control, so one call both places it and assigns the field; a null
            // texto leaves Text unchanged.
            control.Location = new Point(x, y);
            control.Width = ancho;
            if (texto != null) control.Text = texto;
            padre.Controls.Add(control);
            return control;
        }

        private static CheckBoxX Periodo(Control padre, int x, int y, string texto)
        {
            return Ubicar(new CheckBoxX { CheckBoxStyle = eCheckBoxStyle.RadioButton }, padre, x, y, 120, texto);
        }

        private static DataGridView Grilla(Control padre)
        {
            var grilla = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = SystemColors.Window
            };
            padre.Controls.Add(grilla);
            // BringToFront gives the Fill grid the front z-order, so it is docked last and fills
            // only the space below the Top filter panel.
            grilla.BringToFront();
            return grilla;
        }

        /// <summary>
        /// The tab control is added before the top panel, so the panel, added last, docks first and
        /// the tabs fill the rest. On the management tab Rango is a plain CheckBoxX rather than
        /// radio-styled, and its grid gets nine fixed columns here, while the issued grid takes its
        /// columns from the bound DataTable.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Text = "Sistema Post Venta";
            Name = "FrmMenuPrincipal";
            ClientSize = new Size(1180, 680);
            StartPosition = FormStartPosition.CenterScreen;

            PanelSuperior = new Panel { Dock = DockStyle.Top, Height = 44 };
            BtnCasosGestion = Ubicar(new Button { Height = 32, Image = My.Resources.Resources.gestionGrilla_24x24, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleRight }, PanelSuperior, 8, 6, 150, "Casos Gestión");
            lblgeneraExcel = Ubicar(new Label { Visible = false, AutoSize = true, ForeColor = Color.DarkGreen }, PanelSuperior, 180, 14, 300);

            SuperTabControl1 = new SuperTabControl { Dock = DockStyle.Fill };
            SuperTabItemCasosEmitidos = new SuperTabItem { Text = "Casos Emitidos" };
            SuperTabItemCasosGestion = new SuperTabItem { Text = "Casos Gestión", Visible = false };
            SuperTabControl1.AddTab(SuperTabItemCasosEmitidos);
            SuperTabControl1.AddTab(SuperTabItemCasosGestion);

            // Casos emitidos
            PanelCasosEmitidos = new Panel { Dock = DockStyle.Top, Height = 96 };
            SuperTabItemCasosEmitidos.AttachedControl.Controls.Add(PanelCasosEmitidos);
            CheckBoxCasosHoy = Periodo(PanelCasosEmitidos, 8, 6, "Hoy");
            CheckBoxCasosActual = Periodo(PanelCasosEmitidos, 8, 30, "Mes actual");
            CheckBoxCasosActual.Checked = true;
            CheckBoxCasosMesAnterior = Periodo(PanelCasosEmitidos, 8, 54, "Mes anterior");
            CheckBoxCasosAñoActual = Periodo(PanelCasosEmitidos, 136, 6, "Año actual");
            chbAñoAnterior = Periodo(PanelCasosEmitidos, 136, 30, "Año anterior");
            CheckBoxCasosTodas = Periodo(PanelCasosEmitidos, 136, 54, "Todas");
            chkCasosRango = Periodo(PanelCasosEmitidos, 264, 6, "Rango");
            dtpCasosDesde = Ubicar(new DateTimePicker { Format = DateTimePickerFormat.Short }, PanelCasosEmitidos, 264, 30, 110);
            dtpCasosHasta = Ubicar(new DateTimePicker { Format = DateTimePickerFormat.Short }, PanelCasosEmitidos, 264, 58, 110);
            Ubicar(new Label { AutoSize = true }, PanelCasosEmitidos, 400, 8, 60, "Origen");
            cmbOrigen = Ubicar(new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList }, PanelCasosEmitidos, 470, 4, 180);
            Ubicar(new Label { AutoSize = true }, PanelCasosEmitidos, 400, 36, 60, "N° Caso");
            txtNumCaso = Ubicar(new TextBoxX { ButtonCustomVisible = true }, PanelCasosEmitidos, 470, 32, 120);
            lblTexto = Ubicar(new Label { Visible = false, AutoSize = true, ForeColor = Color.Red }, PanelCasosEmitidos, 600, 36, 120, "Caso no existe");
            btnFiltrarCasos = Ubicar(new Button { Height = 28 }, PanelCasosEmitidos, 680, 2, 100, "Filtrar");
            btnExportarCasos = Ubicar(new Button { Height = 28, Image = My.Resources.Resources.file_24x24, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleRight }, PanelCasosEmitidos, 790, 2, 140, "Exportar Excel");
            LblInfoCasoEmitidos = Ubicar(new Label { AutoSize = true }, PanelCasosEmitidos, 400, 66, 300);
            dgvCasosEmitidos = Grilla(SuperTabItemCasosEmitidos.AttachedControl);

            // Casos en gestion
            PanelCasosGestion = new Panel { Dock = DockStyle.Top, Height = 96 };
            SuperTabItemCasosGestion.AttachedControl.Controls.Add(PanelCasosGestion);
            rbGestionHoy = Periodo(PanelCasosGestion, 8, 6, "Hoy");
            rbGestionActual = Periodo(PanelCasosGestion, 8, 30, "Mes actual");
            rbGestionActual.Checked = true;
            rbGestionAnterior = Periodo(PanelCasosGestion, 8, 54, "Mes anterior");
            rbGestionTodas = Periodo(PanelCasosGestion, 136, 6, "Todas");
            chGestionRango = Ubicar(new CheckBoxX(), PanelCasosGestion, 136, 30, 80, "Rango");
            DtpGestionDesde = Ubicar(new DateTimePicker { Format = DateTimePickerFormat.Short }, PanelCasosGestion, 220, 30, 110);
            DtpGestionHasta = Ubicar(new DateTimePicker { Format = DateTimePickerFormat.Short }, PanelCasosGestion, 220, 58, 110);
            Ubicar(new Label { AutoSize = true }, PanelCasosGestion, 350, 8, 60, "RUT");
            txtGestionRUT = Ubicar(new TextBoxX(), PanelCasosGestion, 420, 4, 100);
            txtGestionDigVer = Ubicar(new TextBoxX { ButtonCustomVisible = true }, PanelCasosGestion, 524, 4, 50);
            Ubicar(new Label { AutoSize = true }, PanelCasosGestion, 350, 36, 60, "Prioridad");
            cmbGestionPrioridad = Ubicar(new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList }, PanelCasosGestion, 420, 32, 154);
            cmbGestionPrioridad.Items.AddRange(new object[] { "(TODAS)", "ALTA", "MEDIA", "BAJA" });
            Ubicar(new Label { AutoSize = true }, PanelCasosGestion, 350, 64, 60, "Estado");
            cmbGestionEstado = Ubicar(new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList }, PanelCasosGestion, 420, 60, 154);
            cmbGestionEstado.Items.AddRange(new object[] { "(TODOS)", "ABIERTO", "EN PROCESO", "CERRADO" });
            Ubicar(new Label { AutoSize = true }, PanelCasosGestion, 590, 8, 80, "Responsable");
            cmbGestionResponsable = Ubicar(new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList }, PanelCasosGestion, 680, 4, 160);
            Ubicar(new Label { AutoSize = true }, PanelCasosGestion, 590, 36, 80, "Origen");
            cmbGestionOrigen = Ubicar(new ComboBoxEx { DropDownStyle = ComboBoxStyle.DropDownList }, PanelCasosGestion, 680, 32, 160);
            Ubicar(new Label { AutoSize = true }, PanelCasosGestion, 590, 64, 80, "N° Caso");
            txtGestionNumCaso = Ubicar(new TextBoxX(), PanelCasosGestion, 680, 60, 160);
            BtnGestionFiltrar = Ubicar(new Button { Height = 28 }, PanelCasosGestion, 860, 2, 100, "Filtrar");
            BtnGestionExportar = Ubicar(new Button { Height = 28, Image = My.Resources.Resources.file_24x24, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleRight }, PanelCasosGestion, 860, 34, 140, "Exportar Excel");
            LblCerrarGestion = Ubicar(new Label { AutoSize = true, ForeColor = Color.Blue, Cursor = Cursors.Hand }, PanelCasosGestion, 1010, 8, 60, "Cerrar");
            dgvCasosGestion = Grilla(SuperTabItemCasosGestion.AttachedControl);
            foreach (string titulo in new[] { "N° Caso", "Fecha", "RUT", "Cliente", "Asunto", "Prioridad", "Estado", "Responsable", "Origen" })
                dgvCasosGestion.Columns.Add(titulo, titulo);

            Controls.Add(SuperTabControl1);
            Controls.Add(PanelSuperior);

            Load += FrmMenuPrincipal_Load;
            BtnCasosGestion.Click += BtnCasosGestion_Click;
            btnFiltrarCasos.Click += btnFiltrarCasos_Click;
            btnExportarCasos.Click += btnExportarCasos_Click;
            CheckBoxCasosActual.CheckedChanged += CheckBoxCasosActual_CheckedChanged;
            CheckBoxCasosMesAnterior.CheckedChanged += CheckBoxCasosMesAnterior_CheckedChanged;
            CheckBoxCasosHoy.CheckedChanged += CheckBoxCasosHoy_CheckedChanged;
            CheckBoxCasosTodas.CheckedChanged += CheckBoxCasosTodas_CheckedChanged;
            CheckBoxCasosAñoActual.CheckedChanged += CheckBoxCasosAñoActual_CheckedChanged;
            chbAñoAnterior.CheckedChanged += chbAñoAnterior_CheckedChanged;
            chkCasosRango.CheckedChanged += chkCasosRango_CheckedChanged;
            dgvCasosEmitidos.MouseDown += dgvCasosEmitidos_MouseDown;
            txtNumCaso.ButtonCustomClick += txtNumCaso_ButtonCustomClick;
            txtNumCaso.KeyPress += txtNumCaso_KeyPress;
            txtNumCaso.Click += txtNumCaso_Click;
            txtNumCaso.Enter += txtNumCaso_Enter;
            LblCerrarGestion.Click += LblCerrarGestion_Click;
            BtnGestionFiltrar.Click += BtnGestionFiltrar_Click;
            BtnGestionExportar.Click += BtnGestionExportar_Click;
            txtGestionRUT.KeyUp += txtGestionRUT_KeyUp;
            txtGestionRUT.MouseLeave += txtGestionRUT_MouseLeave;
            txtGestionDigVer.ButtonCustomClick += txtGestionDigVer_ButtonCustomClick;
            ResumeLayout(false);
        }

        private void FrmMenuPrincipal_Load(object sender, EventArgs e)
        {
            // When no connection can be opened, the combo and the grid are left untouched;
            // server_ok has already logged the reason.
            if (!server_ok())
                return;
            ComboBox miCombo = cmbOrigen;
            // A ref argument must match the parameter type exactly, so the ComboBoxEx field is
            // first copied into a ComboBox local.
            cargaOrigen(ref miCombo);
            // Runs after the origin list is filled, so SelectedValue can feed the origin
            // criterion.
            filtrarCasosEmitidos();
        }

        private void btnFiltrarCasos_Click(object sender, EventArgs e)
        {
            filtrarCasosEmitidos();
        }

        /// <summary>
        /// Verdadero cuando se puede abrir una conexion con StrCon; si no, avisa al usuario.
        /// </summary>
        public bool server_ok()
        {
            // The connection is opened only as a probe and disposed at once. Any exception,
            // whether from a bad connection string or an unreachable server, is logged and
            // returned as false.
            try
            {
                using (var cnn = new SqlConnection(MdlVariables.StrCon))
                {
                    cnn.Open();
                }
                return true;
            }
            catch (Exception ex)
            {
                MdlVariables.Log(MdlVariables.dirdellog, "No hay conexión con el servidor: " + ex.Message, Name, true, MessageBoxIcon.Exclamation, "Alerta", true);
                return false;
            }
        }

        /// <summary>
        /// Busca el cliente por su RUT y llena el digito verificador; queda vacio si el RUT no existe.
        /// </summary>
        public void Consulta_Cte(ref TextBox miRut, ref TextBox miDigVer)
        {
            // Cleared first, so a non-numeric RUT, an unknown RUT, a null dvcte or a failed query
            // all leave the check digit empty.
            miDigVer.Text = "";
            long rut;
            if (!long.TryParse(miRut.Text.Trim(), out rut))
                return;
            try
            {
                // The RUT is sent as a long parameter parsed above, not joined into the SQL text.
                SqlDataReader registro = new BD(MdlVariables.StrCon).obtenerDatos("SELECT dvcte FROM cteClientes WHERE rutcte = @rutcte", new SqlParameter("@rutcte", rut));
                if (registro.Read() && !Convert.IsDBNull(registro["dvcte"]))
                    miDigVer.Text = Convert.ToString(registro["dvcte"]);
                registro.Close();
            }
            catch (Exception ex)
            {
                MdlVariables.Log(MdlVariables.dirdellog, string.Format("ERROR – ‘{0}’", "al buscar cliente" + ex.Message), Name + " " + ex.StackTrace, true, MessageBoxIcon.Exclamation, "Alerta", true);
            }
        }

        /// <summary>
        /// Filtra los casos emitidos con el periodo marcado, el origen y el numero de caso.
        /// </summary>
        public void filtrarCasosEmitidos()
        {
            // Defaults to the whole current month, from the 1st at 00:00:00 to the last day at
            // 23:59:59; in a leap-year February, DaysInMonth gives 29. The branches are tested in
            // order and the first checked option replaces the pair. With no option checked, the
            // current month is kept.
            DateTime ahora = DateAndTime.Now;
            DateTime FechaInicio = new DateTime(ahora.Year, ahora.Month, 1, 0, 0, 0);
            DateTime FechaTermino = new DateTime(ahora.Year, ahora.Month, DateTime.DaysInMonth(ahora.Year, ahora.Month), 23, 59, 59);
            // Rango is tested first, so when it is checked the picker values, with their time of
            // day, win over every other option.
            if (chkCasosRango.Checked)
            {
                FechaInicio = dtpCasosDesde.Value;
                FechaTermino = dtpCasosHasta.Value;
            }
            else if (CheckBoxCasosMesAnterior.Checked)
            {
                // AddMonths handles the year change, so in January the previous month is December
                // of the year before.
                DateTime mesAnterior = ahora.AddMonths(-1);
                FechaInicio = new DateTime(mesAnterior.Year, mesAnterior.Month, 1, 0, 0, 0);
                FechaTermino = new DateTime(mesAnterior.Year, mesAnterior.Month, DateTime.DaysInMonth(mesAnterior.Year, mesAnterior.Month), 23, 59, 59);
            }
            else if (CheckBoxCasosHoy.Checked)
            {
                // Start and end are both the current instant, time included.
                FechaInicio = ahora;
                FechaTermino = ahora;
            }
            else if (CheckBoxCasosAñoActual.Checked || chbAñoAnterior.Checked)
            {
                // Both year options share this branch: in year Y, Año actual gives Y and Año
                // anterior gives Y-1, each from January 1 at 00:00:00 to December 31 at 23:59:59.
                int año = CheckBoxCasosAñoActual.Checked ? ahora.Year : ahora.Year - 1;
                FechaInicio = new DateTime(año, 1, 1, 0, 0, 0);
                FechaTermino = new DateTime(año, 12, 31, 23, 59, 59);
            }
            else if (CheckBoxCasosTodas.Checked)
            {
                FechaInicio = new DateTime(1900, 1, 1, 0, 0, 0);
                FechaTermino = new DateTime(9999, 12, 31, 23, 59, 59);
            }

            var filtro = new Dictionary<string, string>();
            // The two bounds are formatted differently: the start as a short date, which drops its
            // time of day, and the end through Conversions.ToString, which keeps the time. Both
            // follow the current culture.
            filtro["fecIni"] = FechaInicio.ToShortDateString();
            filtro["FecFin"] = Conversions.ToString(FechaTermino);
            // Criteria this tab does not filter on are sent as "0" or as empty strings.
            filtro["rut"] = "0";
            filtro["tipocaso"] = "0";
            filtro["prioridad"] = "0";
            filtro["estado"] = "0";
            filtro["responsable"] = "";
            // With no origin selected, SelectedValue is null and the origin criterion becomes "0".
            filtro["origen"] = Conversions.ToString(cmbOrigen.SelectedValue ?? 0);
            filtro["filtro"] = "";
            filtro["numcaso"] = txtNumCaso.Text.Trim();
            filtro["supervisor"] = "";
            filtro["operador"] = "";
            try
            {
                // Only the first table of the returned DataSet is bound, and the label counts its
                // rows; 12 rows give "12 casos emitidos".
                DataTable tabla = grilla_casosEmitidos(filtro).Tables[0];
                dgvCasosEmitidos.DataSource = tabla;
                LblInfoCasoEmitidos.Text = tabla.Rows.Count + " casos emitidos";
            }
            catch (Exception ex)
            {
                MdlVariables.Log(MdlVariables.dirdellog, string.Format("ERROR – ‘{0}’", "al filtrar casos" + ex.Message), Name + " " + ex.StackTrace, true, MessageBoxIcon.Exclamation, "Alerta", true);
            }
        }
    }
}
