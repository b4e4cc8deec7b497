/*
 * Lookup windows for picking a client or a case. Each subclass passes only a title and a fixed
 * query, and the base form loads that query's rows into a read-only, single-row-select grid in
 * OnLoad. Enter, a double-click on a data row or the Aceptar button all go through Aceptar, which
 * hands the current row to the subclass's Elegir and then closes the form. The chosen key reaches
 * the caller through a shared MdlVariables field, which it can read once the window has closed.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Sistema_PostVenta
{
    /// <summary>
    /// Ventana de ayuda: lista lo que trae la consulta y, al elegir una fila, la entrega y se cierra.
    /// </summary>
    public abstract class AyudaBase : Form
    {
        protected readonly DataGridView dgvAyuda;
        private readonly string _sql;

        protected AyudaBase(string titulo, string sql)
        {
            _sql = sql;
            Text = titulo;
            ClientSize = new Size(600, 420);
            StartPosition = FormStartPosition.CenterParent;
            // KeyPreview sends Enter and Escape to the form's KeyDown before the focused grid sees
            // them, and Handled stops the grid from also acting on Enter.
            KeyPreview = true;
            dgvAyuda = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            var btnAceptar = new Button { Text = "Aceptar", Dock = DockStyle.Bottom, Height = 32 };
            Controls.Add(dgvAyuda);
            Controls.Add(btnAceptar);
            btnAceptar.Click += (s, e) => Aceptar();
            // A double-click on a column header has RowIndex -1 and is ignored.
            dgvAyuda.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Aceptar(); };
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { e.Handled = true; Aceptar(); }
                else if (e.KeyCode == Keys.Escape) Close();
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                var tabla = new DataTable();
                // If the query or the connection fails, the error is logged and the grid stays
                // unbound.
                tabla.Load(new BD(MdlVariables.StrCon).obtenerDatos(_sql));
                dgvAyuda.DataSource = tabla;
            }
            catch (Exception ex)
            {
                MdlVariables.Log(MdlVariables.dirdellog, ex.Message, Name, true, MessageBoxIcon.Exclamation, "Alerta", true);
            }
        }

        private void Aceptar()
        {
            // When there is no current row, as after an empty or failed load, Elegir is not called
            // and the form stays open.
            if (dgvAyuda.CurrentRow == null) return;
            Elegir(dgvAyuda.CurrentRow);
            Close();
        }

        // Entrega la fila elegida.
        protected abstract void Elegir(DataGridViewRow fila);
    }

    public class AyuClientes : AyudaBase
    {
        public AyuClientes() : base("Clientes", "SELECT rutcte AS 'RUT', dvcte AS 'DV', nomcte AS 'Nombre' FROM cteClientes ORDER BY nomcte")
        {
        }

        protected override void Elegir(DataGridViewRow fila)
        {
            // Cell 0 is the RUT column of the query, stored as text.
            MdlVariables.codigocte = Convert.ToString(fila.Cells[0].Value);
        }
    }

    public class AyuCasos : AyudaBase
    {
        public AyuCasos() : base("Casos", "SELECT c.numcaso AS 'N° Caso', c.fecha AS 'Fecha', t.nomcte AS 'Cliente', c.asunto AS 'Asunto' FROM postventaCasos c LEFT JOIN cteClientes t ON t.rutcte = c.rutcte ORDER BY c.numcaso DESC")
        {
        }

        protected override void Elegir(DataGridViewRow fila)
        {
            // Cell 0 is numcaso; the list shows the highest case number first.
            MdlVariables.retornoInteger = Convert.ToInt32(fila.Cells[0].Value);
        }
    }
}
