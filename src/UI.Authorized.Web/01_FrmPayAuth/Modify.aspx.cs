/*
 * Edits the repayment rows attached to one receipt record, whose key arrives as JSON in the Keys
 * query value. On the first request the record view and its rows are loaded into FormView1 and
 * GridView1 and cached in ViewState, along with an empty list of pending deletions. The add,
 * modify and remove detail buttons change only that cached list and rebind the grid, and removals
 * are queued by sequence. btnSave_Click checks the rows against the available balance, then in one
 * transaction deletes the queued sequences and inserts or updates each grid row; btnDel_Click
 * removes all rows of the record.
 */
using Core.BaseForm;
using DBModel;
using MyLibrary;
using Newtonsoft.Json;
using ShareTable.DAO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

using ShareController.BaseController;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ShareFunc;



namespace UI.Authorized.Web.FrmPayAuth
{
    public partial class Modify : BasePageController
    {
        #region PageAction

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string keys, tsbKind;
                using (var dao = new tsbReceiptDAO())
                {
                    // Keys carries a JSON tsbReceipt whose key fields identify the record; tsbKind
                    // is passed to get_Data and also picks the balance caption below.
                    QueryString.TryGetValue("Keys", out keys);
                    QueryString.TryGetValue("tsbKind", out tsbKind);
                    var entity = JsonConvert.DeserializeObject<tsbReceipt>(keys);
                    var q = dao.get_Data(entity.tsbYear, entity.tsbApplyNo, entity.tsbApplySeq, entity.tsbDecideNo, entity.tsbDecideSeq, entity.tsbPrePayYear, entity.tsbPrePayNo, entity.tsbPayYear, entity.tsbPayNo, tsbKind);
                    FormView1.DataSource = new List<tsbReceiptDAO.tsbReceiptView> { q };
                    FormView1.DataBind();
                    // tsbKind "2" gets one caption for labtsbFeeName; any other value, including a
                    // missing one, gets the other.
                    if (tsbKind == "2")
                    {
                        FormView1.SetControlValue("labtsbFeeName", "核銷餘額");
                    }
                    else
                        FormView1.SetControlValue("labtsbFeeName", "預撥餘額");
                    var iList = dao.getList(entity.tsbYear, entity.tsbApplyNo, entity.tsbApplySeq, entity.tsbDecideNo, entity.tsbDecideSeq, entity.tsbPrePayYear, entity.tsbPrePayNo, entity.tsbPayYear, entity.tsbPayNo).ToList();
                    GridView1.DataSource = iList;
                    GridView1.DataBind();
                    // Both the header view and the detail list are kept in ViewState so that later
                    // postbacks (detail edits, save, delete) work from them without reloading;
                    // they are filled only on the first request.
                    this.ViewState["tsbViewData"] = q;
                    this.ViewState["tsbViewList"] = iList;

                    // The next receive sequence is one above the highest existing one, e.g. rows
                    // 1, 2 and 4 give 5; with no rows it stays 1.
                    txttsbReceiveSeq.Text = "1";
                    if (iList.FirstOrDefault() != null)
                        txttsbReceiveSeq.Text = (iList.Max(x => x.tsbReceiveSeq) + 1).ToString();
                    txttsbReceiveDate.Text = DateTime.Now.Date.ToRocDate();
                    txttsbReceiveMoney.Text = "0";
                }
                // Sequences removed by btnDeleteDtl collect here and are deleted from the database
                // only when btnSave_Click runs.
                this.ViewState["tmpDeleteList"] = new List<int>();
            }

            SetControlsStatus();
        }

        /// <summary>
        /// FormView1 is always read-only here. Which buttons show depends on FormStatus: Insert and
        /// Update hide delete, Delete hides save and the detail editor, and Display hides both
        /// buttons and the editor. Any other status leaves them as marked up.
        /// </summary>
        private void SetControlsStatus()
        {
            FormView1.Controls.SetReadOnly(true);
            if (PageFormStatus.Insert == FormStatus)
            {
                btnDelete.Visible = false;
            }
            else if (PageFormStatus.Update == FormStatus)
            {
                btnDelete.Visible = false;
            }
            else if (PageFormStatus.Delete == FormStatus)
            {
                btnSave.Visible = false;
                editDiv.Visible = false;
            }
            else if (PageFormStatus.Display == FormStatus)
            {
                btnSave.Visible = false;
                btnDelete.Visible = false;
                editDiv.Visible = false;
            }
        }
        #endregion

        #region Button Action

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // All deletes and upserts share one TransactionScope, and nothing commits unless
            // ts.Complete() is reached, so an exception rolls back every change.
            using (TransactionScope ts = new TransactionScope())
            {
                try
                {
                    var V = (tsbReceiptDAO.tsbReceiptView)this.ViewState["tsbViewData"];
                    if (GridView1.Rows.Count < 1)
                    {
                        JavaScriptExt.Alert("請至少登打一筆繳回資料才可儲存！");
                        return;
                    }
                    decimal sumMoney = 0;
                    // The total comes from the ViewState list, while the rows written below come
                    // from the grid's labels; they agree because every detail button rebinds the
                    // grid from that list. Example: rows of 300 and 500 total 800, which is
                    // rejected when txttsbMoney holds 700.
                    foreach (var temp in (List<tsbReceipt>)this.ViewState["tsbViewList"])
                        sumMoney += temp.tsbReceiveMoney.Value;
                    int feeMoney = DBConver.ToInt((FormView1.FindControl("txttsbMoney") as TextBox).Text);
                    if (sumMoney > feeMoney)
                    {
                        JavaScriptExt.Alert("繳回總金額(" + sumMoney + ")不得大於可繳回餘額(" + feeMoney + ")！");
                        return;
                    }

                    var dao = new tsbReceiptDAO();
                    var ilist = (List<int>)this.ViewState["tmpDeleteList"];
                    // Queued sequences are deleted and saved before any grid row is processed, so
                    // the lookups below run after those deletes. A removed highest sequence can be
                    // handed out again by btnAddDtl, and is then looked up after its old row is
                    // gone.
                    foreach (int temp in ilist)
                    {
                        var delEntity = dao.getData(V.tsbYear, V.tsbApplyNo, V.tsbApplySeq, V.tsbDecideNo, V.tsbDecideSeq, V.tsbPrePayYear, V.tsbPrePayNo, V.tsbPayYear, V.tsbPayNo, temp);
                        dao.Del(delEntity);
                    }
                    dao.Save();
                    foreach (GridViewRow gvr in GridView1.Rows)
                    {
                        // i flags a row with no stored record. Such entities get the key fields
                        // and creation stamps and are passed to Add. Found entities are changed in
                        // place and rely on the following dao.Save() to persist them.
                        short i = 0;
                        Label lbltsbReceiveSeq = (Label)gvr.FindControl("lbltsbReceiveSeq");
                        Label lbltsbReceiveMoney = (Label)gvr.FindControl("lbltsbReceiveMoney");
                        Label lbltsbReceiveDate = (Label)gvr.FindControl("lbltsbReceiveDate");
                        var entity = dao.getData(V.tsbYear, V.tsbApplyNo, V.tsbApplySeq, V.tsbDecideNo, V.tsbDecideSeq, V.tsbPrePayYear, V.tsbPrePayNo, V.tsbPayYear, V.tsbPayNo, Convert.ToInt32(lbltsbReceiveSeq.Text));
                        if (entity == null)
                        {
                            entity = new tsbReceipt();
                            entity.tsbYear = V.tsbYear;
                            entity.tsbApplyNo = V.tsbApplyNo;
                            entity.tsbApplySeq = V.tsbApplySeq;
                            entity.tsbDecideNo = V.tsbDecideNo;
                            entity.tsbDecideSeq = V.tsbDecideSeq;
                            entity.tsbReceiveSeq = Convert.ToInt16(lbltsbReceiveSeq.Text);
                            entity.tsbPayYear = V.tsbPayYear;
                            entity.tsbPayNo = V.tsbPayNo;
                            entity.tsbPrePayYear = V.tsbPrePayYear;
                            entity.tsbPrePayNo = V.tsbPrePayNo;
                            entity.tsbCreateDTime = DateTime.Now;
                            entity.tsbCreateUser = UserName;
                            i = 1;
                        }

                        entity.tsbModifyDTime = DateTime.Now;
                        entity.tsbModifyUser = UserName;
                        // Money and date are read back from the row's label text, not from the
                        // ViewState list.
                        entity.tsbReceiveMoney = DBConver.ToDecimal(lbltsbReceiveMoney.Text);
                        entity.tsbReceiveDate = DBConver.ToDate(lbltsbReceiveDate.Text);

                        if (i == 1) dao.Add(entity);
                    }
                    dao.Save();
                    dao.Dispose();

                    // Marking the scope complete before the response is written lets the
                    // transaction commit when the using block disposes it.
                    ts.Complete();

                    // The script calls closeDlgAndRefresh on the parent window with a message and
                    // the button name btnPage; Response.End stops any further page output.
                    Response.Write(@"
<script>
parent.closeDlgAndRefresh('儲存成功', 'btnPage');
</script>");
                    Response.End();
                }
                catch (Exception ex)
                {
                    ShowErrorMsg("儲存", ex);
                }
            }
        }

        protected void btnDel_Click(object sender, EventArgs e)
        {
            using (TransactionScope ts = new TransactionScope())
            {
                try
                {
                    using (var dao = new tsbReceiptDAO())
                    {
                        var V = (tsbReceiptDAO.tsbReceiptView)this.ViewState["tsbViewData"];
                        // Deletes every stored receipt row under the record key, whatever the grid
                        // currently shows, inside a single transaction.
                        var delEntitys = dao.getList(V.tsbYear, V.tsbApplyNo, V.tsbApplySeq, V.tsbDecideNo, V.tsbDecideSeq, V.tsbPrePayYear, V.tsbPrePayNo, V.tsbPayYear, V.tsbPayNo);
                        foreach (var delEntity in delEntitys)
                            dao.Del(delEntity);
                        dao.Save();
                    }
                    ts.Complete();

                    Response.Write(@"
<script>
parent.closeDlgAndRefresh('刪除成功', 'btnPage');
</script>");
                    Response.End();
                }
                catch (Exception ex)
                {
                    ShowErrorMsg("刪除", ex);
                }
            }
        }
        #endregion
        protected void btnAddDtl_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txttsbReceiveMoney.Text))
            {
                JavaScriptExt.Alert("請輸入繳回金額！");
            }
            else if (!DateTimeExt.IsValidDateTime(txttsbReceiveDate.Text))
            {
                JavaScriptExt.Alert("請輸入正確的日期！");
            }
            else
            {
                // A new row takes the next sequence above the list's maximum, e.g. 1, 2, 3 gives
                // 4; an empty list gets 1.
                int seq = 1;
                List<tsbReceipt> tsbReceiptList = (List<tsbReceipt>)this.ViewState["tsbViewList"];
                if (tsbReceiptList.FirstOrDefault() != null)
                {
                    seq = tsbReceiptList.Max(x => x.tsbReceiveSeq) + 1;
                }
                else
                {
                    tsbReceiptList = new List<tsbReceipt>();
                }
                var V = (tsbReceiptDAO.tsbReceiptView)this.ViewState["tsbViewData"];
                // The row is added only to the ViewState list and the grid. It reaches the
                // database when btnSave_Click finds no stored record for its sequence.
                var entity = new tsbReceipt();
                entity.tsbYear = V.tsbYear;
                entity.tsbApplyNo = V.tsbApplyNo;
                entity.tsbApplySeq = V.tsbApplySeq;
                entity.tsbDecideNo = V.tsbDecideNo;
                entity.tsbDecideSeq = (short)V.tsbApplySeq;
                entity.tsbReceiveSeq = (short)seq;
                entity.tsbReceiveMoney = DBConver.ToDecimal(txttsbReceiveMoney.Text);
                entity.tsbCreateDTime = DateTime.Now;
                entity.tsbCreateUser = UserName;
                entity.tsbModifyDTime = DateTime.Now;
                entity.tsbModifyUser = UserName;
                entity.tsbReceiveDate = DBConver.ToDate(txttsbReceiveDate.Text);
                tsbReceiptList.Add(entity);
                this.ViewState["tsbViewList"] = tsbReceiptList;
                GridView1.DataSource = tsbReceiptList;
                GridView1.DataBind();
            }
        }

        protected void btnModifyDtl_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txttsbReceiveMoney.Text))
            {
                JavaScriptExt.Alert("請輸入繳回金額！");
            }
            else if (!DateTimeExt.IsValidDateTime(txttsbReceiveDate.Text))
            {
                JavaScriptExt.Alert("請輸入正確的日期！");
            }
            else
            {
                var list = (List<tsbReceipt>)this.ViewState["tsbViewList"];
                if (list != null && list.Count > 0)
                {
                    // The target row is matched by the sequence in txttsbReceiveSeq. Because the
                    // list holds the same objects, changing selItem updates the list entry that is
                    // written back to ViewState.
                    var selItem = list.Where(x => x.tsbReceiveSeq == DBConver.ToInt(txttsbReceiveSeq.Text.Trim())).FirstOrDefault();
                    if (selItem == null)
                    {
                        JavaScriptExt.Alert("尚未選擇要修改的項目！");
                        return;
                    }

                    selItem.tsbReceiveMoney = DBConver.ToDecimal(txttsbReceiveMoney.Text);
                    selItem.tsbReceiveDate = DBConver.ToDate(txttsbReceiveDate.Text);
                    this.ViewState["tsbViewList"] = list;
                    GridView1.DataSource = list;
                    GridView1.DataBind();
                }
                else
                    JavaScriptExt.Alert("尚未點選要修改的核定明細！");
            }
        }

        protected void btnDeleteDtl_Click(object sender, EventArgs e)
        {
            var list = (List<tsbReceipt>)this.ViewState["tsbViewList"];
            if (list != null && list.Count > 0)
            {
                var selItem = list.Where(x => x.tsbReceiveSeq == DBConver.ToInt(txttsbReceiveSeq.Text.Trim())).FirstOrDefault();
                if (selItem == null)
                {
                    JavaScriptExt.Alert("尚未選擇要移除的項目！");
                    return;
                }
                // The sequence is queued for deletion at save time and the row leaves the list and
                // grid at once; nothing is deleted from the database here.
                List<int> ilist = (List<int>)this.ViewState["tmpDeleteList"];
                ilist.Add(selItem.tsbReceiveSeq);
                this.ViewState["tmpDeleteList"] = ilist;

                list.Remove(selItem);
                this.ViewState["tsbViewList"] = list;
                GridView1.DataSource = list;
                GridView1.DataBind();
            }
        }
    }
}
