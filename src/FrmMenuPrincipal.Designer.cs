#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Sistema_PostVenta
{
	public partial class FrmMenuPrincipal : global::DevComponents.DotNetBar.RibbonForm
	{
		private static string EscaparSql(string valor)
		{
			return valor?.Replace("'", "''");
		}

		public void cargarResponsable(ref ComboBox miCombo)
		{
			string cSQL = " SELECT '' as cod , '(TODOS)' AS descripcion";
			cSQL = cSQL + " UNION";
			cSQL = cSQL + " SELECT 'SIN RESPONSABLE' as cod , 'SIN RESPONSABLE' AS descripcion";
			cSQL = cSQL + " UNION";
			cSQL = cSQL + " SELECT login as cod , login as descripcion FROM [PELDAREX].[dbo].[Usuarios] WHERE perfilPostventa = 1 ";
			try
			{
				using (var cnn = new SqlConnection(MdlVariables.StrCon))
				{
					cnn.Open();
					var adap = new SqlDataAdapter(cSQL, cnn);
					var Tb1 = new DataTable("Tabla");
					adap.Fill(Tb1);
					miCombo.DataSource = Tb1;
					miCombo.DisplayMember = "descripcion";
					miCombo.ValueMember = "cod";
				}
			}
			catch (Exception ex)
			{
				MdlVariables.Log(MdlVariables.dirdellog, string.Format("ERROR – ‘{0}’", "al cargar combo" + ex.Message), Name + " " + ex.StackTrace, true, MessageBoxIcon.Exclamation, "Alerta", true);
			}
		}

		public void cargaOrigen(ref ComboBox miCombo)
		{
			string cSQL = " SELECT 0 as codorigen , '(TODOS)' AS nomorigen";
			cSQL = cSQL + " UNION";
			cSQL = cSQL + " SELECT codorigen, nomorigen FROM postventaOrigen ";
			cSQL = cSQL + " ORDER BY nomorigen ASC";
			try
			{
				using (var cnn = new SqlConnection(MdlVariables.StrCon))
				{
					cnn.Open();
					var adap = new SqlDataAdapter(cSQL, cnn);
					var Tb1 = new DataTable("Tabla");
					adap.Fill(Tb1);
					miCombo.DataSource = Tb1;
					miCombo.DisplayMember = "nomorigen";
					miCombo.ValueMember = "codorigen";
				}
			}
			catch (Exception ex)
			{
				MdlVariables.Log(MdlVariables.dirdellog, string.Format("ERROR – ‘{0}’", "al cargar combo" + ex.Message), Name + " " + ex.StackTrace, true, MessageBoxIcon.Exclamation, "Alerta", true);
			}

			miCombo.SelectedValue = 0;
		}

		public bool GridAExcel(DataGridView migrid)
		{
            Microsoft.Office.Interop.Excel.Application App_Excel;
			if (LblInfoCasoEmitidos.Visible)
			{
				lblgeneraExcel.Text = "Generando Archivo Excel un Momento ... ";
				lblgeneraExcel.Visible = true;
			}

			Application.DoEvents();
			App_Excel = (Microsoft.Office.Interop.Excel.Application)Interaction.CreateObject("excel.application");
			try
			{
				Microsoft.Office.Interop.Excel.Workbook oWB;
				Microsoft.Office.Interop.Excel.Worksheet oSheet;
				oWB = App_Excel.Workbooks.Add(Missing.Value);
				oSheet = (Microsoft.Office.Interop.Excel.Worksheet)oWB.Worksheets.Add(Missing.Value, Missing.Value, Missing.Value, Missing.Value);

				// Export titles.
				int iCol = migrid.ColumnCount;


				// Encabezados

				foreach (DataGridViewColumn columna in migrid.Columns)
				{
					Application.DoEvents();
					if (columna.Visible)
					{
						oSheet.Cells[1, columna.DisplayIndex + 1] = columna.HeaderText.ToUpper();
					}
				}

				// Columnas

				foreach (DataGridViewRow fila in migrid.Rows)
				{
					for (int jj = 0; jj <= iCol - 1; jj++)
					{
						Application.DoEvents();
						if (migrid.Columns[jj].Visible == true)
						{
							oSheet.Cells[fila.Index + 2, migrid.Columns[jj].DisplayIndex + 1] = fila.Cells[jj].Value;
						}
					}
				}

				// Apariencia de planilla

				NewLateBinding.LateSetComplex(NewLateBinding.LateGet(oSheet.Rows[1, Missing.Value], null, "Font", new object[] {  }, null, null, null), null, "Bold", new object[] { 1 }, null, null, true, true);
				NewLateBinding.LateSetComplex(oSheet.Rows[1, Missing.Value], null, "HorizontalAlignment", new object[] { Microsoft.Office.Interop.Excel.Constants.xlLeft }, null, null, true, true);
				oSheet.Columns.AutoFit();
				App_Excel.Application.Visible = true;

				// limpiar
				GC.Collect();
				GC.WaitForPendingFinalizers();
				Marshal.FinalReleaseComObject(oWB);
				Marshal.FinalReleaseComObject(oSheet);
				Marshal.FinalReleaseComObject(App_Excel);
			}
			catch (Exception ex)
			{
				Interaction.MsgBox(ex.Message, MsgBoxStyle.Critical | MsgBoxStyle.OkOnly, "Error al exportar a Excel");
				return false;
			}

			return true;
		}

		private void btnExportarCasos_Click( object sender, EventArgs e )
		{
			GridAExcel( dgvCasosEmitidos );
			lblgeneraExcel.Visible = false;
		}

		private void CheckBoxCasosActual_CheckedChanged( object sender, EventArgs e )
		{
			if (((global::DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
				btnFiltrarCasos.PerformClick();
            }

        private void CheckBoxCasosMesAnterior_CheckedChanged( object sender, EventArgs e )
		{
			if (((global::DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
				btnFiltrarCasos.PerformClick();
            }

        private void CheckBoxCasosHoy_CheckedChanged( object sender, EventArgs e )
		{
			if (((global::DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
				btnFiltrarCasos.PerformClick();
            }

        private void CheckBoxCasosTodas_CheckedChanged( object sender, EventArgs e )
		{
			if (((global::DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
				btnFiltrarCasos.PerformClick();
            }

        private void dgvCasosEmitidos_MouseDown( object sender, MouseEventArgs e )
		{
			if (e.Button == MouseButtons.Right)
			{
				DataGridView.HitTestInfo hit = dgvCasosEmitidos.HitTest(e.X, e.Y);
				if (hit.Type == DataGridViewHitTestType.Cell)
				{
					dgvCasosEmitidos.CurrentCell = dgvCasosEmitidos.Rows[hit.RowIndex].Cells[hit.ColumnIndex];
				}
			}
		}

		private void BtnCasosGestion_Click( object sender, EventArgs e )
		{
			SuperTabItemCasosGestion.Visible = true;
			SuperTabControl1.SelectedTab = SuperTabItemCasosGestion;
			ComboBox miCombo = cmbGestionOrigen;
			cargaOrigen(ref miCombo);
			cmbGestionOrigen = (global::DevComponents.DotNetBar.Controls.ComboBoxEx)miCombo;
			miCombo = cmbGestionResponsable;
			cargarResponsable(ref miCombo);
			cmbGestionResponsable = (global::DevComponents.DotNetBar.Controls.ComboBoxEx)miCombo;
			txtGestionRUT.Text = "";
			txtGestionDigVer.Text = "";
			cmbGestionPrioridad.SelectedIndex = 0;
			cmbGestionEstado.SelectedIndex = 0;
			cmbGestionResponsable.SelectedValue = "";
			txtGestionNumCaso.Text = "";
			rbGestionActual.CheckedChanged += (s, ev) => rbChecked((global::DevComponents.DotNetBar.Controls.CheckBoxX)s, ev);
			rbGestionAnterior.CheckedChanged += (s, ev) => rbChecked((global::DevComponents.DotNetBar.Controls.CheckBoxX)s, ev);
			rbGestionHoy.CheckedChanged += (s, ev) => rbChecked((global::DevComponents.DotNetBar.Controls.CheckBoxX)s, ev);
			rbGestionTodas.CheckedChanged += (s, ev) => rbChecked((global::DevComponents.DotNetBar.Controls.CheckBoxX)s, ev);
			FiltrarCasosGestion();
		}

		private void LblCerrarGestion_Click( object sender, EventArgs e )
		{
			SuperTabItemCasosGestion.Visible = false;
		}

		private void CargarDgvCasosGestion(Dictionary<string, string> miFiltro = null)
		{
			try
			{
				BD Casos = new BD(MdlVariables.StrCon);
				DataTable dt = new DataTable();
				dt.Load(Casos.obtenerDatos(string.Format("Exec sp_postVentaSelGestion '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}'", EscaparSql(miFiltro["fecIni"]), EscaparSql(miFiltro["FecFin"]), EscaparSql(miFiltro["rut"]), EscaparSql(miFiltro["prioridad"]), EscaparSql(miFiltro["estado"]), EscaparSql(miFiltro["responsable"]), EscaparSql(miFiltro["origen"]), EscaparSql(miFiltro["numCaso"]))));
				dgvCasosGestion.Rows.Clear();
				foreach (DataRow dr in dt.Rows)
					dgvCasosGestion.Rows.Add(dr.ItemArray);
			}
			catch (Exception ex)
			{
				MdlVariables.Log(MdlVariables.dirdellog, string.Format("ERROR – ‘{0}’", "al cargar casos" + ex.Message), Name + " " + ex.StackTrace, true, MessageBoxIcon.Exclamation, "Alerta", true);
			}
		}

		public void FiltrarCasosGestion()
		{
			DateTime FechaInicio = default(DateTime);
			DateTime FechaTermino = default(DateTime);
			if (chGestionRango.Checked)
			{
				FechaInicio = DtpGestionDesde.Value;
				FechaTermino = DtpGestionHasta.Value;
			}
			else
			{
				if (rbGestionActual.Checked)
				{
					FechaInicio = new DateTime(DateAndTime.Now.Year, DateAndTime.Now.Month, 1, 0, 0, 0);
					FechaTermino = new DateTime(DateAndTime.Now.Year, DateAndTime.Now.Month, DateTime.DaysInMonth(DateAndTime.Now.Year, DateAndTime.Now.Month), 23, 59, 59);
				}
				else if (rbGestionAnterior.Checked)
				{
					DateTime mesAnterior = DateAndTime.Now.AddMonths(-1);
					FechaInicio = new DateTime(mesAnterior.Year, mesAnterior.Month, 1, 0, 0, 0);
					FechaTermino = new DateTime(mesAnterior.Year, mesAnterior.Month, DateTime.DaysInMonth(mesAnterior.Year, mesAnterior.Month), 23, 59, 59);
				}
				else if (rbGestionHoy.Checked)
				{
					FechaInicio = DateTime.Now;
					FechaTermino = DateTime.Now;
				}
				else if (rbGestionTodas.Checked)
				{
					FechaInicio = new DateTime(DateAndTime.Now.Year, 1, 1, 0, 0, 0);
					FechaTermino = new DateTime(DateAndTime.Now.Year, 12, 31, 23, 59, 59);
				}
			}

			filtroGestion["fecIni"] = FechaInicio.ToShortDateString();
			filtroGestion["FecFin"] = Conversions.ToString(FechaTermino);
			filtroGestion["rut"] = txtGestionRUT.Text.Trim() != "" ? txtGestionRUT.Text : "0";
			filtroGestion["prioridad"] = Conversions.ToString(cmbGestionPrioridad.SelectedIndex);
			filtroGestion["estado"] = Conversions.ToString(cmbGestionEstado.SelectedIndex);
			filtroGestion["responsable"] = Conversions.ToString(cmbGestionResponsable.SelectedValue);
			filtroGestion["origen"] = Conversions.ToString(cmbGestionOrigen.SelectedValue);
			filtroGestion["numCaso"] = txtGestionNumCaso.Text.Trim() != "" ? txtGestionNumCaso.Text : "0";
			CargarDgvCasosGestion(filtroGestion);
		}

		private void txtGestionRUT_KeyUp( object sender, KeyEventArgs e )
		{
			if (e.KeyCode == Keys.F4)
			{
				txtGestionDigVer.PerformButtonCustomClick();
				e.Handled = true;
			}
			else
				txtGestionDigVer.Text = "";
		}

		private void txtGestionDigVer_ButtonCustomClick( object sender, EventArgs e )
		{
			if (!server_ok())
				return;
			MdlVariables.codigocte = "0";
			My.MyProject.Forms.AyuClientes.ShowDialog();
			if (!(Conversions.ToDouble(MdlVariables.codigocte) == 0d))
			{
				txtGestionRUT.Text = MdlVariables.codigocte;
				txtGestionRUT.Focus();
			}

			TextBox miRut = txtGestionRUT;
			TextBox miDigVer = txtGestionDigVer;
			Consulta_Cte(ref miRut, ref miDigVer);
			txtGestionDigVer = (global::DevComponents.DotNetBar.Controls.TextBoxX)miDigVer;
			txtGestionRUT = (global::DevComponents.DotNetBar.Controls.TextBoxX)miRut;
		}

		private void txtGestionRUT_MouseLeave( object sender, EventArgs e )
		{
			TextBox miRut = txtGestionRUT;
			TextBox miDigVer = txtGestionDigVer;
			Consulta_Cte(ref miRut, ref miDigVer);
			txtGestionDigVer = (global::DevComponents.DotNetBar.Controls.TextBoxX)miDigVer;
			txtGestionRUT = (global::DevComponents.DotNetBar.Controls.TextBoxX)miRut;
		}

		private void BtnGestionExportar_Click( object sender, EventArgs e )
		{
			GridAExcel( dgvCasosGestion );
			lblgeneraExcel.Visible = false;
		}

		private void rbChecked( global::DevComponents.DotNetBar.Controls.CheckBoxX sender, EventArgs e )
		{
			if (sender.Checked)
				FiltrarCasosGestion();
		}

		private void BtnGestionFiltrar_Click( object sender, EventArgs e )
		{
			FiltrarCasosGestion();
		}

		private void AlertClicked( long alertId )
		{
		}

		private void txtNumCaso_ButtonCustomClick( object sender, EventArgs e )
		{
			MdlVariables.retornoInteger = 0;
			My.MyProject.Forms.AyuCasos.ShowDialog();
			if (MdlVariables.retornoInteger > 0)
			{
				txtNumCaso.PasswordChar = '\0';
				txtNumCaso.Text = Conversions.ToString(MdlVariables.retornoInteger);
				txtNumCaso.Focus();
				lblTexto.Visible = false;
				filtrarCasosEmitidos();
			}
		}

		private void txtNumCaso_KeyPress( object sender, KeyPressEventArgs e )
		{
			if (MdlVariables.SoloNumeros(e.KeyChar))
				e.Handled = true;
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				cargaDatos_Caso();
				filtrarCasosEmitidos();
				SendKeys.Send("{TAB}");
			}
		}

        private void cargaDatos_Caso()
		{
			if (txtNumCaso.Text.Trim() != "")
			{
				unCaso.numcaso = txtNumCaso.Text.Trim();
				if (unCaso.LeerCaso())
					lblTexto.Visible = false;
				else
				{
					lblTexto.Visible = true;
				}
			}
		}

		private void txtNumCaso_Click( object sender, EventArgs e )
		{
			txtNumCaso.SelectAll();
		}

		private void txtNumCaso_Enter( object sender, EventArgs e )
		{
			txtNumCaso.SelectAll();
		}

		private void CheckBoxCasosAñoActual_CheckedChanged( object sender, EventArgs e )
		{
			if (((global::DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
				btnFiltrarCasos.PerformClick();
		}

		private void chbAñoAnterior_CheckedChanged( object sender, EventArgs e )
		{
			if (((global::DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
				btnFiltrarCasos.PerformClick();
		}

		private void chkCasosRango_CheckedChanged( object sender, EventArgs e )
		{
			if (((global::DevComponents.DotNetBar.Controls.CheckBoxX)sender).Checked)
				btnFiltrarCasos.PerformClick();
		}

		public System.Data.DataSet grilla_casosEmitidos(Dictionary<string, string> filtro)
		{
			string cone = MdlVariables.StrCon.Replace("Timeout=60", "Timeout=300");

            System.Data.SqlClient.SqlConnection cnn;

            string cSQL;

            System.Data.DataSet result = new System.Data.DataSet();

            System.Data.SqlClient.SqlDataAdapter da;

            cnn = new System.Data.SqlClient.SqlConnection(cone);

			cSQL = "  sp_postventa_grillaCasosEmitidos ";
			cSQL = cSQL + " '" + EscaparSql(filtro["fecIni"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["FecFin"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["rut"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["tipocaso"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["prioridad"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["estado"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["responsable"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["origen"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["filtro"]) + "'";
			cSQL = cSQL + ", '0" + EscaparSql(filtro["numcaso"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["supervisor"]) + "'";
			cSQL = cSQL + ", '" + EscaparSql(filtro["operador"]) + "'";

			da = new System.Data.SqlClient.SqlDataAdapter(cSQL, cnn);
			da.SelectCommand.CommandTimeout = 300;
			da.Fill(result, "TablaConsultada");
			return result;
		}
    }
}

#pragma warning restore CS1591
