/*
 * Shows a paged, filterable list of receipt records. The first request stores the MenuID query
 * value, sets page 0 with 10 rows, seeds the decide date and the plan code list, then calls
 * ReLoad. ReLoad fills GridView1 from tsbReceiptDAO using the pnlSearch values plus a derived
 * year, and keeps the total count in hdfItemsCount. The search and page buttons call ReLoad again
 * with the current hidden paging values.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ShareTable.DAO;
using System.Data;
using ShareController.BaseController;
using ShareController.Controller;
using DBModel;
using System.Transactions;
using MyLibrary;
using Newtonsoft.Json;


namespace UI.Authorized.Web.FrmPayAuth
{
    public partial class Default : BasePageController
    {
        #region PageAction

        protected void Page_PreRender(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                hdfMenuID.Value = QueryString.GetValue("MenuID");
                initCtl();
                ReLoad();
            }
        }
        #endregion

        public void initCtl()
        {
            hdfPageIndex.Value = "0";
            hdfPageSize.Value = "10";
            // Defaults the decide date to the last day of the year before DefYear, e.g. DefYear
            // 113 gives "112/12/31"; the plan code list is bound for that same prior year.
            txttsbDecideDate.Text = string.Format("{0}/12/31", DefYear - 1);
            ddltsbPlanCode.DataSource = new PlanCodeController().GetListBycodCodeVer((short)(DefYear - 1), false, false, 3, false, false);
            ddltsbPlanCode.DataBind();

        }

        public void ReLoad()
        {
            string tsbYear = DefYear.ToString();
            if (!string.IsNullOrEmpty(txttsbDecideDate.Text))
            {
                // The .Value of DBConver.ToDate is read directly, so any non-empty text is
                // expected to convert to a date. Subtracting 1911 turns the Gregorian year into
                // the ROC-era year, e.g. 2023/12/31 gives "112".
                tsbYear = (DBConver.ToDate(txttsbDecideDate.Text).Value.Year - 1911).ToString();
            }

            var dicSearch = new Dictionary<string, string>();
            ShareFunc.DataFunc.SetSearchValue(dicSearch, pnlSearch, "tsbYear", tsbYear);

            int pageIndex = DBConver.ToInt(hdfPageIndex.Value);
            int pageSize = DBConver.ToInt(hdfPageSize.Value);
            int scount = 0;
            using (tsbReceiptDAO dao = new tsbReceiptDAO())
            {
                GridView1.DataSource = dao.get_List(dicSearch, pageIndex, pageSize, out scount);
                GridView1.DataBind();
            }
            hdfItemsCount.Value = scount.ToString();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                ReLoad();
            }
            catch (Exception ex)
            {
                ShowErrorMsg("查詢", ex);
            }
        }

        protected void btnPage_Click(object sender, EventArgs e)
        {
            ReLoad();
            // Registers upCallBack(); to run in the browser once the response with the refreshed
            // grid arrives.
            ScriptManager.RegisterStartupScript(Page, GetType(), "ucCB", "upCallBack();", true);
        }

        protected void btnSearchClear_Click(object sender, EventArgs e)
        {
            ShareFunc.DataFunc.ClearCtrlsData(this.pnlSearch.Controls, DefYear, UnitNo, Mod);
            ddltsbKind.SelectedValue = "1";
        }

    }
}
