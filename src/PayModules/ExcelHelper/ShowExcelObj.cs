using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace ExcelHelper
{
    /// <summary>
    /// Sends a DataTable to the browser as a spreadsheet download (NPOI).
    /// </summary>
    public static class ShowExcelObj
    {
        /// <summary>
        /// Writes pData on one sheet and sends it as the attachment pFileName.
        /// pSheetName: the sheet's name (null: "Sheet1"). pShowHeader: a first line of column
        /// titles, pHeaders where given, else the column names. pEndResponse: ends the response
        /// after the file. pTitle: a text in the sheet's first cell (null: none). pStartRow,
        /// pStartColumn: where the table starts, counted from 0. pFormat: "1" an .xls workbook,
        /// else .xlsx. pDateFormat: how dates are written (null: "yyyy/MM/dd"). pNumberFormat: a
        /// cell format for numbers (null: general). pEncoding: the encoding of the file name in
        /// the header (null: UTF-8).
        /// </summary>
        public static void ShowExcel(DataTable pData, string pFileName, string pSheetName, bool pShowHeader, string[] pHeaders, bool pEndResponse, string pTitle,
            int pStartRow, int pStartColumn, string pFormat, string pDateFormat, string pNumberFormat, string pEncoding)
        {
            IWorkbook book = pFormat == "1" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet(string.IsNullOrEmpty(pSheetName) ? "Sheet1" : pSheetName);
            ICellStyle numberStyle = null;
            if (!string.IsNullOrEmpty(pNumberFormat))
            {
                numberStyle = book.CreateCellStyle();
                numberStyle.DataFormat = book.CreateDataFormat().GetFormat(pNumberFormat);
            }
            if (pTitle != null) Row(sheet, 0).CreateCell(0).SetCellValue(pTitle);

            int rowIndex = pStartRow;
            if (pShowHeader)
            {
                IRow header = Row(sheet, rowIndex++);
                for (int c = 0; c < pData.Columns.Count; c++)
                    header.CreateCell(pStartColumn + c).SetCellValue(pHeaders != null && c < pHeaders.Length ? pHeaders[c] : pData.Columns[c].ColumnName);
            }
            foreach (DataRow dataRow in pData.Rows)
            {
                IRow row = Row(sheet, rowIndex++);
                for (int c = 0; c < pData.Columns.Count; c++)
                {
                    object value = dataRow[c];
                    ICell cell = row.CreateCell(pStartColumn + c);
                    if (value is DBNull) continue;
                    if (value is DateTime) cell.SetCellValue(((DateTime)value).ToString(pDateFormat ?? "yyyy/MM/dd"));
                    else if (value is decimal || value is double || value is float || value is int || value is long || value is short)
                    {
                        cell.SetCellValue(Convert.ToDouble(value));
                        if (numberStyle != null) cell.CellStyle = numberStyle;
                    }
                    else cell.SetCellValue(Convert.ToString(value));
                }
            }

            byte[] file;
            using (MemoryStream stream = new MemoryStream())
            {
                book.Write(stream);
                file = stream.ToArray();
            }
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = pFormat == "1" ? "application/vnd.ms-excel" : "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(pFileName, Encoding.GetEncoding(pEncoding ?? "utf-8")));
            response.BinaryWrite(file);
            if (pEndResponse) response.End();
        }

        static IRow Row(ISheet pSheet, int pIndex)
        {
            return pSheet.GetRow(pIndex) ?? pSheet.CreateRow(pIndex);
        }
    }
}
