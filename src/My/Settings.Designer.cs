using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Sistema_PostVenta.My
{

    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
    {

        private static bool addedHandler;

        private static object addedHandlerLockObject = RuntimeHelpers.GetObjectValue(new object());

        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private static void AutoSaveSettings(object sender, global::System.EventArgs e)
        {
            if (MyProject.Application.SaveMySettingsOnExit)
            {
                MySettings.Default.Save();
            }
        }

        public static MySettings Default
        {
            get
            {
                if (!addedHandler)
                {
                    var obj = addedHandlerLockObject;
                    ObjectFlowControl.CheckForSyncLockOnValueType(obj);
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(obj, ref lockTaken);
                        if (!addedHandler)
                        {
                            MyProject.Application.Shutdown += new global::Microsoft.VisualBasic.ApplicationServices.ShutdownEventHandler(AutoSaveSettings);
                            addedHandler = true;
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            System.Threading.Monitor.Exit(obj);
                        }
                    }
                }

                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string user
        {
            get
            {
                return Conversions.ToString(this["user"]);
            }

            set
            {
                this["user"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string empresa
        {
            get
            {
                return Conversions.ToString(this["empresa"]);
            }

            set
            {
                this["empresa"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string pass
        {
            get
            {
                return Conversions.ToString(this["pass"]);
            }

            set
            {
                this["pass"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool recordaruser
        {
            get
            {
                return Conversions.ToBoolean(this["recordaruser"]);
            }

            set
            {
                this["recordaruser"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n " +
            " <string>LOCALHOST</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection HistoryServer
        {
            get
            {
                return ((global::System.Collections.Specialized.StringCollection)(this["HistoryServer"]));
            }

            set
            {
                this["HistoryServer"] = value;
            }
        }
    }
}

namespace Sistema_PostVenta.My
{
    [global::Microsoft.VisualBasic.HideModuleName()]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    internal sealed class MySettingsProperty
    {

        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
        internal static global::Sistema_PostVenta.My.MySettings Settings
        {
            get
            {
                return global::Sistema_PostVenta.My.MySettings.Default;
            }
        }
    }
}
