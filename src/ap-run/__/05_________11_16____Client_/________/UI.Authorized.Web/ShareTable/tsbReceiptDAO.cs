using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Dapper;
using DBModel;
using MyLibrary;
using Npgsql;

namespace ShareTable.DAO
{
    /// <summary>A unit of work over tsbPay and tsbReceipt: Add and Del wait for Save, and Save also writes
    /// what was changed on the receipts that getData and getList returned.</summary>
    public class tsbReceiptDAO : IDisposable
    {
        /// <summary>A payment (table tsbPay).</summary>
        [Serializable]
        public class tsbReceiptView : tsbReceipt
        {
            public string tsbKind { get; set; }
            public DateTime tsbDecideDate { get; set; }
            public string tsbApplyWordNum { get; set; }
            public string tsbWorkUnitNo { get; set; }
            public string tsbWorkUserNo { get; set; }
            public string tsbPlanCode { get; set; }
            public string tsbTrustSubsidyName { get; set; }
            public string tsbPayeeName { get; set; }
            public decimal tsbMoney { get; set; }
        }

        const string Keys = "tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo";
        static readonly string KeyWhere = string.Join(" and ", Keys.Split(',').Select(k => k.Trim() + " = @" + k.Trim()));
        static readonly string[] Containing = { "tsbApplyWordNum", "tsbTrustSubsidyName", "tsbPayeeName" };

        readonly NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["DB"].ConnectionString);
        readonly List<tsbReceipt> loaded = new List<tsbReceipt>(), added = new List<tsbReceipt>(), deleted = new List<tsbReceipt>();

        public tsbReceiptDAO()
        {
            conn.Open();
        }

        /// <summary>One page of the payments that match dicSearch; count is all that match.</summary>
        public List<tsbReceiptView> get_List(Dictionary<string, string> dicSearch, int pageIndex, int pageSize, out int count)
        {
            var where = "true";
            var param = new DynamicParameters(new { skip = pageIndex * pageSize, pageSize });
            foreach (var item in dicSearch)
            {
                if (item.Key == "tsbDecideDate")
                    where += " and tsbDecideDate <= @tsbDecideDate";
                else if (Containing.Contains(item.Key))
                    where += " and " + item.Key + " like '%' || @" + item.Key + " || '%'";
                else
                    where += " and " + item.Key + " = @" + item.Key;
                param.Add(item.Key, item.Key == "tsbDecideDate" ? (object)DBConver.ToDate(item.Value) : item.Value);
            }
            count = conn.ExecuteScalar<int>("select count(*) from tsbPay where " + where, param);
            return conn.Query<tsbReceiptView>("select * from tsbPay where " + where + " order by " + Keys + " limit @pageSize offset @skip", param).ToList();
        }

        public tsbReceiptView get_Data(string tsbYear, string tsbApplyNo, int tsbApplySeq, string tsbDecideNo, int tsbDecideSeq, string tsbPrePayYear, string tsbPrePayNo, string tsbPayYear, string tsbPayNo, string tsbKind)
        {
            return conn.QuerySingle<tsbReceiptView>("select * from tsbPay where " + KeyWhere + " and tsbKind = @tsbKind",
                new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo, tsbKind });
        }

        /// <summary>The receipts of a payment, in seq order.</summary>
        public List<tsbReceipt> getList(string tsbYear, string tsbApplyNo, int tsbApplySeq, string tsbDecideNo, int tsbDecideSeq, string tsbPrePayYear, string tsbPrePayNo, string tsbPayYear, string tsbPayNo)
        {
            return Load("", new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo });
        }

        /// <summary>One receipt, or null.</summary>
        public tsbReceipt getData(string tsbYear, string tsbApplyNo, int tsbApplySeq, string tsbDecideNo, int tsbDecideSeq, string tsbPrePayYear, string tsbPrePayNo, string tsbPayYear, string tsbPayNo, int tsbReceiveSeq)
        {
            return Load(" and tsbReceiveSeq = @tsbReceiveSeq", new { tsbYear, tsbApplyNo, tsbApplySeq, tsbDecideNo, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbPayYear, tsbPayNo, tsbReceiveSeq }).FirstOrDefault();
        }

        List<tsbReceipt> Load(string and, object param)
        {
            var list = conn.Query<tsbReceipt>("select * from tsbReceipt where " + KeyWhere + and + " order by tsbReceiveSeq", param).ToList();
            loaded.AddRange(list);
            return list;
        }

        public void Add(tsbReceipt entity)
        {
            added.Add(entity);
        }

        public void Del(tsbReceipt entity)
        {
            if (entity != null)
                deleted.Add(entity);
        }

        /// <summary>Writes the removed, the changed and the added receipts.</summary>
        public void Save()
        {
            var seqWhere = " where " + KeyWhere + " and tsbReceiveSeq = @tsbReceiveSeq";
            conn.Execute("delete from tsbReceipt" + seqWhere, deleted);
            conn.Execute("update tsbReceipt set tsbReceiveDate = @tsbReceiveDate, tsbReceiveMoney = @tsbReceiveMoney, tsbModifyDTime = @tsbModifyDTime, tsbModifyUser = @tsbModifyUser" + seqWhere, loaded.Except(deleted));
            conn.Execute("insert into tsbReceipt select @" + Keys.Replace(", ", ", @") + ", @tsbReceiveSeq, @tsbReceiveDate, @tsbReceiveMoney, @tsbCreateDTime, @tsbCreateUser, @tsbModifyDTime, @tsbModifyUser", added);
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
