/*
 * Fills drop-down lists from PostgreSQL through Dapper. The column aliases Value and Text map onto
 * the ListItem properties of the same names. Each call uses its own connection.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.UI.WebControls;
using Dapper;
using Npgsql;

namespace ShareController.Controller
{
    public class PlanCodeController
    {
        /// <summary>
        /// Only codCodeVer and codLevel reach the query. Each item's text is the code, a space,
        /// then the name.
        /// </summary>
        public List<ListItem> GetListBycodCodeVer(short codCodeVer, bool flag1, bool flag2, int codLevel, bool flag3, bool flag4)
        {
            return DepartController.Items("select codPlanCode as Value, codPlanCode||' '||codPlanName as Text from codPlanCode where codCodeVer=@codCodeVer and codLevel=@codLevel order by 1", new { codCodeVer, codLevel });
        }
    }

    // The departments of ODS_codDepartName.
    public class DepartController
    {
        public List<ListItem> GetList()
        {
            return Items("select codDepartNo as Value, codDepartName as Text from codDepart order by 1", null);
        }

        /// <summary>
        /// Dapper opens the closed connection for the query, and the using block disposes it
        /// afterwards.
        /// </summary>
        internal static List<ListItem> Items(string sql, object param)
        {
            using (var conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["DB"].ConnectionString))
                return conn.Query<ListItem>(sql, param).ToList();
        }
    }
}
