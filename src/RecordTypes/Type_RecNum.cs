/*
 * Reads bit_len bits starting at position as an unsigned number, least significant bit first, and
 * returns its decimal text.
 */
using System;
using System.Collections;

namespace NorneMex.RecordTypes
{
    class Type_RecNum : IfRecordType
    {
        public int len = 11;

        public String ToStringRealData(BitArray data, int position, String min, String max, int bit_len)
        {
            len = bit_len;
            // Convert data bit to int
            UInt16 result = 0;
            for (int i = 0; i < len; i++)
            {
                if (data[i + position])
                {
                    // Example: bits true,false,true set 1 and 4, giving 5.
                    result |= (UInt16)(1 << i);
                }
            }
            return result.ToString();
        }
    }
}
