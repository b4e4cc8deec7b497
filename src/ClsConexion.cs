namespace Sistema_PostVenta
{
    /// <summary>
    /// Clase que permite generar la cadena de conexion a SQL Server.
    /// </summary>
    public class ClsConexion
    {
        public string SQL_SERVIDOR;

        public ClsConexion()
        {

        }
        public void BDD_(string BDD)
        {
            // The BDD argument and SQL_SERVIDOR are never read; the string is built only from
            // MdlVariables values, so those must be set before calling.
            MdlVariables.StrCon = "Data Source=" + MdlVariables.mi_Servidor + ";Initial Catalog=" + MdlVariables.bdempresa + ";Persist Security Info=True;User ID=" + MdlVariables.usuario + ";Password=" + MdlVariables.pass + ";Connect Timeout=60";
        }
    }
}
