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
        /// <summary>The plan codes of a code version and level, in code order.</summary>
        public List<ListItem> GetListBycodCodeVer(short codCodeVer, bool flag1, bool flag2, int codLevel, bool flag3, bool flag4)
        {
            return DepartController.Items("select codPlanCode as Value, codPlanCode || ' ' || codPlanName as Text from codPlanCode where codCodeVer = @codCodeVer and codLevel = @codLevel order by codPlanCode", new { codCodeVer, codLevel });
        }
    }

    /// <summary>The department list of Default.aspx's ODS_codDepartName.</summary>
    public class DepartController
    {
        public List<ListItem> GetList()
        {
            return Items("select codDepartNo as Value, codDepartName as Text from codDepart order by codDepartNo", null);
        }

        internal static List<ListItem> Items(string sql, object param)
        {
            using (var conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["DB"].ConnectionString))
                return conn.Query<ListItem>(sql, param).ToList();
        }
    }
}
