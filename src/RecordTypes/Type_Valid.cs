/*
 * Reports the single bit at position as the text True or False, via bool.ToString.
 */
using System;
using System.Collections;

namespace NorneMex.RecordTypes
{
    class Type_Valid : IfRecordType
    {
        public int len = 1;

        public String ToStringRealData(BitArray data, int position, String min, String max, int bit_len)
        {
            return data[position].ToString();
        }
    }
}
