using System.Data.SqlClient;

namespace Sistema_PostVenta
{
    /// <summary>
    /// Un caso de post venta, leido por su numero.
    /// </summary>
    public class ClsCasos
    {
        // Campos...
        private string _numcaso;
        private BD _bd;

        public ClsCasos(string strCon)
        {
            _bd = new BD(strCon);
        }

        // Propiedades...
        public string numcaso
        {
            set { _numcaso = value; }
            get { return _numcaso; }
        }

        /// <summary>
        /// Lee el caso por su numero y dice si existe.
        /// </summary>
        public bool LeerCaso()
        {
            bool retorno = false;
            long numero;

            if (long.TryParse(_numcaso, out numero))
            {
                SqlDataReader registro;
                registro = _bd.obtenerDatos("SELECT numcaso FROM postventaCasos WHERE numcaso = @numcaso", new SqlParameter("@numcaso", numero));
                retorno = registro.Read();
                registro.Close();
            }

            return retorno;
        }
    }
}
