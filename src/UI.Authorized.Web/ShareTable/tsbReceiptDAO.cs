/*
 * Reads payments from tsbPay and keeps track of tsbReceipt rows as a unit of work over one open
 * connection. Every receipt returned by getList or getData is recorded in loaded. Add and Del only
 * queue entities. Save then deletes the queued rows, updates every loaded row that is not deleted,
 * and inserts the added ones, all in one transaction. It then folds the added rows into loaded, so
 * later edits to them are saved too.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Transactions;
using Dapper;
using DBModel;
using MyLibrary;
using Npgsql;

namespace ShareTable.DAO
{
    // A unit of work: Add and Del wait for Save, which also writes the receipts that getData and getList returned.
    public class tsbReceiptDAO : IDisposable
    {
        // A payment (tsbPay).
        [Serializable]
        public class tsbReceiptView : tsbReceipt
        {
            public string tsbKind { get; set; }
            public DateTime tsbDecideDate { get; set; }
            public string tsbApplyWordNum { get; set; }
            public string tsbTrustSubsidyName { get; set; }
            public string tsbPayeeName { get; set; }
            public decimal tsbMoney { get; set; }
        }

        /// <summary>
        /// The order matters in three places: it sorts pages, it builds KeyWhere, and it gives the
        /// positional values of Save's insert. That insert has no column list, so the table's
        /// columns must follow this order and then the receipt fields.
        /// </summary>
        const string Keys = "tsbYear,tsbApplyNo,tsbApplySeq,tsbDecideNo,tsbDecideSeq,tsbPrePayYear,tsbPrePayNo,tsbPayYear,tsbPayNo";
        static readonly string KeyWhere = string.Join(" and ", Keys.Split(',').Select(k => k + "=@" + k));
        readonly NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["DB"].ConnectionString);
        /// <summary>
        /// These hold the objects handed to callers, so edits made to them are what Save writes.
        /// tsbReceipt does not override Equals, so Except and Contains match by reference.
        /// </summary>
        readonly List<tsbReceipt> loaded = new List<tsbReceipt>(), added = new List<tsbReceipt>(), deleted = new List<tsbReceipt>();

        public tsbReceiptDAO()
        {
            // The connection stays open until Dispose. RuleTests shows that a DAO built inside a
            // TransactionScope that is never completed has its Save undone.
            conn.Open();
        }

        /// <summary>
        /// pageIndex counts from zero: index 1 with size 2 skips 2 rows and returns the third.
        /// Search keys go into the SQL as column names, and their values as parameters.
        /// </summary>
        public List<tsbReceiptView> get_List(Dictionary<string, string> dicSearch, int pageIndex, int pageSize, out int count)
        {
            var where = "true";
            var param = new DynamicParameters(new { skip = pageIndex * pageSize, pageSize });
            foreach (var item in dicSearch)
            {
                // This is an on-or-before filter. An unparsable date becomes a null parameter, and
                // the comparison then matches no row.
                if (item.Key == "tsbDecideDate")
                    where += " and tsbDecideDate<=@tsbDecideDate";
                else if (new[] { "tsbApplyWordNum", "tsbTrustSubsidyName", "tsbPayeeName" }.Contains(item.Key))
                    where += " and " + item.Key + " like '%'||@" + item.Key + "||'%'";
                else
                    where += " and " + item.Key + "=@" + item.Key;
                param.Add(item.Key, item.Key == "tsbDecideDate" ? (object)DBConver.ToDate(item.Value) : item.Value);
            }
            // The count uses the same filter as the page, so it gives the total across all pages.
            count = conn.ExecuteScalar<int>("select count(*) from tsbPay where " + where, param);
            // Sorting on the full key keeps page boundaries stable between requests.
            return conn.Query<tsbReceiptView>("select * from tsbPay where " + where + " order by " + Keys + " limit @pageSize offset @skip", param).ToList();
        }

        /// <summary>
        /// QuerySingle throws when no row, or more than one row, matches.
        /// </summary>
        public tsbReceiptView get_Data(string tsbYear, string tsbApplyNo, int tsbApplySeq, string tsbDecideNo, int tsbDecideSeq, string tsbPrePayYear, string tsbPrePayNo, string tsbPayYear, string tsbPayNo, string tsbKind)
        {
            return conn.QuerySingle<tsbReceiptView>("select * from tsbPay where tsbKind=@tsbKind and " + KeyWhere,
                new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo, tsbKind });
        }

        public List<tsbReceipt> getList(string tsbYear, string tsbApplyNo, int tsbApplySeq, string tsbDecideNo, int tsbDecideSeq, string tsbPrePayYear, string tsbPrePayNo, string tsbPayYear, string tsbPayNo)
        {
            // tsbReceiveSeq 0 makes Load return every receipt of the payment.
            return Load(new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo, tsbReceiveSeq = 0 });
        }

        public tsbReceipt getData(string tsbYear, string tsbApplyNo, int tsbApplySeq, string tsbDecideNo, int tsbDecideSeq, string tsbPrePayYear, string tsbPrePayNo, string tsbPayYear, string tsbPayNo, int tsbReceiveSeq)
        {
            // Returns null when no receipt has that number.
            return Load(new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo, tsbReceiveSeq }).FirstOrDefault();
        }

        // A payment's receipts: all of them for tsbReceiveSeq 0.
        List<tsbReceipt> Load(object param)
        {
            // The condition holds when the parameter is 0 or equals the row's number. Loading a
            // receipt twice tracks two objects, and Save updates the row from both in load order.
            var list = conn.Query<tsbReceipt>("select * from tsbReceipt where " + KeyWhere + " and @tsbReceiveSeq in (0, tsbReceiveSeq) order by tsbReceiveSeq", param).ToList();
            loaded.AddRange(list);
            return list;
        }

        public void Add(tsbReceipt entity)
        {
            // Nothing is checked here. Adding the same receipt twice makes Save throw on the
            // second insert, as RuleTests shows.
            added.Add(entity);
        }

        public void Del(tsbReceipt entity)
        {
            // Null is ignored, so the result of getData can be passed even when no receipt was
            // found.
            if (entity != null)
                deleted.Add(entity);
        }

        public void Save()
        {
            // A row is matched by its payment key plus its receipt number.
            var where = " where tsbReceiveSeq=@tsbReceiveSeq and " + KeyWhere;
            // Opens its own transaction only when there is no ambient one; otherwise tx is null
            // and the ambient scope decides the commit. If a statement throws, the transaction is
            // disposed uncommitted and the lists keep their queued entries.
            using (var tx = Transaction.Current == null ? conn.BeginTransaction() : null)
            {
                // Dapper runs the statement once per element, and not at all for an empty list.
                // Deletes run first so the update below skips them.
                conn.Execute("delete from tsbReceipt" + where, deleted);
                // Every loaded receipt is rewritten, changed or not. Only the date, money and
                // modify fields are set. Changing a key property of a loaded object points its
                // update at another row.
                conn.Execute("update tsbReceipt set tsbReceiveDate=@tsbReceiveDate, tsbReceiveMoney=@tsbReceiveMoney, tsbModifyDTime=@tsbModifyDTime, tsbModifyUser=@tsbModifyUser" + where, loaded.Except(deleted));
                // Creation and modification fields are written as the entity holds them; the DAO
                // fills none.
                conn.Execute("insert into tsbReceipt values (@" + Keys.Replace(",", ",@") + ",@tsbReceiveSeq,@tsbReceiveDate,@tsbReceiveMoney,@tsbCreateDTime,@tsbCreateUser,@tsbModifyDTime,@tsbModifyUser)", added);
                tx?.Commit();
            }
            loaded.AddRange(added);
            loaded.RemoveAll(deleted.Contains);
            added.Clear();
            deleted.Clear();
        }

        public void Dispose()
        {
            conn.Dispose();
        }
    }
}
