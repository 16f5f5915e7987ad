/*
 * End-to-end tests of the list page Default.aspx and the edit page Modify.aspx, run through Site
 * against seeded payments A001 to A005 of the previous ROC year. M5 and M6 change the database: M5
 * rewrites A002's receipts, and M6 adds and then deletes A003's.
 */
using System;
using System.Linq;
using Xunit;

public class DefaultTests
{
    static string[] Rows(Site page)
    {
        // A row is found by the cell holding its application number, a capital A followed by
        // digits inside fixed text. The capture is the A-number.
        return page.Cells("<td>字第(A\\d+)號</td>").ToArray();
    }

    [Fact]
    public void D1_OpenListsLastYearsPrepaidPayments()
    {
        var page = Site.Get("Default.aspx?MenuID=M7");
        Assert.Equal("M7", page.Value("hdfMenuID"));
        // The default cutoff is 31 December of the previous ROC year; for example, 2026 gives
        // "114/12/31".
        Assert.Equal(DateTime.Now.Year - 1912 + "/12/31", page.Value("txttsbDecideDate"));
        // Captures only options whose value is one letter followed by digits and that carry no
        // selected attribute.
        Assert.Equal(new[] { "U01", "U02", "P01", "P02", "P03" }, page.Cells("<option value=\"(\\w\\d+)\">"));
        Assert.Equal(new[] { "A001", "A003", "A005" }, Rows(page));
        Assert.Equal("3", page.Value("hdfItemsCount"));
    }

    [Fact]
    public void D2_SearchNarrowsTheList()
    {
        var page = Site.Get("Default.aspx");
        // Each post starts from the same fresh page, so only one filter differs from the defaults
        // each time.
        Assert.Equal(new[] { "A001" }, Rows(page.Post("btnSearch", "txttsbPayeeName", "海洋")));
        Assert.Equal(new[] { "A003", "A005" }, Rows(page.Post("btnSearch", "ddltsbWorkUnitNo", "U02")));
        Assert.Equal(new[] { "A002", "A004" }, Rows(page.Post("btnSearch", "ddltsbKind", "2")));
        Assert.Equal(new[] { "A001", "A003" }, Rows(page.Post("btnSearch", "txttsbDecideDate", DateTime.Now.Year - 1912 + "/06/15")));
        page = page.Post("btnSearch", "txttsbWorkUserNo", "EU0");
        // An empty result shows the page's no-data text and a count of 0.
        Assert.Contains("查無資料", page.Html);
        Assert.Equal("0", page.Value("hdfItemsCount"));
    }

    [Fact]
    public void D3_PageShowsTheSecondPageAndDrawsTheLinks()
    {
        // Index 1 with size 2 skips two of the three rows, leaving A005.
        var page = Site.Get("Default.aspx").Post("btnPage", "hdfPageSize", "2", "hdfPageIndex", "1");
        Assert.Equal(new[] { "A005" }, Rows(page));
        Assert.Contains("upCallBack();", page.Html);
    }

    [Fact]
    public void D4_ClearEmptiesTheSearch()
    {
        var page = Site.Get("Default.aspx").Post("btnSearchClear", "txttsbPayeeName", "海洋", "ddltsbKind", "2", "ddltsbWorkUnitNo", "U01");
        // Both text boxes lose their value attribute, and ?? passes only if both are null.
        Assert.Null(page.Value("txttsbDecideDate") ?? page.Value("txttsbPayeeName"));
        // The two selected values, joined, must read "1".
        Assert.Equal("1", page.Selected("ddltsbWorkUnitNo") + page.Selected("ddltsbKind"));
    }

    [Fact]
    public void D5_RowLinksOpenModify()
    {
        // Display mode still fills the FormView with the payment.
        Assert.Equal("青年協會", Site.Open("A002", "Display").Value("FormView1_txttsbPayeeName"));
    }
}

public class ModifyTests
{
    /// <summary>
    /// The previous ROC year; for example, 2026 gives 114.
    /// </summary>
    static readonly int Year = DateTime.Now.Year - 1912;

    [Fact]
    public void M1_OpenShowsThePaymentAndItsReceipts()
    {
        var page = Site.Open("A001");
        Assert.Contains("labtsbFeeName\">預撥餘額<", page.Html);
        Assert.Contains("核銷餘額", Site.Open("A002").Html);
        Assert.Equal("50000", page.Value("FormView1_txttsbMoney"));
        // The page must carry exactly three readonly attributes.
        Assert.Equal(3, page.Cells("(readonly)").Count);
        // The grid gives three cells per receipt, sequence, date and amount, for A001's two
        // receipts.
        Assert.Equal(new[] { "1", Year + "/04/14", "1000", "2", Year + "/05/14", "2000" }, page.Cells());
        // The entry boxes start at the next sequence 3, today's date in the current ROC year (Year
        // + 1) and amount 0. For example, "3115/03/070".
        Assert.Equal(string.Format("3{0}/{1:MM}/{1:dd}0", Year + 1, DateTime.Now), page.Value("txttsbReceiveSeq") + page.Value("txttsbReceiveDate") + page.Value("txttsbReceiveMoney"));
    }

    [Fact]
    public void M2_AddALine()
    {
        var page = Site.Open("A001");
        // Skip(6) drops the two existing rows, so the new line shows sequence 3.
        Assert.Equal(new[] { "3", "115/01/02", "500" }, page.Post("btnAddDtl", "txttsbReceiveMoney", "500", "txttsbReceiveDate", "115/01/02").Cells().Skip(6));
        var empty = page.Post("btnAddDtl", "txttsbReceiveMoney", "");
        var badDate = page.Post("btnAddDtl", "txttsbReceiveDate", "115/02/30");
        Assert.Contains("alert('請輸入繳回金額！')", empty.Html);
        Assert.Contains("alert('請輸入正確的日期！')", badDate.Html);
        // A rejected line leaves the grid at two rows each time: 6 + 6 = 12 cells.
        Assert.Equal(12, empty.Cells().Count + badDate.Cells().Count);
    }

    [Fact]
    public void M3_ChangeTheSelectedLine()
    {
        var page = Site.Open("A001");
        // Take(3) reads the first row, which is the edited sequence 1.
        Assert.Equal(new[] { "1", "115/01/03", "1500" }, page.Post("btnModifyDtl", "txttsbReceiveSeq", "1", "txttsbReceiveDate", "115/01/03", "txttsbReceiveMoney", "1500").Cells().Take(3));
        // There is no line with sequence 9, so the page alerts.
        Assert.Contains("alert('尚未選擇要修改的項目！')", page.Post("btnModifyDtl", "txttsbReceiveSeq", "9").Html);
    }

    [Fact]
    public void M4_RemoveTheSelectedLine()
    {
        // Only the second receipt is left in the grid.
        Assert.Equal(new[] { "2", Year + "/05/14", "2000" }, Site.Open("A001").Post("btnDeleteDtl", "txttsbReceiveSeq", "1").Cells());
    }

    [Fact]
    public void M5_SaveWritesTheLines()
    {
        var page = Site.Open("A002");
        // Saving with no lines is refused.
        Assert.Contains("alert('請至少登打一筆", page.Post("btnSave").Html);
        page = page.Post("btnAddDtl", "txttsbReceiveMoney", "100").Post("btnAddDtl", "txttsbReceiveMoney", "200");
        // 100 + 200 + 30000 = 30300 exceeds the 30000 remaining. page is not reassigned here, so
        // the save below holds only 100 and 200.
        Assert.Contains("alert('繳回總金額(30300)不得大於可繳回餘額(30000)", page.Post("btnAddDtl", "txttsbReceiveMoney", "30000").Post("btnSave").Html);
        // On success the page closes its dialog and asks the parent to refresh through btnPage.
        Assert.Contains("parent.closeDlgAndRefresh('儲存成功', 'btnPage');", page.Post("btnSave").Html);
        // Sequence 1 goes from 100 to 150 and sequence 2 (200) is removed, before 300 is added and
        // saved.
        page = Site.Open("A002").Post("btnModifyDtl", "txttsbReceiveSeq", "1", "txttsbReceiveMoney", "150").Post("btnDeleteDtl", "txttsbReceiveSeq", "2");
        page.Post("btnAddDtl", "txttsbReceiveMoney", "300").Post("btnSave");
        // i % 3 == 2 picks the amount cell of each row.
        Assert.Equal(new[] { "150", "300" }, Site.Open("A002").Cells().Where((c, i) => i % 3 == 2));
    }

    [Fact]
    public void M6_DeleteAllReceipts()
    {
        Site.Open("A003").Post("btnAddDtl", "txttsbReceiveMoney", "100").Post("btnSave");
        // One saved line gives three cells.
        Assert.Equal(3, Site.Open("A003").Cells().Count);
        Assert.Contains("parent.closeDlgAndRefresh('刪除成功', 'btnPage');", Site.Open("A003", "Delete").Post("btnDelete").Html);
        Assert.Empty(Site.Open("A003").Cells());
    }

    [Fact]
    public void M7_TheModesShowTheirButtons()
    {
        // Opens the page once per id and joins the ids found.
        Func<string, string> shown = formStatus => string.Concat(new[] { "btnSave", "btnDelete", "editDiv" }.Where(id => Site.Open("A005", formStatus).Html.Contains("id=\"" + id + "\"")));
        // Update shows btnSave and editDiv, Delete shows only btnDelete, and Display shows none,
        // which is the empty part after the last space.
        Assert.Equal("btnSaveeditDiv btnDelete ", shown("Update") + " " + shown("Delete") + " " + shown("Display"));
    }

    [Fact]
    public void M8_CloseClosesTheDialog()
    {
        // The close button closes the parent dialog and returns false, so it causes no postback.
        Assert.Contains("onclick=\"parent.closeDlg(); return false;\" id=\"btnClose\"", Site.Open("A005").Html);
    }
}
