/*
 * Converts a calendar date between the text form "d.M.yyyy" and a 16-bit value that packs day,
 * month and year offset from 2000; the Packet helpers turn that value into or out of field bytes.
 * The packed value lives in the date field. getRealData and setFieldData both overwrite it, and
 * the bit-field properties read or change only their own slice of it. checkStringPattern and
 * checkMinMax screen user text before setFieldData is called.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using static NorneMex.Formating.Packet;

namespace NorneMex.DataConversions
{
    class DataDate : IfType
    {
        int len = 2;
        /// <summary>
        /// Bit layout: day in bits 0–4, month in bits 5–8 and year minus 2000 in bits 9–15. For
        /// example, 15.3.2024 packs as (24&lt;&lt;9)|(3&lt;&lt;5)|15 = 12399.
        /// </summary>
        ushort date;
        ushort mask1 = 0x1F;  //shouldnt use ToXXX
        ushort mask2 = 0x1E0; //shouldnt use ToXXX
        ushort mask3 = 0xFE00; //shouldnt use ToXXX

        int day
        {
            get { return (date & mask1); }
            // Each setter clears its own bits and ORs in the new value without masking it. Day
            // must therefore stay within 0–31, month within 0–15 and the year offset within 0–127,
            // or the extra bits land in the neighbouring field.
            set { date = (UInt16)((date & ~mask1) | value); }
        }
        int month
        {
            get { return ((date & mask2) >> 5); }
            set { date = (UInt16)((date & ~mask2) | (value << 5)); }
        }
        int year
        {
            get { return ((date & mask3) >> 9); }
            set { date = (UInt16)((date & ~mask3) | (value << 9)); }
        }

        public int getFieldLength()
        {
            // Reports twice the 2-byte width of the packed value.
            return len * 2;
        }

        public object getRealData(byte[] data)
        {
            date = BitConverter.ToUInt16(AsciiByteToHexNibble(data), 0); //shouldnt use ToXXX
            int day = this.day;
            int month = this.month;
            // Stored years are 7-bit offsets, so the decoded year is always between 2000 and 2127.
            int year = this.year + 2000;

            // There is no zero padding, so 5.3.2024 comes back as "5.3.2024", the same form
            // setFieldData parses.
            return day.ToString() + "." + month.ToString() + "." + year.ToString();
        }

        public string ToStringRealData(byte[] data)
        {
            return getRealData(data).ToString();
        }

        public byte[] setFieldData(string strData)
        {
            // Needs at least three dot-separated parts. Fewer parts make the indexing throw, and
            // non-numeric parts make Convert.ToInt32 throw.
            string[] dataSplitted = strData.Split('.');

            int day = Convert.ToInt32(dataSplitted[0]);
            int month = Convert.ToInt32(dataSplitted[1]);
            int year = Convert.ToInt32(dataSplitted[2]) - 2000;

            // Setting all three fields replaces every bit of date, so nothing left over from an
            // earlier getRealData survives.
            this.day = day;
            this.month = month;
            this.year = year;

            return HexNibbleToAsciiByte(BitConverter.GetBytes(date));
        }

        public byte[] setFieldType()
        {
            return HexNibbleToAsciiByte(BitConverter.GetBytes((short)DataType.Date));
        }

        public bool checkStringPattern(string text)
        {
            if (text == null || text == "")
            {
                return false;
            }

            // Only the start is anchored. The year must begin with 2 and have four digits, but
            // text after those digits is not checked.
            string pattern = @"^(\d|[012]\d|3[01])\.(\d|0\d|1[012])\.(2\d\d\d)";

            Match m = Regex.Match(text, pattern);
            return m.Success;
        }

        public bool checkMinMax(string input, string min, string max)
        {
            //no min, amx was in file
            if (min == "" && max == "")
            {
                return true;
            }

            // If one bound is empty and the other is set, ParseExact throws and the input is
            // rejected. Bounds are inclusive, so 1.1.2024 lies within 1.1.2024–31.12.2024.
            DateTime dt_input, dt_min, dt_max;
            try
            {
                // A null provider means the current culture is used. The dot in "d.M.yyyy" is a
                // literal character, not a separator.
                dt_input = DateTime.ParseExact(input, "d.M.yyyy", null);
                dt_min = DateTime.ParseExact(min, "d.M.yyyy", null);
                dt_max = DateTime.ParseExact(max, "d.M.yyyy", null);
            }
            catch
            {
                return false;
            }

            if (dt_min <= dt_input && dt_input <= dt_max)
                return true;
            else
                return false;
        }

        
    }
}
