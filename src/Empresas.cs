/*
 * Maps one row of the Empresas table in the PELDAREX database, keyed by rut, onto string
 * properties, and reads, saves and deletes that row with SQL text built from those fields and run
 * through the BD helper. Numeric values pass through Numero and text through Escapar before they
 * go into the text. Leer sets _isondatabase when the row exists, Grabar uses the flag to choose
 * between UPDATE and INSERT, and Borrar clears it. Two helpers reach beyond the row: Fecha_Server
 * stores the server's current date in MdlVariables.FechaSrv, and Existe_BD_empresa checks whether
 * a PELDAREX_ database exists for a company code.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Sistema_PostVenta
{
    /// <summary>
    /// Every row query names PELDAREX.DBO explicitly, so it reaches that database whatever catalog
    /// the connection string opens. Fecha_Server and Existe_BD_empresa do not name it.
    /// </summary>
    public class Empresas
    {
        private string _empresa;
        private string _rut;
        private string _dv;
        private string _direccion;
        private string _region;
        private string _ciudad;
        private string _comuna;
        private string _fono;
        private string _fax;
        private string _email;
        private string _codigo_postal;
        private string _codigo_actividad;
        private string _nombre_rep;
        private string _rut_rep;
        private string _dv_rep;
        private string _giro;
        private string _fecha_resol;
        private string _numero_resol;
        private string _observaciones;
        private BD _bd;
        /// <summary>
        /// Set by Leer and Grabar, and cleared by Borrar or by a Leer that finds no row. Grabar
        /// inserts while it is false.
        /// </summary>
        private bool _isondatabase;

        public Empresas(string strCon)
        {
            // The connection string is handed to BD once, and every method here shares that
            // helper.
            _bd = new BD(strCon);
        }

        // Duplica las comillas simples para usar el texto dentro de un literal SQL.
        private static string Escapar(string valor)
        {
            // A null value stays null, and each single quote becomes two, so the text stays inside
            // its quoted literal.
            return valor == null ? null : valor.Replace("'", "''");
        }

        // Comprueba que el texto sea un numero antes de usarlo sin comillas en SQL.
        private static string Numero(string valor)
        {
            // Accepts a sign, digits, a decimal point and surrounding spaces in the invariant
            // culture, and throws FormatException otherwise. It returns the original text, and
            // empty or null input passes through unchanged.
            decimal numero;
            if (string.IsNullOrEmpty(valor)) return valor;
            if (!decimal.TryParse(valor, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out numero))
                throw new FormatException("Valor numerico no valido.");
            return valor;
        }

        // Propiedades...
        public string empresa
        {
            set { _empresa = value; }
            get { return _empresa; }
        }
        public string rut
        {
            set { _rut = value; }
            get { return _rut; }
        }
        public string dv
        {
            set { _dv = value; }
            get { return _dv; }
        }
        public string direccion
        {
            set { _direccion = value; }
            get { return _direccion; }
        }
        public string region
        {
            set { _region = value; }
            get { return _region; }
        }
        public string ciudad
        {
            set { _ciudad = value; }
            get { return _ciudad; }
        }
        public string comuna
        {
            set { _comuna = value; }
            get { return _comuna; }
        }
        public string fono
        {
            set { _fono = value; }
            get { return _fono; }
        }
        public string fax
        {
            set { _fax = value; }
            get { return _fax; }
        }
        public string email
        {
            set { _email = value; }
            get { return _email; }
        }
        public string codigo_postal
        {
            set { _codigo_postal = value; }
            get { return _codigo_postal; }
        }
        public string codigo_actividad
        {
            set { _codigo_actividad = value; }
            get { return _codigo_actividad; }
        }
        public string nombre_rep
        {
            set { _nombre_rep = value; }
            get { return _nombre_rep; }
        }
        public string rut_rep
        {
            set { _rut_rep = value; }
            get { return _rut_rep; }
        }
        public string dv_rep
        {
            set { _dv_rep = value; }
            get { return _dv_rep; }
        }
        public string giro
        {
            set { _giro = value; }
            get { return _giro; }
        }
        public string fecha_resol
        {
            set { _fecha_resol = value; }
            get { return _fecha_resol; }
        }
        public string numero_resol
        {
            set { _numero_resol = value; }
            get { return _numero_resol; }
        }
        public string observaciones
        {
            set { _observaciones = value; }
            get { return _observaciones; }
        }

        // Lee la empresa...
        public bool Leer()
        {
            bool retorno = false;
            string sql;

            // Loads the company whose rut equals the rut field. With an empty rut nothing runs,
            // false is returned and the flag is left as it was.
            sql = " SELECT * FROM PELDAREX.DBO.Empresas";
            sql += " WHERE rut = " + Numero(_rut);

            if (!string.IsNullOrEmpty(_rut))
            {
                SqlDataReader registro;
                registro = _bd.obtenerDatos(sql);

                // Only the first row is used. A NULL column leaves the property's previous value
                // in place, so data from an earlier company can remain.
                if (registro.Read() == true)
                {
                    // Columns are read by name, so a column missing from the table makes the
                    // reader's indexer throw IndexOutOfRangeException.
                    if (!Convert.IsDBNull(registro["rut"])) _rut = Convert.ToString(registro["rut"]);
                    if (!Convert.IsDBNull(registro["dv"])) _dv = Convert.ToString(registro["dv"]);
                    if (!Convert.IsDBNull(registro["empresa"])) _empresa = Convert.ToString(registro["empresa"]);
                    if (!Convert.IsDBNull(registro["direccion"])) _direccion = Convert.ToString(registro["direccion"]);
                    if (!Convert.IsDBNull(registro["region"])) _region = Convert.ToString(registro["region"]);
                    if (!Convert.IsDBNull(registro["ciudad"])) _ciudad = Convert.ToString(registro["ciudad"]);
                    if (!Convert.IsDBNull(registro["comuna"])) _comuna = Convert.ToString(registro["comuna"]);
                    if (!Convert.IsDBNull(registro["fono"])) _fono = Convert.ToString(registro["fono"]);
                    if (!Convert.IsDBNull(registro["fax"])) _fax = Convert.ToString(registro["fax"]);
                    if (!Convert.IsDBNull(registro["email"])) _email = Convert.ToString(registro["email"]);
                    if (!Convert.IsDBNull(registro["codigo_postal"])) _codigo_postal = Convert.ToString(registro["codigo_postal"]);
                    if (!Convert.IsDBNull(registro["codigo_actividad"])) _codigo_actividad = Convert.ToString(registro["codigo_actividad"]);
                    if (!Convert.IsDBNull(registro["nombre_rep"])) _nombre_rep = Convert.ToString(registro["nombre_rep"]);
                    if (!Convert.IsDBNull(registro["rut_rep"])) _rut_rep = Convert.ToString(registro["rut_rep"]);
                    if (!Convert.IsDBNull(registro["dv_rep"])) _dv_rep = Convert.ToString(registro["dv_rep"]);
                    if (!Convert.IsDBNull(registro["giro"])) _giro = Convert.ToString(registro["giro"]);
                    if (!Convert.IsDBNull(registro["fecha_resol"])) _fecha_resol = Convert.ToString(registro["fecha_resol"]);
                    if (!Convert.IsDBNull(registro["numero_resol"])) _numero_resol = Convert.ToString(registro["numero_resol"]);
                    if (!Convert.IsDBNull(registro["observaciones"])) _observaciones = Convert.ToString(registro["observaciones"]);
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
        // Graba...
        public bool GrabarDemo()
        {
            // Inserts a fixed demo company with rut 1, dv 9 and a fixed name and note. It ignores
            // every property, leaves _isondatabase untouched and returns true without checking the
            // result.
            var strSql = "INSERT INTO PELDAREX.DBO.Empresas";
            strSql += " (empresa";
            strSql += ", rut";
            strSql += ", dv";
            strSql += ", observaciones)";
            strSql += " VALUES ";
            strSql += "('EMPRESA DEMO'";
            strSql += ",1";
            strSql += ",'9'";
            strSql += ",'EMPRESA DEMOSTRACION')";
            _bd.EjecutarSQL(strSql);

            return true;
        }
        // Graba...
        public bool Grabar()
        {
            // Saves the fields and always returns true. It runs an UPDATE when the row is known to
            // exist and an INSERT otherwise, then sets the flag so a second call updates.
            string sql;

            if (_isondatabase == true)
            {
                sql = " UPDATE PELDAREX.DBO.Empresas ";
                // rut is the key and is not in the SET list, so after rut is changed on a loaded
                // object, the UPDATE targets the new rut instead of renaming the old row. empresa
                // is read through its property, which returns the same field.
                sql += " SET    empresa = '" + Escapar(empresa) + "'";
                sql += "       ,dv = '" + Escapar(_dv) + "'";
                sql += "       ,direccion = '" + Escapar(_direccion) + "'";
                // Numeric columns go in without quotes; as in the INSERT, the 0 prefix stands in
                // for an empty value.
                sql += "       ,region = 0" + Numero(_region);
                sql += "       ,ciudad = '" + Escapar(_ciudad) + "'";
                sql += "       ,comuna = 0" + Numero(_comuna);
                sql += "       ,fono = '" + Escapar(_fono) + "'";
                sql += "       ,fax = '" + Escapar(_fax) + "'";
                sql += "       ,email = '" + Escapar(_email) + "'";
                sql += "       ,codigo_postal = '" + Escapar(_codigo_postal) + "'";
                sql += "       ,codigo_actividad = 0" + Numero(_codigo_actividad);
                sql += "       ,nombre_rep = '" + Escapar(_nombre_rep) + "'";
                sql += "       ,rut_rep = 0" + Numero(_rut_rep);
                sql += "       ,dv_rep = '" + Escapar(_dv_rep) + "'";
                sql += "       ,giro = '" + Escapar(_giro) + "'";
                sql += "       ,fecha_resol = '" + Escapar(_fecha_resol) + "'";
                sql += "       ,numero_resol = 0" + Numero(_numero_resol);
                sql += "       ,observaciones = '" + Escapar(_observaciones) + "'";
                // rut has no 0 prefix here, so it must hold a number for the filter to be valid.
                sql += " WHERE  rut = " + Numero(_rut);
            }
            else
            {
                // The column list and the VALUES list must stay in the same order. Numeric columns
                // go in unquoted and text columns go in quoted through Escapar.
                sql = " INSERT INTO PELDAREX.DBO.Empresas(rut";
                sql += "                     ,dv";
                sql += "                     ,empresa";
                sql += "       ,direccion ";
                sql += "       ,region ";
                sql += "       ,ciudad ";
                sql += "       ,comuna ";
                sql += "       ,fono ";
                sql += "       ,fax ";
                sql += "       ,email ";
                sql += "       ,codigo_postal ";
                sql += "       ,codigo_actividad ";
                sql += "       ,nombre_rep ";
                sql += "       ,rut_rep ";
                sql += "       ,dv_rep ";
                sql += "       ,giro ";
                sql += "       ,fecha_resol ";
                sql += "       ,numero_resol ";
                sql += "       ,observaciones ";
                sql += ")";
                // Unlike the other numeric columns, rut has no 0 prefix, so it must hold a number.
                sql += " VALUES ( " + Numero(_rut);
                sql += "        ,'" + Escapar(_dv) + "'";
                sql += "        ,'" + Escapar(_empresa) + "'";
                sql += "       ,'" + Escapar(_direccion) + "'";
                // Here the 0 prefix stands in for an empty value: an empty region is stored as 0
                // and 13 as 013.
                sql += "       ,0" + Numero(_region);
                sql += "       ,'" + Escapar(_ciudad) + "'";
                sql += "       ,0" + Numero(_comuna);
                sql += "       ,'" + Escapar(_fono) + "'";
                sql += "       ,'" + Escapar(_fax) + "'";
                sql += "       ,'" + Escapar(_email) + "'";
                sql += "       ,'" + Escapar(_codigo_postal) + "'";
                sql += "       ,0" + Numero(_codigo_actividad);
                sql += "       ,'" + Escapar(_nombre_rep) + "'";
                sql += "       ,0" + Numero(_rut_rep);
                sql += "       ,'" + Escapar(_dv_rep) + "'";
                sql += "       ,'" + Escapar(_giro) + "'";
                sql += "       ,'" + Escapar(_fecha_resol) + "'";
                sql += "       ,0" + Numero(_numero_resol);
                sql += "       ,'" + Escapar(_observaciones) + "'";
                sql += " )";
            }

            // Runs the statement through BD.EjecutarSQL and sets the flag without checking how
            // many rows were affected.
            _bd.EjecutarSQL(sql);
            _isondatabase = true;
            return true;
        }

        // Borra...
        public bool Borrar()
        {
            bool retorno = false;
            string sql;

            // Si el registro existe lo borramos...
            if (_isondatabase == true)
            {
                // Deletes by rut only when the object was read or saved; otherwise nothing runs
                // and false is returned.
                sql = " DELETE PELDAREX.DBO.empresas ";
                sql += " WHERE  rut = " + Numero(_rut);
                _bd.EjecutarSQL(sql);
                retorno = true;
            }

            // After a delete the row is gone, so a later Grabar inserts it again.
            _isondatabase = false;
            return retorno;
        }

        // Obtiene Fecha del servidor...
        public bool Fecha_Server()
        {
            // Reads the server's current date, stores it in the shared MdlVariables.FechaSrv and
            // returns true when a row comes back. Only the day is parsed, so FechaSrv holds
            // midnight of that day.
            bool retorno = false;
            SqlDataReader Registro = null;

            try
            {
                string sSQL;

                // Style 105 gives dd-mm-yyyy, for example 25-03-2024, read in that same order
                // whatever the client's culture.
                sSQL = "SELECT     CONVERT(varchar, GETDATE(), 105) AS fecha_servidor";

                Registro = _bd.obtenerDatos(sSQL);
                // The query has no FROM clause and returns a single row, so the false branch is
                // reached only if the reader comes back empty.
                if (Registro.Read() == true)
                {
                    // The format dd-MM-yyyy matches style 105 exactly. A NULL value leaves
                    // FechaSrv unchanged but still returns true.
                    if (!Convert.IsDBNull(Registro["fecha_servidor"])) MdlVariables.FechaSrv = DateTime.ParseExact(Convert.ToString(Registro["fecha_servidor"]), "dd-MM-yyyy", CultureInfo.InvariantCulture);
                    retorno = true;
                }
                else
                {
                    retorno = false;
                }
                Registro.Close();
            }
            catch
            {
                // Any error, from the query or from the parse, is swallowed: the reader is closed
                // if it was opened and false is returned.
                if (Registro != null) Registro.Close();
            }

            return retorno;
        }
        // Verifica si existe una BD correspondiente a la empresa.
        public bool Existe_BD_empresa(string bd)
        {
            bool retorno;
            try
            {
                retorno = false;
                string sSQL;

                // The company code gets the PELDAREX_ prefix, so an input of 01 is looked up as
                // PELDAREX_01.
                bd = "PELDAREX_" + bd;
                // sys.databases lists every database on the instance, so this check looks beyond
                // the current catalog.
                sSQL = "  Select sys.databases.name";
                sSQL += " FROM sys.databases ";
                // Only the column side is upper-cased, so letters in bd must already be upper
                // case. For example, an input of ab becomes PELDAREX_ab and never matches
                // PELDAREX_AB.
                sSQL += " WHERE upper(name)='" + Escapar(bd) + "'";

                 SqlDataReader Registro;
                Registro = _bd.obtenerDatos(sSQL);
                // Any returned row means a database with that name exists.
                if (Registro.Read() == true)
                    retorno = true;
                else
                {
                    retorno = false;
                }
                Registro.Close();
            }
            catch
            {
                // Any failure, such as a connection error, reports the database as absent.
                retorno = false;
            }

            return retorno;
        }
    }
}
