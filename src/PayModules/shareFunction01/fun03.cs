using PayModules;

namespace shareFunction01
{
    /// <summary>
    /// Checks on returns (繳回, tsbReceipt).
    /// </summary>
    public static class fun03
    {
        /// <summary>
        /// True when money has been returned against this payment's line: a tsbReceipt row with
        /// the line's decision item and the payment's year and number.
        /// </summary>
        public static bool ChekhaveReceipt_ForPrePay(int ptsbYear, int ptsbApplyNo, int ptsbApplySeq, int ptsbDecideNo, int ptsbDecideSeq, int ptsbPayYear, int ptsbPayNo)
        {
            object count = ModuleSql.Scalar(@"SELECT COUNT(*) FROM tsbReceipt
WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideNo = @tsbDecideNo
AND tsbDecideSeq = @tsbDecideSeq AND tsbPayYear = @tsbPayYear AND tsbPayNo = @tsbPayNo",
                new { tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo, tsbApplySeq = ptsbApplySeq, tsbDecideNo = ptsbDecideNo, tsbDecideSeq = ptsbDecideSeq, tsbPayYear = ptsbPayYear, tsbPayNo = ptsbPayNo });
            return DBConver.ToInt(count) > 0;
        }
    }
}
