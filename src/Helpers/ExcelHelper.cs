using MiniExcelLibs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FinanceManager.Helpers
{
    public class ExcelHelper
    {
        /// <summary>
        /// The workbook's place in the app's own data folder; each export replaces the last.
        /// </summary>
        public string GetFilePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                "MonthlyData.xlsx");
        }

        /// <summary>
        /// Writes one sheet, a header row of the property names and a row per item.
        /// </summary>
        public Task ExportDataToExcelAsync<T>(string path, List<T> rows)
        {
            return MiniExcel.SaveAsAsync(path, rows, overwriteFile: true);
        }
    }
}
