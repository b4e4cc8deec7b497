using System.Runtime.CompilerServices;

namespace Sistema_PostVenta.My.Resources
{
    [global::Microsoft.VisualBasic.HideModuleName()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal sealed class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals((resourceMan), (null)))
                {
                    var temp = new global::System.Resources.ResourceManager("Sistema_PostVenta.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Bitmap _Error => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("_Error", resourceCulture));

        internal static global::System.Drawing.Bitmap abiertos => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("abiertos", resourceCulture));

        internal static global::System.Drawing.Bitmap add_16x16 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("add_16x16", resourceCulture));

        internal static global::System.Drawing.Bitmap add_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("add_24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap Alertr => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("Alertr", resourceCulture));

        internal static global::System.Drawing.Bitmap Alertr1 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("Alertr1", resourceCulture));

        internal static global::System.Drawing.Bitmap casosEmitidos_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("casosEmitidos 24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap cerrado => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("cerrado", resourceCulture));

        internal static global::System.Drawing.Bitmap clear_32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("clear_32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap delete_1_16x16 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("delete_1_16x16", resourceCulture));

        internal static global::System.Drawing.Bitmap delete_1_32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("delete_1_32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap delete_16x16 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("delete_16x16", resourceCulture));

        internal static global::System.Drawing.Bitmap delete_32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("delete_32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap document_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("document_24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap DocumentWebSecurityCheck => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("DocumentWebSecurityCheck", resourceCulture));

        internal static global::System.Drawing.Bitmap Editar => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("Editar", resourceCulture));

        internal static global::System.Drawing.Bitmap eliminado => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("eliminado", resourceCulture));

        internal static global::System.Drawing.Bitmap emitidos => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("emitidos", resourceCulture));

        internal static global::System.Drawing.Bitmap favorito => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("favorito", resourceCulture));

        internal static global::System.Drawing.Bitmap favorito_16x16 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("favorito_16x16", resourceCulture));

        internal static global::System.Drawing.Bitmap file__1__32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("file__1__32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap file__4__32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("file__4__32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap file__5__32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("file__5__32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap file_2_16x16 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("file_2_16x16", resourceCulture));

        internal static global::System.Drawing.Bitmap file_2_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("file_2_24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap file_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("file_24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap file_32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("file 32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap flecha_arriba => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("flecha-arriba", resourceCulture));

        internal static global::System.Drawing.Bitmap gestionGrilla_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("gestionGrilla 24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap Info_Icon => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("Info_Icon", resourceCulture));

        internal static global::System.Drawing.Bitmap load => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("load", resourceCulture));

        internal static global::System.Drawing.Bitmap locked__4__32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("locked__4__32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap locked_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("locked_24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap minus_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("minus_24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap minus_32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("minus_32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap nuevo => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("nuevo", resourceCulture));

        internal static global::System.Drawing.Bitmap origin_32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("origin 32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap origin_48x48 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("origin 48x48", resourceCulture));

        internal static global::System.Drawing.Bitmap origin_64x64 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("origin 64x64", resourceCulture));

        internal static global::System.Drawing.Bitmap postventa => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("postventa", resourceCulture));

        internal static global::System.Drawing.Bitmap postventa_48x48 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("postventa_48x48", resourceCulture));

        internal static global::System.Drawing.Bitmap print_32x32 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("print 32x32", resourceCulture));

        internal static global::System.Drawing.Bitmap save_16x16 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("save_16x16", resourceCulture));

        internal static global::System.Drawing.Bitmap save_16x16_gris => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("save_16x16_gris", resourceCulture));

        internal static global::System.Drawing.Bitmap save_24x24 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("save_24x24", resourceCulture));

        internal static global::System.Drawing.Bitmap Search16 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("Search16", resourceCulture));

        internal static global::System.Drawing.Bitmap settings_48x48 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("settings 48x48", resourceCulture));

        internal static global::System.Drawing.Bitmap Settings_png48 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("Settings.png48", resourceCulture));

        internal static global::System.Drawing.Bitmap start48 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("start48", resourceCulture));

        internal static global::System.Drawing.Bitmap stop_red48 => (global::System.Drawing.Bitmap)RuntimeHelpers.GetObjectValue(ResourceManager.GetObject("stop_red48", resourceCulture));
    }
}
