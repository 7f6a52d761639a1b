using NorneMex.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NorneMex.Csv
{
    /// <summary>
    /// Writes the downloaded records as a CSV file in root/path.
    /// </summary>
    public class CsvLog
    {
        public static string root = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public static string path = "NorneMex";

        private string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

        public static string Set_FileName(string extension)
        {
            return DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + extension;
        }

        /// <summary>
        /// Each header cell is followed by the separator, as JsonRecord.getCsvString ends each
        /// cell.
        /// </summary>
        public void Save(List<CsvOrder> csv_order, List<string> records)
        {
            string folder = Path.Combine(root, path);
            Directory.CreateDirectory(folder);
            string header = string.Concat(csv_order.Select(co => co.label + separator));
            File.WriteAllLines(Path.Combine(folder, Set_FileName(".csv")), new[] { header }.Concat(records));
        }
    }
}
