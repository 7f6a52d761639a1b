/*
 * Tests of record decoding, frame building and field conversion. RecordRuleTests builds records
 * from the field sets in Records and decodes them through a layout that xUnit makes anew for each
 * test, since it creates the class once per test. It checks blanked structures, red flags, Yes and
 * No results, and the Excel row and file. FrameTests checks the id, address, type and checksum of
 * frames and the length check of writes. ConversionTests sends values through each IfType and
 * back. The culture is set to invariant wherever number or date text is compared.
 */
using ClosedXML.Excel;
using NorneMex.CST;
using NorneMex.DataConversions;
using NorneMex.Formating;
using NorneMex.Json;
using NorneMex.MSExcel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace NorneMex.Tests
{
    public class RecordRuleTests
    {
        private readonly JsonRecord layout;

        public RecordRuleTests()
        {
            // Invariant culture gives a point as the decimal separator, as in the expected 0.12.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            layout = Records.Layout();
        }

        private void read(Dictionary<string, int> fields)
        {
            Records.Read(layout, Records.Build(layout, fields));
        }

        private string value(string label)
        {
            return Records.Find(layout, label).value;
        }

        [Fact]
        public void Check_Json_needs_length_to_match_the_bits()
        {
            // One byte more makes the record length disagree with the sections' bit lengths.
            layout.pat_record.record.length += 1;

            Assert.False(layout.Check_Json());
        }

        [Fact]
        public void Structure_whose_test_is_not_valid_is_blanked()
        {
            read(Records.Passed);

            Assert.Equal("True", value("EARTH Test Valid"));
            Assert.Equal("0.12", value("EARTH Value"));
            // RCD is not set in Passed, so its Valid bit is zero and its other sections are
            // expected to be empty.
            Assert.Equal("False", value("RCD Test Valid"));
            Assert.Equal("", value("RCD Setting"));
            Assert.Equal("", value("RCD Unit"));
        }

        [Fact]
        public void Usb_and_cable_records_drop_the_other_test()
        {
            read(Records.Usb);
            Assert.Equal(new[] { "Yes", "", "" }, new[] { value("USB Test result"), value("CABLE Test result"), value("CABLE Value") });

            // Device class 4 with the USB test not valid makes the CABLE sections the ones shown.
            // CABLE Value 1 is expected to read OPEN.
            Dictionary<string, int> cable = new Dictionary<string, int>(Records.Usb) { ["Device class"] = 4, ["USB Test Valid"] = 0 };
            read(cable);
            Assert.Equal(new[] { "", "Yes", "OPEN" }, new[] { value("USB Test result"), value("CABLE Test result"), value("CABLE Value") });
        }

        [Fact]
        public void Only_the_failed_structure_is_red_and_results_become_yes_or_no()
        {
            read(Records.Failed);

            // Only the structure whose result is zero, EARTH, is red, together with Overall
            // result. RISO passed and is not red. LEAK is not valid, so its result is empty.
            Assert.Equal(new[] { "Overall result", "EARTH Value", "EARTH Test result" },
                layout.pat_record.record.structures.SelectMany(s => s.section).Where(s => s.red_color).Select(s => s.label));
            Assert.Equal(new[] { "No", "No", "Yes", "" }, new[] { value("Overall result"), value("EARTH Test result"), value("RISO Test result"), value("LEAK Test result") });
        }

        [Fact]
        public void Excel_row_keeps_its_columns_when_a_label_is_missing()
        {
            // The inserted column shifts Date from column 1 to column 2, and the unknown label
            // yields a null cell instead of removing the column.
            layout.pat_record.excel_order.Insert(1, new ExcelOrder { label = "No such label" });
            read(Records.Passed);

            RecordForExcel row = layout.getExcelString();

            Assert.Equal(layout.pat_record.excel_order.Count, row.section.Length);
            Assert.Null(row.section[1].value);
            Assert.Equal("15.6.2024", row.section[2].value);
        }

        [Fact]
        public void Excel_file_from_template_has_values_under_header_and_red_failures()
        {
            List<RecordForExcel> rows = new[] { Records.Passed, Records.Failed, Records.Usb }
                .Select(r => Records.Read(layout, Records.Build(layout, r)).excel).ToList();
            int columns = layout.pat_record.excel_order.Count;
            string[,] values = new string[rows.Count, columns];
            bool[,] red = new bool[rows.Count, columns];
            for (int i = 0; i < rows.Count; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    values[i, j] = rows[i].section[j].value;
                    red[i, j] = rows[i].section[j].red_color;
                }
            }
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");

            // The template is copied next to the test binaries. The rows go under its header in
            // sheet 1.
            Excel excel = new Excel(Path.Combine(AppContext.BaseDirectory, "Templates/Template_Eng.xlsx"), 1);
            excel.SaveRecordListFast(path, values, red);
            excel.Dispose();

            using (XLWorkbook book = new XLWorkbook(path))
            {
                IXLWorksheet sheet = book.Worksheet(1);
                // Row 1 of the template holds the labels in excel_order, so SaveRecordListFast
                // starts the data at row 2.
                Assert.Equal(layout.pat_record.excel_order.Select(o => o.label), sheet.Row(1).Cells(1, columns).Select(c => c.GetString()));
                for (int i = 0; i < rows.Count; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        IXLCell cell = sheet.Cell(i + 2, j + 1);
                        Assert.Equal(values[i, j], cell.GetString());
                        // Each cell's font must be red exactly where its flag is set.
                        Assert.Equal(red[i, j], cell.Style.Font.FontColor == XLColor.Red);
                    }
                }
            }
            File.Delete(path);
        }
    }

    /// <summary>
    /// Shares a collection with SerialTests so the two never run in parallel.
    /// Model_sets_id_and_checksum_offset changes the static Constants.model, which the frames sent
    /// in SerialTests also depend on.
    /// </summary>
    [Collection("Instrument")]
    public class FrameTests
    {
        private static byte[] readFrame()
        {
            ReadMsg msg = new ReadMsg();
            // BitConverter gives the address bytes lowest first, 00 01 00 00, so the frame carries
            // 00010000. RAW with length 14 gives the type 000E.
            msg.createRead(BitConverter.GetBytes(0x0100), Packet.DataType.RAW, 14);
            return msg.GetBytes();
        }

        [Fact]
        public void Read_frame_parses_back_and_its_checksum_catches_a_change()
        {
            byte[] frame = readFrame();
            Packet packet = new Packet(frame);

            Assert.Equal("00010000", Encoding.ASCII.GetString(packet.getAddress()));
            Assert.Equal("000E", Encoding.ASCII.GetString(packet.getDataType()));
            Assert.True(packet.checkChecksum());
            // Byte 12 lies in the address text. Flipping its low bit changes the byte sum, so the
            // stored checksum no longer matches.
            frame[12] ^= 1;
            Assert.False(new Packet(frame).checkChecksum());
        }

        [Fact]
        public void Model_sets_id_and_checksum_offset()
        {
            byte[] h0 = readFrame();
            Constants.model = App.PAT_Model.C_F;
            byte[] cf = readFrame();
            // Set back to H_0 before any assertion can fail, so later tests still build H_0
            // frames.
            Constants.model = App.PAT_Model.H_0;

            // Characters 1 to 8 hold the id, which depends on the model.
            Assert.Equal("00000000", Encoding.ASCII.GetString(h0, 1, 8));
            Assert.Equal("FFFFFFFF", Encoding.ASCII.GetString(cf, 1, 8));
            // The checksum covers the first 22 characters: S, an 8-character id, R, an 8-character
            // address and a 4-character type. H_0 adds 1 to it. C_F adds nothing, compared in 16
            // bits.
            Assert.Equal(1, checksum(h0) - h0.Take(22).Sum(b => b));
            Assert.Equal(0, checksum(cf) - cf.Take(22).Sum(b => b) & 0xFFFF);
        }

        private static int checksum(byte[] frame)
        {
            // Four hex characters give two bytes, the low byte first.
            byte[] sum = Packet.AsciiByteToHexNibble(frame.Skip(22).Take(4).ToArray());
            return sum[0] | sum[1] << 8;
        }

        [Fact]
        public void Write_frame_is_ok_only_when_data_fits_the_type()
        {
            WriteMsg msg = new WriteMsg();

            // Firmware takes text of four characters such as 1.23. One more character is expected
            // to make IsOk false.
            msg.createWrite(BitConverter.GetBytes(0x0020), Packet.DataType.Firmware, "1.23");
            Assert.True(msg.IsOk());
            msg.createWrite(BitConverter.GetBytes(0x0020), Packet.DataType.Firmware, "1.234");
            Assert.False(msg.IsOk());
        }
    }

    public class ConversionTests
    {
        [Theory]
        [InlineData(Packet.DataType.Date, "15.6.2024")]
        [InlineData(Packet.DataType.Float, "-0.5")]
        [InlineData(Packet.DataType.Serial, "-123456")]
        [InlineData(Packet.DataType.TotalRecNum, "1500")]
        public void Value_written_reads_back(Packet.DataType type, string text)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // len is ignored for every type but RAW.
            IfType conversion = FactoryType.CreateType(type, 0);

            // Text written to a field must read back unchanged.
            Assert.Equal(text, conversion.ToStringRealData(conversion.setFieldData(text)));
        }

        [Fact]
        public void Date_and_number_bounds_are_inclusive()
        {
            // Both ends of a range are accepted. One day or one unit outside is refused.
            Assert.True(new DataDate().checkMinMax("1.1.2024", "1.1.2024", "1.1.2025"));
            Assert.False(new DataDate().checkMinMax("31.12.2023", "1.1.2024", "1.1.2025"));
            Assert.True(new DataSerial().checkMinMax("10", "1", "10"));
            Assert.False(new DataSerial().checkMinMax("11", "1", "10"));
            Assert.True(new DataTotalRecNum().checkMinMax("1", "1", "10"));
            Assert.True(new DataFloat().checkMinMax("1", "1", "10"));
        }

        [Fact]
        public void Empty_text_matches_no_pattern()
        {
            Assert.False(new DataDate().checkStringPattern(""));
            Assert.False(new DataFloat().checkStringPattern(""));
            Assert.False(new DataSerial().checkStringPattern(""));
            Assert.False(new DataTotalRecNum().checkStringPattern(""));
            Assert.False(new DataFirmware().checkStringPattern(""));
        }
    }
}
