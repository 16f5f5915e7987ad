/*
 * Tests the ROC date helpers and, against the live database, the receipt DAO's unit-of-work rules.
 * The DAO test writes receipts of payment A004 for the previous ROC year and removes them again.
 */
using System;
using System.Linq;
using System.Transactions;
using MyLibrary;
using ShareTable.DAO;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// For example, 2026 gives "114", the previous ROC year.
    /// </summary>
    static readonly string Year = (DateTime.Now.Year - 1912).ToString();

    [Fact]
    public void RocDates()
    {
        Assert.Equal(new DateTime(2025, 12, 31), DBConver.ToDate("114/12/31"));
        // The chained ?? passes only if all three inputs give null.
        Assert.Null(DBConver.ToDate("115/02/30") ?? DBConver.ToDate("0/01/01") ?? DBConver.ToDate("2025-12-31"));
        Assert.False(DateTimeExt.IsValidDateTime(""));
        Assert.Equal("115/01/05", new DateTime(2026, 1, 5).ToRocDate());
    }

    [Fact]
    public void DaoIsAUnitOfWork()
    {
        using (var dao = new tsbReceiptDAO())
        using (var other = new tsbReceiptDAO())
        {
            // Reads through a second DAO and connection, so only committed rows count. Value
            // throws if a receipt has no money.
            Func<decimal> money = () => other.getList(Year, "A004", 1, "DA004", 1, "", "", Year, "YA004").Sum(r => r.tsbReceiveMoney.Value);
            dao.Add(new DBModel.tsbReceipt { tsbYear = Year, tsbApplyNo = "A004", tsbApplySeq = 1, tsbDecideNo = "DA004", tsbDecideSeq = 1, tsbPrePayYear = "", tsbPrePayNo = "", tsbPayYear = Year, tsbPayNo = "YA004", tsbReceiveSeq = 1, tsbReceiveMoney = 10 });
            Assert.Equal(0, money());
            dao.Save();
            var receipt = dao.getData(Year, "A004", 1, "DA004", 1, "", "", Year, "YA004", 1);
            receipt.tsbReceiveMoney = 20;
            dao.Save();
            Assert.Equal(20, money());
            // The scope is disposed without Complete, so this delete is rolled back and the total
            // stays 20.
            using (new TransactionScope())
            using (var uncompleted = new tsbReceiptDAO())
            {
                uncompleted.Del(receipt);
                uncompleted.Save();
            }
            dao.Del(receipt);
            Assert.Equal(20, money());
            dao.Save();
            Assert.Equal(0, money());
            // The second insert collides with the first. The whole Save rolls back, so even the
            // first insert is undone and the total stays 0.
            dao.Add(receipt);
            dao.Add(receipt);
            Assert.ThrowsAny<Exception>(dao.Save);
            Assert.Equal(0, money());
        }
    }
}
