using System.Data;
using System.Data.SqlClient;

namespace Sistema_PostVenta
{
    /// <summary>
    /// Acceso a la base de datos. Los errores llegan al llamador como excepciones.
    /// </summary>
    public class BD
    {
        private readonly string _strCon;

        public BD(string strCon)
        {
            _strCon = strCon;
        }

        /// <summary>
        /// Ejecuta la consulta; cerrar el lector cierra tambien su conexion.
        /// </summary>
        public SqlDataReader obtenerDatos(string sql, params SqlParameter[] parametros)
        {
            SqlConnection cnn = new SqlConnection(_strCon);
            try
            {
                cnn.Open();
                SqlCommand cmd = new SqlCommand(sql, cnn);
                cmd.Parameters.AddRange(parametros);
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                cnn.Close();
                throw;
            }
        }

        public int EjecutarSQL(string sql)
        {
            using (SqlConnection cnn = new SqlConnection(_strCon))
            {
                cnn.Open();
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
