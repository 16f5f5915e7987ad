using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using DBModel;
using MyLibrary;
using ShareTable.DAO;
using Xunit;

public class RuleTests
{
    static readonly string Year = (DateTime.Now.Year - 1912).ToString();

    [Fact]
    public void RocDates()
    {
        Assert.Equal(new DateTime(2025, 12, 31), DBConver.ToDate("114/12/31"));
        Assert.Equal(new DateTime(1912, 1, 2), DBConver.ToDate("1/1/2"));
        Assert.Null(DBConver.ToDate("115/02/30"));
        Assert.Null(DBConver.ToDate("0/01/01"));
        Assert.Null(DBConver.ToDate("2025-12-31"));
        Assert.False(DateTimeExt.IsValidDateTime(""));
        Assert.Equal("115/01/05", new DateTime(2026, 1, 5).ToRocDate());
    }

    [Fact]
    public void GetListFiltersAndCounts()
    {
        Func<string, string, string[]> list = (key, value) =>
        {
            int count;
            using (var dao = new tsbReceiptDAO())
                return dao.get_List(new Dictionary<string, string> { ["tsbYear"] = Year, [key] = value }, 0, 10, out count).Select(x => x.tsbApplyNo).ToArray();
        };
        Assert.Equal(new[] { "A001", "A002", "A003" }, list("tsbDecideDate", Year + "/06/15"));
        Assert.Equal(new[] { "A003" }, list("tsbTrustSubsidyName", "研討"));
        Assert.Empty(list("tsbWorkUnitNo", "U0"));
        Assert.Empty(list("tsbYear", (DateTime.Now.Year - 1911).ToString()));
        int all;
        using (var dao = new tsbReceiptDAO())
            Assert.Equal(new[] { "A003", "A004" }, dao.get_List(new Dictionary<string, string> { { "tsbYear", Year } }, 1, 2, out all).Select(x => x.tsbApplyNo));
        Assert.Equal(5, all);
    }

    [Fact]
    public void DaoIsAUnitOfWork()
    {
        Func<tsbReceiptDAO, List<tsbReceipt>> receipts = dao => dao.getList(Year, "A004", 1, "DA004", 1, "", "", Year, "YA004");
        using (var dao = new tsbReceiptDAO())
        using (var other = new tsbReceiptDAO())
        {
            dao.Add(new tsbReceipt { tsbYear = Year, tsbApplyNo = "A004", tsbApplySeq = 1, tsbDecideNo = "DA004", tsbDecideSeq = 1, tsbPrePayYear = "", tsbPrePayNo = "", tsbPayYear = Year, tsbPayNo = "YA004", tsbReceiveSeq = 1, tsbReceiveMoney = 10 });
            Assert.Empty(receipts(other));
            dao.Save();
            var receipt = dao.getData(Year, "A004", 1, "DA004", 1, "", "", Year, "YA004", 1);
            receipt.tsbReceiveMoney = 20;
            dao.Save();
            Assert.Equal(20, receipts(other).Single().tsbReceiveMoney);
            using (new TransactionScope())
            using (var uncompleted = new tsbReceiptDAO())
            {
                uncompleted.Del(uncompleted.getData(Year, "A004", 1, "DA004", 1, "", "", Year, "YA004", 1));
                uncompleted.Save();
            }
            dao.Del(receipt);
            Assert.Single(receipts(other));
            dao.Save();
            Assert.Empty(receipts(other));
        }
    }
}
