/*
 * Holds the decision item record and the calls that read decision items and set their approved
 * money. Reads go through Pay.DAT.Pay01, while writes update tsbDecideDtl and tsbDecide directly.
 * The decision's total in tsbDecide changes only in Update_tsbMoneyByDtl. It therefore matches
 * changes made by Update_tsbMoney only once it is called after them.
 */
using System;
using System.Data;
using PayModules;
using tsbDecideDtlT.Interface.Service;

namespace tsbDecideDtlT.Domain.DTOs
{
    /// <summary>
    /// A decision item (核定明細, tsbDecideDtl) as gettsbDtlData returns it; each property is
    /// the column of the same name.
    /// </summary>
    [Serializable]
    public class tsbDecideDtlDTO
    {
        public int tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideNo { get; set; }
        public int tsbDecideSeq { get; set; }
        public string tsbBgtKind { get; set; }
        public int? tsbBgtYear { get; set; }
        public int? tsbBgtMonth { get; set; }
        public string tsbPayeeNo { get; set; }
        public string tsbPayeeName { get; set; }
        public int? tsbOutlayYear { get; set; }
        /// <summary>
        /// The payment page offers the tsbOutlayYear codes that start with this one, and
        /// fun07.Update_OutlayCode writes the chosen code back here.
        /// </summary>
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        /// <summary>
        /// The approved money; fun05 flags the item when its payment lines, across all payments,
        /// add up to more than this.
        /// </summary>
        public decimal? tsbMoney { get; set; }
        public decimal? tsbMoney1 { get; set; }
        public decimal? tsbMoneyTotal { get; set; }
        public string tsbMemo { get; set; }
        public DateTime? tsbContractDTime { get; set; }
        public string tsbPlanCode { get; set; }
        public string tsbBgtDepCode { get; set; }
        /// <summary>
        /// The item whose voucher this one is merged into; fun08 treats null or 0 as the item's own
        /// decide sequence.
        /// </summary>
        public int? acmNo1 { get; set; }
    }
}

namespace tsbDecideDtlT.Interface.Service
{
    /// <summary>The decision items' service; the pages take it but call none of its members.</summary>
    public interface ItsbDecideDtlService
    {
    }
}

namespace tsbDecideDtlT.Service
{
    public class tsbDecideDtlService : ItsbDecideDtlService
    {
    }
}

namespace tsbDecideDtlT.Biz
{
    public class tsbDecideDtlTBase01
    {
        /// <summary>The decision's items with this decide sequence (Pay.DAT.Pay01.gettsbDtlData).</summary>
        public DataTable gettsbDtlData(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbDecideSeq)
        {
            return new Pay.DAT.Pay01().gettsbDtlData(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbDecideSeq);
        }

        /// <summary>Sets the decision item's approved money.</summary>
        public void Update_tsbMoney(decimal ptsbMoney, int ptsbYear, int ptsbApplyNo, int ptsbApplySeq, int ptsbDecideNo, int ptsbDecideSeq)
        {
            ModuleSql.Query(@"UPDATE tsbDecideDtl SET tsbMoney = @tsbMoney
WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideNo = @tsbDecideNo AND tsbDecideSeq = @tsbDecideSeq",
                new { tsbMoney = ptsbMoney, tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo, tsbApplySeq = ptsbApplySeq, tsbDecideNo = ptsbDecideNo, tsbDecideSeq = ptsbDecideSeq });
        }

        /// <summary>Sets the decision's approved money (tsbDecide) to the total of its items.</summary>
        public void Update_tsbMoneyByDtl(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo)
        {
            // ISNULL gives 0 rather than NULL when the decision has no items; items of 300 and 200
            // set the total to 500.
            ModuleSql.Query(@"UPDATE tsbDecide SET tsbMoney = (SELECT ISNULL(SUM(D.tsbMoney), 0) FROM tsbDecideDtl D
    WHERE D.tsbYear = @tsbYear AND D.tsbApplyNo = @tsbApplyNo AND D.tsbDecideNo = @tsbDecideNo)
WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbDecideNo = @tsbDecideNo",
                new { tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo, tsbDecideNo = ptsbDecideNo });
        }
    }
}
