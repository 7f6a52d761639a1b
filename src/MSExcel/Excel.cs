using ClosedXML.Excel;
using System;

namespace NorneMex.MSExcel
{
    /// <summary>
    /// Fills one sheet of an Excel template with the downloaded records.
    /// </summary>
    public class Excel : IDisposable
    {
        private string templatePath;
        private XLWorkbook workbook;
        private IXLWorksheet sheet;

        public Excel(string templatePath, int sheetNumber)
        {
            this.templatePath = templatePath;
            workbook = new XLWorkbook(templatePath);
            sheet = workbook.Worksheet(sheetNumber);
        }

        /// <summary>
        /// Row i of values goes under the template's header; null cells stay empty and cells whose
        /// flag is set are red. The template's images are copied into the saved file.
        /// </summary>
        public void SaveRecordListFast(string path, string[,] values, bool[,] red_color)
        {
            int firstRow = sheet.LastRowUsed().RowNumber() + 1;
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    if (values[i, j] == null)
                    {
                        continue;
                    }
                    IXLCell cell = sheet.Cell(firstRow + i, j + 1);
                    cell.SetValue(values[i, j]);
                    if (red_color[i, j])
                    {
                        cell.Style.Font.FontColor = XLColor.Red;
                    }
                }
            }
            workbook.SaveAs(path);
            ExcelImageRestorer.RestoreOriginalImages(templatePath, path);
        }

        public void Dispose()
        {
            workbook.Dispose();
        }
    }
}
