/*
 * Formats a field as its min argument, never reading data, position, max or bit_len.
 */
using System;
using System.Collections;

namespace NorneMex.RecordTypes
{
    class Type_GUI : IfRecordType
    {
        public int len = 1;

        public String ToStringRealData(BitArray data, int position, String min, String max, int bit_len)
        {
            return min;
        }
    }
}
