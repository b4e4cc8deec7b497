/*
 * Reads and writes SMTP settings and an application version in the Parametros table, through a BD
 * helper built from the connection string given to the constructor. Leer fills the private fields
 * from the first row returned and decrypts the stored SMTP password in SQL. Grabar writes the SMTP
 * fields back and encrypts the password with the same passphrase literal. Neither method touches
 * the other properties, which only hold values in memory. Leer and Grabar catch every exception
 * and return false instead.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Sistema_PostVenta
{
    public class ClsParametro
    {
        #region Variables
        private string _fechaincorp;
        private int _codconciliacion;
        private int _ctaexcedentes;
        private int _ctacliente;
        private int _corredeposito;
        private string _SmtpServidor;
        private string _SmtpUsuario;
        private string _Smtpclave;
        private string _SmtpPuerto;
        private string _version;
        private BD _bd;
        #endregion

        #region Propiedad Get y Set
        public ClsParametro(string strCon)
        {
            _bd = new BD(strCon);
        }

        public string fechaincorp
        {
            get { return _fechaincorp; }
            set { _fechaincorp = value; }
        }

        public int codconciliacion
        {
            get { return _codconciliacion; }
            set { _codconciliacion = value; }
        }

        public int ctaexcedentes
        {
            get { return _ctaexcedentes; }
            set { _ctaexcedentes = value; }
        }

        public int ctacliente
        {
            get { return _ctacliente; }
            set { _ctacliente = value; }
        }

        /// <summary>
        /// The setter converts the text into the int field at assignment, so text that isn't
        /// numeric fails here rather than later, and the getter turns the int back into text.
        /// </summary>
        public string corredeposito
        {
            get { return Conversions.ToString(_corredeposito); }
            set { _corredeposito = Conversions.ToInteger(value); }
        }

        public string SmtpServidor
        {
            get { return _SmtpServidor; }
            set { _SmtpServidor = value; }
        }

        public string Smtpuerto
        {
            get { return _SmtpPuerto; }
            set { _SmtpPuerto = value; }
        }

        public string Smtpusuario
        {
            get { return _SmtpUsuario; }
            set { _SmtpUsuario = value; }
        }

        public string Smtpclave
        {
            get { return _Smtpclave; }
            set { _Smtpclave = value; }
        }

        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Round-trips the text through long so that only a plain invariant-culture integer reaches
        /// the SQL, e.g. " +587 " becomes 587. Null, non-integer text or a value outside the long
        /// range throws instead of being concatenated.
        /// </summary>
        private static string EnteroSql(string valor)
        {
            return long.Parse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        // Method for updating data in database
        public bool Grabar()
        {

            bool retorno = default;
            try
            {
                // There is no WHERE clause, so these columns are set on every row of Parametros.
                // Text is quoted with embedded apostrophes doubled, e.g. it's becomes 'it''s', and
                // a null field is written as an empty string.
                string strSql = "UPDATE [PELDAREX].[dbo].[Parametros] SET smtp_servidor = '" + (_SmtpServidor ?? "").Replace("'", "''") + "'";
                // If EnteroSql throws on the port, no SQL is executed and the catch turns the
                // failure into a false return.
                strSql = strSql + ", smtp_puerto = " + EnteroSql(_SmtpPuerto);
                strSql = strSql + ", smtp_usuario = '" + (_SmtpUsuario ?? "").Replace("'", "''") + "'";
                // This passphrase literal must match the one in Leer, or DECRYPTBYPASSPHRASE there
                // yields NULL for the stored value.
                strSql = strSql + ", smtp_clave=ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER','" + (_Smtpclave ?? "").Replace("'", "''") + "')";
                _bd.EjecutarSQL(strSql);
                retorno = true;
            }
            catch (Exception ex)
            {
                // The exception is recorded in the Visual Basic Err object and then cleared, so
                // the caller sees only false, with no message.
                ProjectData.SetProjectError(ex);
                retorno = false;
                ProjectData.ClearProjectError();
            }

            return retorno;
        }

        // Method for Reading data from the database
        public bool Leer()
        {
            bool retorno = false;
            try
            {
                SqlDataReader registro;
                string strSql = " SELECT version, Smtp_servidor, Smtp_puerto, Smtp_usuario, Smtp_clave";
                strSql += ",convert(VARCHAR(max),DECRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER',smtp_clave)) as clave";
                strSql += " From [PELDAREX].[dbo].[Parametros]";
                registro = _bd.obtenerDatos(strSql);
                // Only the first row is read. With no rows, the fields keep their previous values
                // and the result stays false.
                if (registro.Read())
                {
                    if (!Information.IsDBNull(registro["Smtp_servidor"]))
                        _SmtpServidor = registro["Smtp_servidor"].ToString();
                    if (!Information.IsDBNull(registro["Smtp_puerto"]))
                        _SmtpPuerto = registro["Smtp_puerto"].ToString();
                    if (!Information.IsDBNull(registro["Smtp_usuario"]))
                        _SmtpUsuario = registro["Smtp_usuario"].ToString();
                    // The null check is on the encrypted column, but the value comes from the
                    // decrypted clave column. If decryption yields NULL, DBNull's ToString gives
                    // an empty string.
                    if (!Information.IsDBNull(registro["Smtp_clave"]))
                        _Smtpclave = registro["clave"].ToString();
                    if (!Information.IsDBNull(registro["version"]))
                        _version = registro["version"].ToString();
                    retorno = true;
                }


                registro.Close();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                retorno = false;
                // Unlike Grabar, a failure here also shows a message box with the exception text
                // before returning false.
                Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly);
                ProjectData.ClearProjectError();
            }

            return retorno;
        }
        #endregion
    }
}
