using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;

namespace Sistema_PostVenta
{
    /// <summary>
    /// Wraps the Win32 private-profile functions for two files: the main file in Archivo and a
    /// second file shared by the proxy and external-system readers.
    /// </summary>
    public class CIniClass
    {
        #region INI File API

        /// <summary>
        /// ANSI entry point, so values outside the system code page do not survive a round trip.
        /// VBByRefStr lets the API write into the passed string in place, which is how the read
        /// buffer receives the value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetPrivateProfileStringA", SetLastError = true, ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private static extern System.Int32 GetPrivateProfileStringKey([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpKeyName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpDefault, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpReturnedString, System.Int32 nSize, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpFileName);

        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "WritePrivateProfileStringA", SetLastError = true, ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private static extern System.Int32 WritePrivateProfileString([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpKeyName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpFileName);

        #endregion

        private string m_Ini;


        public string Archivo
        {
            get
            {
                return m_Ini;
            }
            set
            {
                m_Ini = value;
            }
        }
        /// <summary>
        /// Both Archivo_Config_Peldarex and Archivo_Config_Proxy set this one field, so whichever is
        /// assigned last decides the file that LeeIniProxy and LeeIniPeldarex read.
        /// </summary>
        private string m_Ini_Proxy;

        public string Archivo_Config_Peldarex
        {
            get
            {
                return m_Ini_Proxy;
            }

            set
            {
                m_Ini_Proxy = value;
            }
        }

        public string Archivo_Config_Proxy
        {
            get
            {
                return m_Ini_Proxy;
            }

            set
            {
                m_Ini_Proxy = value;
            }
        }

        /// <summary>
        /// lee un parámetro del archivo .ini
        /// </summary>
        /// <param name="Seccion">parámetro de la sección del archivo .ini</param>
        /// <param name="Llave">parámetro de la llave en la sección del archivo .ini</param>
        /// <returns>valor de la llave leida</returns>
        public string LeeIni(string Seccion, string Llave, string PorDefault = "")
        {
            string LeeIniRet = default;
            // buffer para recuperar los datos del archivo ini
            string buffer = new string(' ', 255);

            // obtiene la cadena
            string StrDefault = "";
            // The buffer holds 255 characters, so longer values come back cut off. An empty
            // default means a missing key and an empty key both reach the PorDefault check below.
            GetPrivateProfileStringKey(ref Seccion, ref Llave, ref StrDefault, ref buffer, Strings.Len(buffer), ref m_Ini);
            // The API ends the value with nulls. Dropping one character here and turning the rest
            // into spaces leaves only padding for Trim to remove. For example, "abc" comes back as
            // "abc" plus nulls and becomes "abc".
            if (Strings.InStr(buffer, "\0", CompareMethod.Binary) != 0)
            {
                // remueve caracteres nulos
                buffer = Strings.Left(buffer, Strings.Len(buffer) - 1);
            }

            // limpia la cadena de parámetros
            LeeIniRet = buffer.Trim().Replace("\0", " ").Trim();
            // A value that is only blanks is also replaced by PorDefault, not only a missing key.
            if ((LeeIniRet ?? "") == "")
            {
                LeeIniRet = PorDefault;
            }

            return LeeIniRet;
        }

        /// <summary>
        /// graba un parámetro en el archivo .ini
        /// </summary>
        /// <param name="Seccion">parámetro de la sección del archivo .ini</param>
        /// <param name="Llave">parámetro de la llave en la sección del archivo .ini</param>
        /// <param name="Valor">valor a grabar en la llave</param>
        public void GrabaIni(string Seccion, string Llave, string Valor)
        {
            // The return value is not checked, so a failed write, such as a read-only file or a
            // bad path, passes silently. Writing to a file that does not exist creates it.
            WritePrivateProfileString(ref Seccion, ref Llave, ref Valor, ref m_Ini);
        }

        public string LeeIniProxy(string Seccion, string Llave, string PorDefault = "")
        {
            string LeeIniProxyRet = default;
            // buffer para recuperar los datos del archivo ini
            string buffer = new string(' ', 255);

            // obtiene la cadena
            string StrDefault = "";
            // Same read as LeeIni, with the same 255-character limit and empty-to-default rule,
            // but against the second file.
            GetPrivateProfileStringKey(ref Seccion, ref Llave, ref StrDefault, ref buffer, Strings.Len(buffer), ref m_Ini_Proxy);
            if (Strings.InStr(buffer, "\0", CompareMethod.Binary) != 0)
            {
                // remueve caracteres nulos
                buffer = Strings.Left(buffer, Strings.Len(buffer) - 1);
            }

            // limpia la cadena de parámetros
            LeeIniProxyRet = buffer.Trim().Replace("\0", " ").Trim();
            if ((LeeIniProxyRet ?? "") == "")
            {
                LeeIniProxyRet = PorDefault;
            }

            return LeeIniProxyRet;
        }

        public string LeeIniPeldarex(string Seccion, string Llave, string PorDefault = "")
        {
            string LeeIniPeldarexRet = default;
            // buffer para recuperar los datos del archivo ini
            string buffer = new string(' ', 255);

            // obtiene la cadena
            string StrDefault = "";
            // Reads the same second file as LeeIniProxy. The two differ only in name.
            GetPrivateProfileStringKey(ref Seccion, ref Llave, ref StrDefault, ref buffer, Strings.Len(buffer), ref m_Ini_Proxy);
            if (Strings.InStr(buffer, "\0", CompareMethod.Binary) != 0)
            {
                // remueve caracteres nulos
                buffer = Strings.Left(buffer, Strings.Len(buffer) - 1);
            }

            // limpia la cadena de parámetros
            LeeIniPeldarexRet = buffer.Trim().Replace("\0", " ").Trim();
            if ((LeeIniPeldarexRet ?? "") == "")
            {
                LeeIniPeldarexRet = PorDefault;
            }

            return LeeIniPeldarexRet;
        }
    }
}
