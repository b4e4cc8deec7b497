/*
 * Gives C# code Visual Basic's My objects. The application object is created on first use and runs
 * FrmMenuPrincipal as the main form. The two lookup windows are default instances, rebuilt
 * whenever the previous one has been disposed.
 */
using Microsoft.VisualBasic.ApplicationServices;

namespace Sistema_PostVenta.My
{
    /// <summary>
    /// El objeto My de Visual Basic: la aplicacion y las instancias por defecto de los formularios.
    /// </summary>
    internal static class MyProject
    {
        private static MyApplication _application;
        private static readonly MyForms _forms = new MyForms();

        internal static MyApplication Application
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_application == null) _application = new MyApplication();
                return _application;
            }
        }

        internal static MyForms Forms => _forms;

        internal sealed class MyForms
        {
            private AyuClientes _ayuClientes;
            private AyuCasos _ayuCasos;

            public AyuClientes AyuClientes
            {
                get
                {
                    // A closed form that was shown modelessly is disposed and gets replaced here.
                    // One closed after ShowDialog is only hidden and is handed back as it was.
                    if (_ayuClientes == null || _ayuClientes.IsDisposed) _ayuClientes = new AyuClientes();
                    return _ayuClientes;
                }
            }

            public AyuCasos AyuCasos
            {
                get
                {
                    if (_ayuCasos == null || _ayuCasos.IsDisposed) _ayuCasos = new AyuCasos();
                    return _ayuCasos;
                }
            }
        }
    }

    internal sealed class MyApplication : WindowsFormsApplicationBase
    {
        public MyApplication() : base(AuthenticationMode.Windows)
        {
            // Several copies of the program may run at once, and the application ends when the
            // main form closes.
            IsSingleInstance = false;
            EnableVisualStyles = true;
            SaveMySettingsOnExit = true;
            ShutdownStyle = ShutdownMode.AfterMainFormCloses;
        }

        protected override void OnCreateMainForm()
        {
            // The main form is built only when Run starts the application model.
            MainForm = new FrmMenuPrincipal();
        }
    }
}
