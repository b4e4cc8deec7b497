/*
 * Maps one row of the conContactos table, keyed by rutcte, codsuc and codcon, onto string
 * properties, and reads, saves and deletes that row with SQL text built by string concatenation
 * and run through the BD helper. Before a value goes into the text, it passes through Numero,
 * which rejects non-numeric keys, or through Escapar, which doubles single quotes inside quoted
 * literals. The reading methods set _isondatabase when a row is found, and Grabar uses that flag
 * to choose between UPDATE and INSERT. A caller therefore sets the keys, calls a reader, changes
 * properties and then calls Grabar. Uso reports where a contact is referenced, and the DataTable
 * overload of Leer lists a branch's contacts without touching the loaded fields.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Sistema_PostVenta
{
    /// <summary>
    /// Holds the state of one contact between calls. The key fields must be set through the
    /// properties before any reading, saving or deleting method runs, because those queries take
    /// their keys from these fields. Uso's codcon and the listing overload of Leer are the
    /// exceptions: they take their values from arguments.
    /// </summary>
    public class ClsContactos
    {
        // Campos...
        private string _rutcte;
        private string _codsuc;
        private string _codcon;
        private string _dircon;
        private string _nomcon;
        private string _carcon;
        private string _emacon;
        private string _foncon1;
        private string _foncon2;
        private string _faxcon1;
        private string _coment;
        private string _correodte;
        private string _loging;
        private string _fecing;
        private string _logmod;
        private string _fecmod;
        /// <summary>
        /// Runs every statement of this object and is created once, from the connection string
        /// given to the constructor.
        /// </summary>
        private BD _bd;
        /// <summary>
        /// True after a reader finds the row or after Grabar runs. Grabar and actualizaContactoCaso
        /// rely on it to know the row already exists. A new object starts false, so its first
        /// Grabar inserts.
        /// </summary>
        private bool _isondatabase;

        public ClsContactos(string strCon)
        {
            // The connection string is handed to BD here once, and every method of this object
            // uses that same helper.
            _bd = new BD(strCon);
        }

        // Duplica las comillas simples para usar el texto dentro de un literal SQL.
        private static string Escapar(string valor)
        {
            // A null value stays null, and concatenated into the SQL text it adds nothing, so the
            // column receives an empty literal ''. For example, O'Brien becomes O''Brien, which
            // SQL Server stores as O'Brien.
            return valor == null ? null : valor.Replace("'", "''");
        }

        // Comprueba que el texto sea un numero antes de usarlo sin comillas en SQL.
        private static string Numero(string valor)
        {
            decimal numero;
            // Null or empty text passes through untouched, so a caller that needs a number in its
            // place must add its own 0 prefix.
            if (string.IsNullOrEmpty(valor)) return valor;
            // Only an optional sign, digits, one decimal point and surrounding spaces are
            // accepted, in the invariant culture. For example, 12, -3 and 4.5 pass, while 1,5 or
            // 12a throw FormatException before any SQL runs.
            if (!decimal.TryParse(valor, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out numero))
                throw new FormatException("Valor numerico no valido.");
            // The original text is returned rather than the parsed number, spaces included, so the
            // SQL contains exactly what the caller set.
            return valor;
        }

        // Propiedades...
        public string rutcte
        {
            set { _rutcte = value; }
            get { return _rutcte; }
        }
        public string codsuc
        {
            set { _codsuc = value; }
            get { return _codsuc; }
        }
        public string codcon
        {
            set { _codcon = value; }
            get { return _codcon; }
        }
        public string dircon
        {
            set { _dircon = value; }
            get { return _dircon; }
        }
        public string nomcon
        {
            set { _nomcon = value; }
            get { return _nomcon; }
        }
        public string carcon
        {
            set { _carcon = value; }
            get { return _carcon; }
        }
        public string emacon
        {
            set { _emacon = value; }
            get { return _emacon; }
        }
        public string foncon1
        {
            set { _foncon1 = value; }
            get { return _foncon1; }
        }
        public string foncon2
        {
            set { _foncon2 = value; }
            get { return _foncon2; }
        }
        public string faxcon1
        {
            set { _faxcon1 = value; }
            get { return _faxcon1; }
        }
        public string coment
        {
            set { _coment = value; }
            get { return _coment; }
        }
        public string correodte
        {
            set { _correodte = value; }
            get { return _correodte; }
        }
        public string loging
        {
            set { _loging = value; }
            get { return _loging; }
        }
        public string fecing
        {
            set { _fecing = value; }
            get { return _fecing; }
        }
        public string logmod
        {
            set { _logmod = value; }
            get { return _logmod; }
        }
        public string fecmod
        {
            set { _fecmod = value; }
            get { return _fecmod; }
        }

        /// <summary>
        /// Loads the contact for the current rutcte and codsuc. The argument only decides whether
        /// codcon is also filtered, and when it is positive the filter uses the codcon field, not
        /// the argument. Without that filter, the first row the server returns for the branch is
        /// loaded.
        /// </summary>
        public bool Leer(int codcon = 0)
        {
            bool retorno = false;
            string sql;

            sql = " SELECT * FROM conContactos ";
            sql += "WHERE rutcte = " + Numero(_rutcte);
            sql += "AND codsuc = " + Numero(_codsuc);
            if (codcon > 0) sql += "AND codcon = " + Numero(_codcon);

            // With an empty rutcte no query runs, the method returns false and _isondatabase keeps
            // its previous value. Numero has already been applied to all keys above, so a
            // non-numeric codsuc throws even in this case.
            if (!string.IsNullOrEmpty(_rutcte))
            {
                SqlDataReader registro;
                registro = _bd.obtenerDatos(sql);

                // Only the first matching row is used, and any others are left unread when the
                // reader closes.
                if (registro.Read() == true)
                {
                    // A column is copied only when it is not NULL, so a NULL column leaves the
                    // value the property already held, possibly from an earlier contact. codsuc
                    // and codcon are reloaded too, which matters when codcon was not part of the
                    // filter.
                    if (!Convert.IsDBNull(registro["codsuc"])) _codsuc = Convert.ToString(registro["codsuc"]);
                    if (!Convert.IsDBNull(registro["codcon"])) _codcon = Convert.ToString(registro["codcon"]);
                    if (!Convert.IsDBNull(registro["dircon"])) _dircon = Convert.ToString(registro["dircon"]);
                    if (!Convert.IsDBNull(registro["nomcon"])) _nomcon = Convert.ToString(registro["nomcon"]);
                    if (!Convert.IsDBNull(registro["carcon"])) _carcon = Convert.ToString(registro["carcon"]);
                    if (!Convert.IsDBNull(registro["emacon"])) _emacon = Convert.ToString(registro["emacon"]);
                    if (!Convert.IsDBNull(registro["foncon1"])) _foncon1 = Convert.ToString(registro["foncon1"]);
                    if (!Convert.IsDBNull(registro["foncon2"])) _foncon2 = Convert.ToString(registro["foncon2"]);
                    if (!Convert.IsDBNull(registro["faxcon1"])) _faxcon1 = Convert.ToString(registro["faxcon1"]);
                    if (!Convert.IsDBNull(registro["coment"])) _coment = Convert.ToString(registro["coment"]);
                    if (!Convert.IsDBNull(registro["correodte"])) _correodte = Convert.ToString(registro["correodte"]);
                    _isondatabase = true;
                    retorno = true;
                }
                else
                {
                    // A miss clears the flag, so a later Grabar inserts a new row with the current
                    // keys.
                    _isondatabase = false;
                    retorno = false;
                }
                registro.Close();

            }

            return retorno;
        }
        /// <summary>
        /// Works like Leer with the codcon filter always on, but copies back only the non-key
        /// columns, since all three keys already came from the fields.
        /// </summary>
        public bool LeerUno()
        {
            bool retorno = false;
            string sql;

            sql = " SELECT * FROM conContactos ";
            sql += " WHERE rutcte = " + Numero(_rutcte);
            sql += " AND codsuc = " + Numero(_codsuc);
            sql += " AND codcon = " + Numero(_codcon);

            if (!string.IsNullOrEmpty(_rutcte))
            {
                SqlDataReader registro;
                registro = _bd.obtenerDatos(sql);

                if (registro.Read() == true)
                {
                    if (!Convert.IsDBNull(registro["dircon"])) _dircon = Convert.ToString(registro["dircon"]);
                    if (!Convert.IsDBNull(registro["nomcon"])) _nomcon = Convert.ToString(registro["nomcon"]);
                    if (!Convert.IsDBNull(registro["carcon"])) _carcon = Convert.ToString(registro["carcon"]);
                    if (!Convert.IsDBNull(registro["emacon"])) _emacon = Convert.ToString(registro["emacon"]);
                    if (!Convert.IsDBNull(registro["foncon1"])) _foncon1 = Convert.ToString(registro["foncon1"]);
                    if (!Convert.IsDBNull(registro["foncon2"])) _foncon2 = Convert.ToString(registro["foncon2"]);
                    if (!Convert.IsDBNull(registro["faxcon1"])) _faxcon1 = Convert.ToString(registro["faxcon1"]);
                    if (!Convert.IsDBNull(registro["coment"])) _coment = Convert.ToString(registro["coment"]);
                    if (!Convert.IsDBNull(registro["correodte"])) _correodte = Convert.ToString(registro["correodte"]);
                    _isondatabase = true;
                    retorno = true;
                }
                else
                {
                    _isondatabase = false;
                    retorno = false;
                }
                registro.Close();

            }

            return retorno;
        }
        /// <summary>
        /// Saves the current fields and always returns true. With _isondatabase set, it updates the
        /// row matched by the three keys; otherwise it inserts a new row. The flag is set
        /// afterwards, so calling Grabar twice on a new object inserts once and then updates.
        /// </summary>
        public bool Grabar()
        {
            string sql;

            if (_isondatabase == true)
            {
                sql = " UPDATE conContactos ";
                // The key fields codsuc and rutcte also appear in the WHERE, so this SET writes
                // codsuc back to the value it already has.
                sql += " SET    codsuc = '" + Escapar(_codsuc) + "'";
                sql += "       ,dircon = '" + Escapar(_dircon) + "'";
                sql += "       ,nomcon = '" + Escapar(_nomcon) + "'";
                sql += "       ,carcon = '" + Escapar(_carcon) + "'";
                sql += "       ,emacon = '" + Escapar(_emacon) + "'";
                sql += "       ,foncon1 = '" + Escapar(_foncon1) + "'";
                sql += "       ,foncon2 = '" + Escapar(_foncon2) + "'";
                sql += "       ,faxcon1 = '" + Escapar(_faxcon1) + "'";
                sql += "       ,coment = '" + Escapar(_coment) + "'";
                sql += "       ,correodte = '" + Escapar(_correodte) + "'";
                // The modifying user comes from the shared MdlVariables.login_id, not from the
                // logmod property, and the UPDATE leaves loging and fecing as they are in the
                // table.
                sql += "       ,logmod = '" + MdlVariables.login_id + "'";
                // The date is written as text in the current culture's short date format, so the
                // server must be able to read that format. Only the day is kept, with no time.
                sql += "       ,fecmod = '" + System.DateTime.Today.ToShortDateString().Trim() + "'";
                sql += " WHERE  codcon = " + Numero(_codcon);       
                sql += " AND rutcte = " + Numero(_rutcte);
                sql += " AND codsuc = " + Numero(_codsuc);
            }
            else
            {
                // The column order here must match the VALUES list below one for one, so a new
                // column has to be added in both places.
                sql = " INSERT INTO conContactos (rutcte ";
                sql += "                      ,codsuc ";
                sql += "                      ,codcon ";
                sql += "                      ,dircon ";
                sql += "                      ,nomcon ";
                sql += "                      ,carcon ";
                sql += "                      ,emacon ";
                sql += "                      ,foncon1 ";
                sql += "                      ,foncon2 ";
                sql += "                      ,faxcon1 ";
                sql += "                      ,coment ";
                sql += "                      ,correodte ";
                sql += "                      ,loging ";
                sql += "                      ,fecing ";
                sql += "                      ,logmod ";
                sql += "                      ,fecmod ";
                sql += ")";
                // The three keys go in unquoted and without a 0 prefix, so each must hold a
                // number; Numero has already rejected non-numeric text.
                sql += " VALUES ( " + Numero(_rutcte);
                sql += "         ," + Numero(_codsuc);
                sql += "         ," + Numero(_codcon);
                sql += "         ,'" + Escapar(_dircon) + "'";
                sql += "         ,'" + Escapar(_nomcon) + "'";
                sql += "         ,'" + Escapar(_carcon) + "'";
                sql += "         ,'" + Escapar(_emacon) + "'";
                sql += "         ,'" + Escapar(_foncon1) + "'";
                sql += "         ,'" + Escapar(_foncon2) + "'";
                sql += "         ,'" + Escapar(_faxcon1) + "'";
                sql += "         ,'" + Escapar(_coment) + "'";
                sql += "         ,'" + Escapar(_correodte) + "'";
                // New rows record the logged-in user as both the creating and modifying user.
                sql += "         ,'" + Escapar(MdlVariables.login_id) + "'";
                sql += "         ,'" + System.DateTime.Today.ToShortDateString().Trim() + "'";
                sql += "         ,'" + Escapar(MdlVariables.login_id) + "'";
                sql += "         ,'" + System.DateTime.Today.ToShortDateString().Trim() + "'";
                sql += " )";
            }

            // The statement runs through BD.EjecutarSQL, and the flag is then set without checking
            // any result.
            _bd.EjecutarSQL(sql);
            _isondatabase = true;
            return true;
        }
        /// <summary>
        /// Updates only nomcon, emacon and foncon1, plus the modifying user and date, and leaves
        /// the other contact columns as stored. It builds the statement only when _isondatabase is
        /// set, so call it after a successful read or Grabar.
        /// </summary>
        public bool actualizaContactoCaso()
        {
            string sql = null;

            if (_isondatabase == true)
            {
                sql = " UPDATE conContactos ";
                // As in Grabar, codsuc is written back with the same value the WHERE clause
                // matches.
                sql += " SET    codsuc = '" + Escapar(_codsuc) + "'";
                sql += "       ,nomcon = '" + Escapar(_nomcon) + "'";
                sql += "       ,emacon = '" + Escapar(_emacon) + "'";
                sql += "       ,foncon1 = '" + Escapar(_foncon1) + "'";
                sql += "       ,logmod = '" + MdlVariables.login_id + "'";
                sql += "       ,fecmod = '" + System.DateTime.Today.ToShortDateString().Trim() + "'";
                sql += " WHERE  codcon = " + Numero(_codcon);
                sql += " AND rutcte = " + Numero(_rutcte);
                sql += " AND codsuc = " + Numero(_codsuc);
            }
             
            _bd.EjecutarSQL(sql);
            _isondatabase = true;
            return true;
        }
        /// <summary>
        /// Deletes the row that matches all three keys and returns true without checking how many
        /// rows were removed. It neither reads nor changes _isondatabase.
        /// </summary>
        public bool Borrar()
        {
            bool retorno = false;
            string sql;

            sql = " DELETE ConContactos ";
            sql += " WHERE rutcte = " + Numero(_rutcte);
            sql += " AND   codsuc = " + Numero(_codsuc);
            sql += " AND   codcon = " + Numero(_codcon);
            _bd.EjecutarSQL(sql);
            retorno = true;


            return retorno;
        }

        // Metodo que determina si un contacto está en uso
        // Utiliza el SP sp_solContacto_uso
        public string Uso(int codcon)
        {
            string retorna;
            SqlDataReader rs;


            // For rutcte 5, codsuc 3 and codcon 7, this builds exec sp_solContacto_uso 5 ,03 ,07.
            // The 0 before the last two turns an empty codsuc into 0 and leaves any other number's
            // value unchanged.
            string sSQLCommand = "exec sp_solContacto_uso " + Numero(_rutcte);
            sSQLCommand = sSQLCommand + " ,0" + Numero(_codsuc);
            // This codcon is the argument, not the field, and as an int it needs no Numero check.
            sSQLCommand = sSQLCommand + " ,0" + Convert.ToString(codcon);

            rs = _bd.obtenerDatos(sSQLCommand);

            retorna = "";

            // A null reader yields the empty string, which is the same answer as for an unused
            // contact.
            if (rs == null)
            {
                return retorna;
            }

            // Si es que el contacto está usado muestra en que lugar está presente.
            if (rs.HasRows)
            {
                // Only the first row is read. Its TOTVEN, TOTCOT and TOTINV counts must be
                // non-NULL, because Convert.ToInt32 throws on DBNull.
                if (rs.Read() == true)
                {
                    // Each positive count adds one bullet line. For example, TOTVEN 2, TOTCOT 0
                    // and TOTINV 1 give "* Sistema de Ventas\r\n* Sistema de Inventario\r\n". An
                    // empty result means no row came back or no count was positive.
                    if (Convert.ToInt32(rs["TOTVEN"]) > 0) retorna += "* Sistema de Ventas\r\n";
                    if (Convert.ToInt32(rs["TOTCOT"]) > 0) retorna += "* Cotizaciones\r\n";
                    if (Convert.ToInt32(rs["TOTINV"]) > 0) retorna += "* Sistema de Inventario\r\n";
                }
            }

            rs.Close();

            return retorna;
        }
        
        /// <summary>
        /// Lee un contacto solo
        /// </summary>
        public bool LeerContacto11()
        {
            bool retorno = false;
            string sql;

            // Matches and copies the same columns as LeerUno; it differs only in the 0 prefix on
            // codsuc and codcon.
            sql = " SELECT * FROM ConContactos ";
            sql += " WHERE rutcte = " + Numero(_rutcte);
            // The 0 prefix turns an empty codsuc or codcon into 0, so the query stays valid.
            sql += " AND codsuc = 0" + Numero(_codsuc);
            sql += " AND codcon = 0" + Numero(_codcon);

            if (!string.IsNullOrEmpty(_rutcte))
            {
                SqlDataReader registro;
                registro = _bd.obtenerDatos(sql);

                // Only the first row is used, and NULL columns keep the property's prior value.
                if (registro.Read() == true)
                {
                    if (!Convert.IsDBNull(registro["dircon"])) _dircon = Convert.ToString(registro["dircon"]);
                    if (!Convert.IsDBNull(registro["nomcon"])) _nomcon = Convert.ToString(registro["nomcon"]);
                    if (!Convert.IsDBNull(registro["carcon"])) _carcon = Convert.ToString(registro["carcon"]);
                    if (!Convert.IsDBNull(registro["emacon"])) _emacon = Convert.ToString(registro["emacon"]);
                    if (!Convert.IsDBNull(registro["foncon1"])) _foncon1 = Convert.ToString(registro["foncon1"]);
                    if (!Convert.IsDBNull(registro["foncon2"])) _foncon2 = Convert.ToString(registro["foncon2"]);
                    if (!Convert.IsDBNull(registro["faxcon1"])) _faxcon1 = Convert.ToString(registro["faxcon1"]);
                    if (!Convert.IsDBNull(registro["coment"])) _coment = Convert.ToString(registro["coment"]);
                    if (!Convert.IsDBNull(registro["correodte"])) _correodte = Convert.ToString(registro["correodte"]);
                    _isondatabase = true;
                    retorno = true;
                }
                else
                {
                    _isondatabase = false;
                    retorno = false;
                }
                registro.Close();

            }

            return retorno;
        }
        /// <summary>
        /// Trae los contactos de un cliente y sucursal, ordenados por codigo.
        /// </summary>
        public DataTable Leer(ref string rutCliente, ref string codsuc)
        {
            // Lists contacts for the customer and branch given as arguments rather than for the
            // fields. The ref arguments are only read, never changed.
            DataTable retorno = new DataTable("Contactos");
            // Arma SQL para buscar contactos.
            string sSQL = "SELECT codcon as 'Cod.', UPPER(nomcon) as 'Nombre', UPPER(carcon) as 'Cargo', UPPER(emacon) as 'e-mail', ";
            sSQL += "foncon1  as 'Telefono 1', foncon2 as 'Telefono 2', faxcon1 as 'Fax', UPPER(coment) as 'Comentario' " ;
            // Both values go through Numero, so non-numeric input throws before the query runs.
            // Rows come back in codcon order with upper-cased text columns, under the display
            // headers defined above.
            sSQL += string.Format("FROM ConContactos WHERE rutcte = {0} And   codsuc = {1} ORDER BY  codcon", Numero(rutCliente), Numero(codsuc));

            // LLENA EL DATATABLE...
            retorno.Load(_bd.obtenerDatos(sSQL));
            return retorno;
        }
    }
}
