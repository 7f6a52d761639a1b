using NorneMex.Communication;
using NorneMex.Csv;
using NorneMex.Formating;
using NorneMex.Json;
using PatDevice;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace NorneMex.Tests
{
    /// <summary>
    /// Open, Download and Close against the instrument stand-in, in the order RecordsWindow runs
    /// them.
    /// </summary>
    [Collection("Instrument")]
    public class SerialTests
    {
        private readonly JsonRecord layout;
        /// <summary>
        /// The same singleton for every test. The Instrument collection keeps these tests from
        /// overlapping.
        /// </summary>
        private readonly PatCommunication pat = PatCommunication.Instance;
        private readonly int first;
        private readonly int countAddress;

        public SerialTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            layout = Records.Layout();
            // The layout gives both addresses as hex text.
            first = Convert.ToInt32(layout.pat_record.record.first_address, 16);
            countAddress = Convert.ToInt32(layout.pat_record.record.total_rec_num_address, 16);
        }

        private byte[] image(params Dictionary<string, int>[] records)
        {
            // Room up to the first record and then the records back to back: with two records of
            // length L the image is first + 2 × L bytes long.
            byte[] memory = new byte[first + records.Length * layout.pat_record.record.length];
            // The count is stored as a ushort, its low byte first on a little-endian machine.
            BitConverter.GetBytes((ushort)records.Length).CopyTo(memory, countAddress);
            for (int i = 0; i < records.Length; i++)
            {
                Records.Build(layout, records[i]).CopyTo(memory, first + i * layout.pat_record.record.length);
            }
            return memory;
        }

        private byte[] read(int address, Packet.DataType type, int len)
        {
            pat.snd = new ReadMsg();
            // Keeps the packet type that createRead returns, so DataReceived checks the reply
            // against it.
            pat.next_message = pat.snd.createRead(BitConverter.GetBytes(address), type, len);
            return pat.sndWithRcv(pat.snd.GetBytes());
        }

        [Fact]
        public void Open_reads_the_record_count_and_Close_closes()
        {
            using (Instrument device = new Instrument(image(Records.Passed, Records.Failed), 1))
            {
                Assert.True(pat.openPort(device.portName));

                Assert.True(pat.DataReceived(read(countAddress, Packet.DataType.TotalRecNum, 1)));
                // The image was built with two records.
                Assert.Equal("2", pat.rcv.GetRealDataToString());

                Assert.True(pat.closePort());
                Assert.False(pat.IsPortOpen());
            }
        }

        [Fact]
        public void Download_decodes_records_and_saves_csv()
        {
            List<string> csv = new List<string>();
            List<RecordForExcel> excel = new List<RecordForExcel>();
            using (Instrument device = new Instrument(image(Records.Passed, Records.Failed, Records.Usb), 1))
            {
                Assert.True(pat.openPort(device.portName));
                for (int i = 0; i < 3; i++)
                {
                    // Record i starts at first + i × length and is read as RAW of the full record
                    // length.
                    Assert.True(pat.DataReceived(read(first + i * layout.pat_record.record.length, Packet.DataType.RAW, layout.pat_record.record.length)));
                    // GetRealData on RAW turns the hex text of the reply into record bytes.
                    var record = Records.Read(layout, (byte[])pat.rcv.GetRealData());
                    csv.Add(record.csv);
                    excel.Add(record.excel);
                }
                pat.closePort();
            }
            // A fresh folder, so Single finds only the file saved here.
            CsvLog.root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            new CsvLog().Save(layout.pat_record.csv_order, csv);

            string[] lines = File.ReadAllLines(Directory.GetFiles(Path.Combine(CsvLog.root, CsvLog.path), "*.csv").Single());
            Directory.Delete(CsvLog.root, true);
            // Invariant culture makes the list separator a comma. Each cell, including the
            // header's, is followed by it, so every line ends in a comma.
            Assert.Equal(new[]
            {
                "Record number,Date,Device class,Overall result,EARTH Value,EARTH Test result,RISO Voltage,RISO Value,RISO Test result,LEAK Sign,LEAK Value,LEAK Test result,RCD Setting,RCD Value,RCD Test result,USB Test result,CABLE Value,CABLE Test result,",
                "1,15.6.2024,Class I,PASS,0.12,PASS,500V,>200,PASS,,0.25,PASS,,,,,,,",
                "2,15.6.2024,Class II,FAIL,1.50,FAIL,250V,300,PASS,,,,,,,,,,",
                "3,15.6.2024,USB,PASS,,,,,,,,,,,,PASS,,,",
            }, lines);
            string[] red = excel[1].section.Where(s => s.red_color).Select(s => s.label).ToArray();
            Assert.Equal(new[] { "Overall result", "EARTH Value", "EARTH Test result" }, red);
            // The fourth Excel column reads No for the failed record, while its CSV line shows
            // FAIL.
            Assert.Equal("No", excel[1].section[3].value);
        }

        [Fact]
        public void Reply_with_other_checksum_offset_is_rejected()
        {
            using (Instrument device = new Instrument(image(Records.Passed), 0))
            {
                Assert.True(pat.openPort(device.portName));

                Assert.False(pat.DataReceived(read(countAddress, Packet.DataType.TotalRecNum, 1)));
                pat.closePort();
            }
        }

        [Fact]
        public void Read_that_is_not_answered_gives_null()
        {
            using (Instrument device = new Instrument(image(Records.Passed), 1))
            {
                Assert.True(pat.openPort(device.portName));

                Assert.Null(read(0x7000, Packet.DataType.RAW, layout.pat_record.record.length));
                pat.closePort();
            }
        }
    }
}
