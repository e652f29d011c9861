/*
 * Declares the tsbPay service contract with two operations. One deletes by a five-integer key and
 * returns an int count. The other takes search values as string key/value pairs, an order string,
 * a page index and a page size, and returns tsbPayDTO items with a total count through an out
 * parameter.
 */
using System.Collections.Generic;
using Pay.Interface;
using Pay.Domain;
using Pay.Domain.DTOs;

namespace Pay.Interface.Service
{
    public interface ItsbPayService
    {
        /// <summary>
        /// 依鍵值刪除資料
        /// </summary>
        /// <param name="ptsbPayYear">年度 (西元年)</param>
        /// <param name="ptsbPayNo">款項編號</param>
        /// <returns></returns>
        int DeleteDataByKeys(int ptsbPayYear, int ptsbApplyNo, int ptsbYear, int ptsbDecideNo, int ptsbPayNo);

        /// <summary>
        /// SelectDataWithSearchByPage
        /// </summary>
        IEnumerable<tsbPayDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, string pORDER, int pPageIndex, int pPageSize, out int pTotalCount);

    }
}
