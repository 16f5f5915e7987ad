namespace UI.Authorized.Web.FrmPayAuth
{
    public partial class Modify
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.FormView FormView1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl editDiv;
        protected global::System.Web.UI.WebControls.TextBox txttsbReceiveMoney;
        protected global::System.Web.UI.WebControls.TextBox txttsbReceiveSeq;
        protected global::System.Web.UI.WebControls.TextBox txttsbReceiveDate;
        protected global::System.Web.UI.WebControls.TextBox txttsbDecideSeq;
        protected global::System.Web.UI.WebControls.Button btnAddDtl;
        protected global::System.Web.UI.WebControls.Button btnModifyDtl;
        protected global::System.Web.UI.WebControls.Button btnDeleteDtl;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.Panel divPagination;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
