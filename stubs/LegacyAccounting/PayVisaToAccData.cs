// Stands in for the legacy accounting system's import of payment vouchers: that system is not
// part of this program, and the calls to it are switched off in Web.config
// (SentVisaDataToAccSys = 0).
using System.Data.SqlClient;

namespace DB.ActToOldAcc.BIZ
{
    public static class PayVisaToAccData
    {
        /// <summary>
        /// Removes a payment line's exported voucher data from the legacy accounting system. The
        /// stand-in holds no exported data, so there is nothing to remove.
        /// </summary>
        public static void DeleteAccVisaData(int pYear, int pApplyNo, int pAcmNo1, int pDecideSeq, int pPayYear, int pPayNoMapping, int pPayNoMapping2, int pSubNo,
            ref SqlCommand pCommand, ref SqlConnection pConnection, ref SqlTransaction pTransaction)
        {
        }

        /// <summary>
        /// Exports a payment line's voucher data to the legacy accounting system. The stand-in
        /// keeps none, so nothing is exported and pPayNo is left as it is.
        /// </summary>
        public static void ChkAccExchNo(int pYear, int pApplyNo, int pApplySeq, int pAcmNo1, int pVisaNo, int pDecideSeq, int pVisaNo2, int pPayYear, int pPayNoMapping,
            int pVisaSubNo, int pPayNoMapping2, int pSubNo, string pPassFlag, string pKind, ref SqlCommand pCommand, ref SqlConnection pConnection, ref SqlTransaction pTransaction, ref int pPayNo)
        {
        }
    }
}
