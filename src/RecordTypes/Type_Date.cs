/*
 * Decodes a 16-bit packed date into "day.month.year" text. The bits are copied into a ushort, and
 * day, month and year are then masked out of it.
 */
using System;
using System.Collections;

namespace NorneMex.RecordTypes
{
    class Type_Date : IfRecordType
    {
        private ushort date;

        int day
        {
            get { return date & mask1; }
            set { date = (ushort)((date & ~mask1) | value); }
        }
        int month
        {
            get { return (date & mask2) >> 5; }
            set { date = (ushort)((date & ~mask2) | (value << 5)); }
        }
        int year
        {
            get { return (date & mask3) >> 9; }
            set { date = (ushort)((date & ~mask3) | (value << 9)); }
        }

        private int len = 16;
        /// <summary>
        /// Layout: bits 0-4 hold the day (mask 31), bits 5-8 the month (mask 480), and bits 9-15
        /// the years after 2000 (mask 65024).
        /// </summary>
        private ushort mask1 = 31;
        private ushort mask2 = 480;
        private ushort mask3 = 65024;

        public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len)
        {
            BitArray values = new BitArray(len);
            for (int j = 0; j < len; j++)
            {
                values[j] = data[position + j];
            }
            byte[] buff = new byte[2];
            values.CopyTo(buff, 0);
            // Example: a value of 10863 is year 21, month 3, day 15, shown as "15.3.2021".
            date = BitConverter.ToUInt16(buff, 0);

            int day_ = day;
            int month_ = month;
            int year_ = year + 2000;

            return day_.ToString() + "." + month_.ToString() + "." + year_.ToString();
        }
    }
}
