/*
 * One row of the tsbReceipt table as Dapper reads and writes it by column name. The nine
 * properties from tsbYear to tsbPayNo identify the payment, and tsbReceiveSeq tells its receipts
 * apart.
 */
using System;

namespace DBModel
{
    // A refund receipt of a payment.
    [Serializable]
    public class tsbReceipt
    {
        public string tsbYear { get; set; }
        public string tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public string tsbDecideNo { get; set; }
        public short tsbDecideSeq { get; set; }
        public string tsbPrePayYear { get; set; }
        public string tsbPrePayNo { get; set; }
        public string tsbPayYear { get; set; }
        public string tsbPayNo { get; set; }
        /// <summary>
        /// As a lookup value in tsbReceiptDAO, 0 means every receipt of the payment, not one
        /// receipt.
        /// </summary>
        public short tsbReceiveSeq { get; set; }
        public DateTime? tsbReceiveDate { get; set; }
        public decimal? tsbReceiveMoney { get; set; }
        public DateTime? tsbCreateDTime { get; set; }
        public string tsbCreateUser { get; set; }
        public DateTime? tsbModifyDTime { get; set; }
        public string tsbModifyUser { get; set; }
    }
}
