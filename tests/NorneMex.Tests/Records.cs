/*
 * Test helpers that turn field values into raw record bytes through a record layout read from the
 * embedded JSON for a model, then decode those bytes again. Build sets each section's bits from
 * the value given under its label, lowest bit first. Read runs the decoding steps in a fixed order
 * on the layout passed in. The layout keeps the decoded values until the next Read, which is where
 * Find looks them up.
 */
using Newtonsoft.Json;
using NorneMex.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NorneMex.Tests
{
    /// <summary>
    /// Raw records built from field values through a record layout, and the decoding that
    /// RecordsWindow.getAllRecords runs on each of them.
    /// </summary>
    static class Records
    {
        /// <summary>
        /// Day in the low five bits, month in the next four, year above them: 24 &lt;&lt; 9 =
        /// 12288, plus 6 &lt;&lt; 5 = 192, plus 15 gives 12495, which the tests expect to read as
        /// 15.6.2024.
        /// </summary>
        public const int Date = (24 << 9) | (6 << 5) | 15;

        /// <summary>
        /// Labels that are left out stay zero. RISO Value is 200 | 1024 = 1224, and the download
        /// test expects it shown as &gt;200. EARTH Value 12 is shown as 0.12.
        /// </summary>
        public static readonly Dictionary<string, int> Passed = new Dictionary<string, int>
        {
            ["Record number"] = 1, ["Date"] = Date, ["Device class"] = 0, ["Overall result"] = 1,
            ["EARTH Test Valid"] = 1, ["EARTH Value"] = 12, ["EARTH Test result"] = 1,
            ["RISO Test Valid"] = 1, ["RISO Value"] = 200 | 2 << 9, ["RISO Test result"] = 1,
            ["LEAK Test Valid"] = 1, ["LEAK Value"] = 25, ["LEAK Test result"] = 1,
        };

        /// <summary>
        /// Overall result and EARTH Test result are left out, so both stay zero; the tests expect
        /// FAIL, No and red for them.
        /// </summary>
        public static readonly Dictionary<string, int> Failed = new Dictionary<string, int>
        {
            ["Record number"] = 2, ["Date"] = Date, ["Device class"] = 1,
            ["EARTH Test Valid"] = 1, ["EARTH Value"] = 150, ["RISO Test Valid"] = 1, ["RISO Voltage"] = 1, ["RISO Value"] = 300, ["RISO Test result"] = 1,
        };

        /// <summary>
        /// Device class 6 is expected to show as USB in the CSV.
        /// </summary>
        public static readonly Dictionary<string, int> Usb = new Dictionary<string, int>
        {
            ["Record number"] = 3, ["Date"] = Date, ["Device class"] = 6, ["Overall result"] = 1,
            ["USB Test Valid"] = 1, ["USB Test result"] = 1, ["CABLE Test Valid"] = 1, ["CABLE Value"] = 1, ["CABLE Test result"] = 1,
        };

        public static JsonRecord Layout(string model = "H_0")
        {
            // A model with no such resource gives a null stream, and the StreamReader below then
            // throws ArgumentNullException.
            using (Stream stream = typeof(JsonRecord).Assembly.GetManifestResourceStream("NorneMex.Json.Data_Logger_" + model + ".json"))
            {
                JsonRecord layout = JsonConvert.DeserializeObject<JsonRecord>(new StreamReader(stream).ReadToEnd());
                layout.Set_positions();
                return layout;
            }
        }

        public static byte[] Build(JsonRecord layout, Dictionary<string, int> fields)
        {
            // One bit per record bit. Labels in fields that match no section are ignored.
            BitArray bits = new BitArray(layout.pat_record.record.length * 8);
            foreach (Section s in layout.pat_record.record.structures.SelectMany(st => st.section))
            {
                if (fields.TryGetValue(s.label, out int value))
                {
                    for (int k = 0; k < s.bit_length; k++)
                    {
                        // Bit k of the value goes to bit k of the section: EARTH Value 12 (binary
                        // 1100) sets the section's bits 2 and 3.
                        bits[s.position_in_structure + k] = (value >> k & 1) == 1;
                    }
                }
            }
            byte[] bytes = new byte[layout.pat_record.record.length];
            // BitArray.CopyTo puts bit p into byte p / 8 at bit p % 8, the lowest bit first.
            bits.CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary>
        /// Decodes one record and returns its CSV line and, after Check_PassFail, its Excel row.
        /// </summary>
        public static (string csv, RecordForExcel excel) Read(JsonRecord layout, byte[] raw)
        {
            layout.Set_Values(raw);
            layout.Check_ValidateOn();
            layout.Check_USB_Test();
            layout.Set_Color();
            // The CSV line is taken before Check_PassFail. The tests expect PASS and FAIL in the
            // CSV but Yes and No in the Excel row.
            string csv = layout.getCsvString();
            layout.Check_PassFail();
            return (csv, layout.getExcelString());
        }

        public static Section Find(JsonRecord layout, string label)
        {
            // First throws InvalidOperationException when no section has the label.
            return layout.pat_record.record.structures.SelectMany(st => st.section).First(s => s.label == label);
        }
    }
}
