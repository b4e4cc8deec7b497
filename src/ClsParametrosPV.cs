/*
 * Loads and saves after-sales settings in postventaParametros and reads the database server's
 * current date into the shared MdlVariables.FechaSrv. Leer copies version, año and apikeyJira from
 * the first row and records in _isondatabase whether a row exists. Grabar uses that flag to choose
 * between UPDATE and INSERT, so Leer should run before Grabar on a new instance. Neither method
 * reads or writes the remaining properties, which only hold values in memory. No method here
 * catches exceptions, so database and parse errors reach the caller.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Sistema_PostVenta
{
    public class ClsParametrosPV
    {
        #region Variables
        private string _conconta;
        private string _coninven;
        private string _conpedido;
        private string _conventa;
        private long _moniva;
        private string _cenxdetalle;
        private string _fechaincorp;
        private string _ctaanticipo;
        private string _año;
        private string _fecha;
        private string _coment;
        private string _directorio1;
        private string _directorio2;
        private string _directorio3;
        private string _version;
        private string _tolerancia;
        private string _apikeyJira;
        private BD _bd;
        /// <summary>
        /// Stays false until Leer finds a row or Grabar succeeds. A fresh instance that calls
        /// Grabar without Leer therefore inserts a new row even when one already exists.
        /// </summary>
        private bool _isondatabase = false;
        #endregion

        #region Propiedad Get y Set
        public ClsParametrosPV(string strCon)
        {
            _bd = new BD(strCon);
        }

        public string conconta
        {
            get { return _conconta; }
            set { _conconta = value; }
        }

        public string coninven
        {
            get { return _coninven; }
            set { _coninven = value; }
        }

        public string conventa
        {
            get { return _conventa; }
            set { _conventa = value; }
        }

        public string conpedido
        {
            get { return _conpedido; }
            set { _conpedido = value; }
        }

        public long moniva
        {
            get { return _moniva; }
            set { _moniva = value; }
        }

        public string cenxdetalle
        {
            get { return _cenxdetalle; }
            set { _cenxdetalle = value; }
        }

        public string fechaincorp
        {
            get { return _fechaincorp; }
            set { _fechaincorp = value; }
        }

        public string ctaanticipo
        {
            get { return _ctaanticipo; }
            set { _ctaanticipo = value; }
        }

        public string año
        {
            get { return _año; }
            set { _año = value; }
        }

        public string fecha
        {
            get { return _fecha; }
            set { _fecha = value; }
        }

        public string coment
        {
            get { return _coment; }
            set { _coment = value; }
        }

        public string directorio1
        {
            get { return _directorio1; }
            set { _directorio1 = value; }
        }

        public string directorio2
        {
            get { return _directorio2; }
            set { _directorio2 = value; }
        }

        public string directorio3
        {
            get { return _directorio3; }
            set { _directorio3 = value; }
        }

        public string version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string apikeyJira
        {
            get { return _apikeyJira; }
            set { _apikeyJira = value; }
        }

        public string tolerancia
        {
            get { return _tolerancia; }
            set { _tolerancia = value; }
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Normalises año for the SQL text by parsing it as a long with the invariant culture, e.g.
        /// " 42 " becomes 42. Null or non-integer text throws before any SQL runs.
        /// </summary>
        private static string EnteroSql(string valor)
        {
            return long.Parse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        // Method for Reading data from the database
        public bool Leer()
        {
            bool retorno;
            // SELECT * must return columns named version, año and apikeyJira, because the reader's
            // indexer throws for a missing column name.
            string strSql = " SELECT * FROM postventaParametros ";
            SqlDataReader registro = _bd.obtenerDatos(strSql);
            // Only the first row is used, and a null column leaves the matching field unchanged.
            if (registro.Read())
            {
                if (!Information.IsDBNull( registro["version"]) ) 
                    _version = Conversions.ToString(registro["version"]);             
                if (!Information.IsDBNull( registro["año"]))
                    _año = Conversions.ToString(registro["año"]);
                if (!Information.IsDBNull(registro["apikeyJira"]))
                    _apikeyJira = Conversions.ToString(registro["apikeyJira"]);
                _isondatabase = true;
                retorno = true;
            }
            else
            {
                _isondatabase = false;
                retorno = false;
                
            }

            registro.Close();
            return retorno;
        }

        // Method for updating data in database
        public bool Grabar()
        {
            string strSql;
            // The UPDATE has no WHERE clause, so it writes the same three values to every row in
            // the table.
            if (_isondatabase == true)
            {
                strSql = " UPDATE postventaParametros ";
                strSql = strSql + " SET   año = " + EnteroSql(_año);
                // Text values are quoted with embedded apostrophes doubled, and a null field
                // becomes an empty string.
                strSql = strSql + "       ,version = '" + (_version ?? "").Replace("'", "''") + "'";
                strSql = strSql + "       ,apikeyJira = '" + (_apikeyJira ?? "").Replace("'", "''") + "'";
            }
            else
            {
                // This branch runs when Leer found no row or was never called on this instance.
                strSql = " INSERT INTO postventaParametros (";
                strSql += "       año ";
                strSql += "       ,version ";
                strSql += "       ,apikeyJira ";
                strSql += ")";
                strSql = strSql + " VALUES ( " + EnteroSql(_año);
                strSql = strSql + "         ,'" + (_version ?? "").Replace("'", "''") + "'";
                strSql = strSql + "         ,'" + (_apikeyJira ?? "").Replace("'", "''") + "'";
                strSql += " )";
            }

            _bd.EjecutarSQL(strSql);
            // Set only after the statement executes, so the next Grabar on this instance updates
            // the row it just inserted. If EnteroSql or the execution throws, the flag keeps its
            // old value.
            _isondatabase = true;
            // Returns true whenever it returns at all, because failures surface only as
            // exceptions.
            return true;
        }

        // Method for Reading data from the database
        public bool Fecha_Server()
        {
            bool retorno = false;
            // Style 105 formats the date as dd-mm-yyyy with no time, e.g. 07-03-2024, so FechaSrv
            // holds midnight of the server's day; it is read in that order whatever the culture.
            string strSql = "SELECT     CONVERT(varchar, GETDATE(), 105) AS fecha_servidor";
            SqlDataReader registro = _bd.obtenerDatos(strSql);
            if (registro.Read())
            {
                // The server's date, not the client clock, becomes the shared FechaSrv for any
                // code that reads it after this call. A null value leaves FechaSrv unchanged but
                // the method still returns true.
                if (!Information.IsDBNull(registro["fecha_servidor"]))
                    MdlVariables.FechaSrv = DateTime.ParseExact(Conversions.ToString(registro["fecha_servidor"]), "dd-MM-yyyy", CultureInfo.InvariantCulture);
                retorno = true;
            }
            else
            {
                retorno = false;
            }

            registro.Close();
            return retorno;
        }
        #endregion
    }
}
